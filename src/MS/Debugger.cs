/*
 * Logs through UnityEngine.Debug behind one switch. MS.Debugger tests EnableLog before every call,
 * and the global-namespace Debugger only forwards to it, so code inside and outside namespace MS
 * is silenced by the same flag.
 */
using System;
using UnityEngine;

namespace MS
{
    /// <summary>
    /// The project's log: forwards to UnityEngine.Debug while enabled.
    /// </summary>
    public static class Debugger
    {
        /// <summary>
        /// Shared by every caller of either class. Setting it false drops each later Log,
        /// LogWarning, LogError and LogException call, errors and exceptions included, and nothing
        /// is kept for later.
        /// </summary>
        public static bool EnableLog = true;

        public static void Log(object message)
        {
            if (EnableLog)
            {
                Debug.Log(message);
            }
        }

        public static void LogWarning(object message)
        {
            if (EnableLog)
            {
                Debug.LogWarning(message);
            }
        }

        public static void LogError(object message)
        {
            if (EnableLog)
            {
                Debug.LogError(message);
            }
        }

        public static void LogException(Exception ex)
        {
            if (EnableLog)
            {
                Debug.LogException(ex);
            }
        }
    }
}

/// <summary>
/// The same log for files outside namespace MS.
/// </summary>
public static class Debugger
{
    public static void Log(object message) => MS.Debugger.Log(message);
    public static void LogWarning(object message) => MS.Debugger.LogWarning(message);
    public static void LogError(object message) => MS.Debugger.LogError(message);
    public static void LogException(Exception ex) => MS.Debugger.LogException(ex);
}
