/*
 * Exception accessors plus tracing hooks that are switched off: IsTraceEnabled always returns
 * false and both Trace overloads discard their argument.
 */
using System;
internal class DiagnosticHelper
{
    internal static string GetStackTrace(Exception exception)
    {
        return exception.StackTrace;
    }
    internal static string GetMessage(Exception exception)
    {
        return exception.Message;
    }
    internal static bool IsTraceEnabled()
    {
        return false;
    }
    internal static void Trace(string message)
    {
    }
    internal static void Trace(Exception exception)
    {
    }
}
