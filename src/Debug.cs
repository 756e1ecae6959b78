/*
 * Code in the global namespace that calls Debug binds to this class rather than UnityEngine.Debug.
 * Every log method is empty and marked Conditional, so calls and their argument expressions are
 * dropped unless CUSTOM_DEBUG_SHOW_MESSAGES is defined, and isDebugBuild returns false.
 */
using System.Diagnostics;

using UnityEngine;

public static class Debug
{
    public static bool isDebugBuild
    {
		get {
			return false;
		}
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void Log(object _message)
    {
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void Log(object _message, Object _context)
    {
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void LogWarning(object _message)
    {
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void LogWarning(object _message, Object _context)
    {
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void LogError(object _message)
    {
    }

    [Conditional("CUSTOM_DEBUG_SHOW_MESSAGES")]
    public static void LogError(object _message, Object _context)
    {
    }
}
