// The engine stand-in's player (placeholder until the scene lands).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
