/*
 * Chooses the hardware cursor for what the pointer is over. The stand-in engine draws no cursor,
 * so setting one does nothing.
 */
public static class CursorManager
{
    public enum CursorHovering { None, Clickable, Text }

    public static void SetCursor(CursorHovering s)
    {
    }
}
