/*
 * Gives static access to the indent, listener and flush settings of System.Diagnostics.Debug, plus
 * logging and assertion methods marked Conditional on DEBUG or TEST. The compiler drops calls to
 * those methods unless one of those symbols is defined where they are called. Most of these
 * methods have empty bodies. Two static flags, set through SetLogEnabled and SetTraceEnabled,
 * decide what Write(bool, string, string) does when its condition is false. The parameterless
 * Assert breaks into the debugger.
 */
using System;
using System.Diagnostics;

internal class DebugFacade
{
    /// <summary>
    /// Both flags start false, and only the conditional setters change them, so a build without
    /// DEBUG or TEST leaves them false.
    /// </summary>
    static bool logEnabled;
    static bool traceEnabled;
    
    /// <summary>
    /// The private constructor stops the class from being created from outside, and every member is
    /// static.
    /// </summary>
    DebugFacade()
    {
    }
    /// <summary>
    /// These properties are not conditional, so they pass through to Debug in every build.
    /// </summary>
    public static int IndentLevel
    {
        get { return Debug.IndentLevel; }
        set { Debug.IndentLevel = value; }
    }
    public static int IndentSize
    {
        get { return Debug.IndentSize; }
        set { Debug.IndentSize = value; }
    }
    public static TraceListenerCollection Listeners
    {
        get { return Debug.Listeners; }
    }
    public static bool AutoFlush
    {
        get { return Debug.AutoFlush; }
        set { Debug.AutoFlush = value; }
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void SetAssertUiEnabled(bool A_0)
    {
        // Looks up a listener by name, and does nothing if it is missing or is not a
        // DefaultTraceListener.
        DefaultTraceListener a = Listeners[""] as DefaultTraceListener;
        if (a != null)
        {
            a.AssertUiEnabled = A_0;
        }
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void SetLogEnabled(bool A_0)
    {
        logEnabled = A_0;
    }
    [Conditional("TEST")]
    [Conditional("DEBUG")]
    public static void SetTraceEnabled(bool A_0)
    {
        traceEnabled = A_0;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Checkpoint()
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Expect(bool A_0)
    {            
    }
    [Conditional("TEST")]
    [Conditional("DEBUG")]
    public static void Write(bool A_0, string A_1)
    {            
    }
    [Conditional("TEST")]
    [Conditional("DEBUG")]
    public static void Write(bool A_0, string A_1, string A_2)
    {
        // A true condition means nothing is reported. When the condition is false, logEnabled is
        // checked first and wins over traceEnabled: with both flags set, Debugger.Break is called
        // and no exception is thrown.
        if (A_0)
        {
            return;
        }
        if (logEnabled)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }
        if (traceEnabled)
        {
            // The exception message holds the current stack trace, with file and line details
            // where symbols allow. With neither flag set, the method returns without reporting
            // anything.
            throw new InvalidOperationException(new StackTrace(0, true).ToString());
        }
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(string A_0)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(string A_0, string A_1)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(string A_0)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(object A_0)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(string A_0, string A_1)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(object A_0, string A_1)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(bool A_0, string A_1)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(bool A_0, object A_1)
    {                        
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(bool A_0, string A_1, string A_2)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(bool A_0, object A_1, string A_2)
    {                        
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(string A_0)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(object A_0)
    {                        
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(string A_0, string A_1)
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(object A_0, string A_1)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool A_0, string A_1)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool A_0, object A_1)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool A_0, string A_1, string A_2)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool A_0, object A_1, string A_2)
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Fail()
    {
        return;
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Dump()
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write()
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine()
    {            
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert()
    {
        // This overload takes no condition, so every call compiled with DEBUG or TEST signals a
        // breakpoint to the debugger.
        System.Diagnostics.Debugger.Break();
    }
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(Type A_0)
    {            
    }
}
