/*
 * Static logging helpers that prefix each message with a $!$Category$!$ tag so console output can
 * be sorted by category; LogFTUEError sends the FTUE tag through the error log.
 */
using UnityEngine;

public static class DebugExtensions
{
    public static void LogPhysics(object message)
    {
        Debug.Log("$!$Physics$!$" + message);
    }
    public static void LogAI(object message)
    {
        Debug.Log("$!$AI$!$" + message);
    }
    public static void LogSpam(object message)
    {
        Debug.Log("$!$Spam$!$" + message);
    }
    public static void LogThemes(object message)
    {
        Debug.Log("$!$Themes$!$" + message);
    }
    public static void LogFTUE(object message)
    {
        Debug.Log("$!$FTUE$!$" + message);
    }

    public static void LogFTUEError(object message)
    {
        Debug.LogError("$!$FTUE$!$" + message);
    }

    public static void LogCrossPromo(object message)
    {
        Debug.Log("$!$CrossPromo$!$" + message);

        // The debug screen registers itself in Main during OnAwake; until then, or without one,
        // messages only reach the console.
        if (Main.CrossPromoDebugScreen != null)
        {
            Main.CrossPromoDebugScreen.AddText(System.Convert.ToString(message));
        }
    }

    public static void LogChallenges(object message)
    {
        Debug.Log("$!$Challenges$!$" + message);
    }
}
