using UnityEngine;


public class MGLog
{
    public static MGCoreSystem screenLogHandler = null;

    public static void Warn(string msg)
    {
#if VERBOSE_LOGGING
        Debug.LogWarning(msg);
#endif
    }
    
    public static void Error(string msg)
    {
#if VERBOSE_LOGGING
        Debug.LogError(msg);
#endif
    }

    public static void Log(string msg)
    {
#if VERBOSE_LOGGING
        Debug.Log(msg);
#endif
    }

    public static void Clear()
    {
        // no clear function for unity debug
    }

    public static void LogToScreen(string msg)
    {
        if(screenLogHandler != null)
        {
        }
    }

    public static void AllPlatforms(string msg)
    {
        Debug.Log(msg);
    }
}
