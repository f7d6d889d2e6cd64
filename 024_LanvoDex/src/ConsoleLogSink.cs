/*
 * Logs to standard output: it always reports itself enabled and active, and writes info and debug
 * messages alike as single lines.
 */
using System;

internal class ConsoleLogSink : ILogSink {
    public bool IsEnabled()
    {
        return true;
    }

    public bool IsActive()
    {
        return true;
    }

    public void LogInfo(string message)
    {
        Console.Out.WriteLine(message);
    }

    public void LogDebug(string message)
    {
        Console.Out.WriteLine(message);
    }
}
