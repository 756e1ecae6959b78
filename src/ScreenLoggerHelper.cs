/*
 * Reports the on-screen logger as off; the property always returns false.
 */
using UnityEngine;

public static class ScreenLoggerHelper
{
    public static bool ScreenLoggerActive
    {
        get { return false; }
    }
}
