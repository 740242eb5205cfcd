/*
 * Makes StandaloneInputModule's protected per-pointer event data readable from outside, looked up
 * by pointer id.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomStandaloneInputModule : StandaloneInputModule
{
    public PointerEventData GetPointerData(int id)
    {
        return GetLastPointerEventData(id);
    }
}
