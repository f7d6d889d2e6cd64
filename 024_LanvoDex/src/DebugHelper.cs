/*
 * Wraps System.Diagnostics debug and trace settings behind static members and offers a family of
 * assertion, logging and verification entry points. Every method carries Conditional("DEBUG") and
 * Conditional("TEST"), so the compiler drops calls to it from any caller compiled without either
 * symbol defined. Only Assert, Break and the three Set methods have bodies; the rest do nothing
 * when called. SetBreakOnFail and SetShowDialog store flags in shared static fields that Assert
 * reads on each failing check, so a change takes effect on the next Assert call.
 */
using System;
using System.Diagnostics;

internal class DebugHelper
{
    /// <summary>
    /// Read by Assert on a failed check; when true the debugger break wins and showDialog is not
    /// consulted. Starts false.
    /// </summary>
    private static bool breakOnFail;

    /// <summary>
    /// Read by Assert only when breakOnFail is false; when true a failed check throws instead of
    /// returning quietly. Starts false.
    /// </summary>
    private static bool showDialog;

    /// <summary>
    /// The private constructor keeps the class from being instantiated, since every member is
    /// static.
    /// </summary>
    private DebugHelper()
    {
    }

    /// <summary>
    /// Forwards to the static Debug.IndentLevel, so a change here affects all Debug output in the
    /// process; DebuggerStepThrough on the accessors makes the debugger step over them.
    /// </summary>
    public static int IndentLevel
    {
        [DebuggerStepThrough]
        get
        {
            return global::System.Diagnostics.Debug.IndentLevel;
        }
        [DebuggerStepThrough]
        set
        {
            global::System.Diagnostics.Debug.IndentLevel = value;
        }
    }

    public static int IndentSize
    {
        [DebuggerStepThrough]
        get
        {
            return global::System.Diagnostics.Debug.IndentSize;
        }
        [DebuggerStepThrough]
        set
        {
            global::System.Diagnostics.Debug.IndentSize = value;
        }
    }

    /// <summary>
    /// Returns the Trace listener collection; SetAssertUiEnabled looks up the listener named
    /// "Default" in it.
    /// </summary>
    public static TraceListenerCollection Listeners
    {
        [DebuggerStepThrough]
        get
        {
            return global::System.Diagnostics.Trace.Listeners;
        }
    }

    public static bool AutoFlush
    {
        [DebuggerStepThrough]
        get
        {
            return global::System.Diagnostics.Debug.AutoFlush;
        }
        [DebuggerStepThrough]
        set
        {
            global::System.Diagnostics.Debug.AutoFlush = value;
        }
    }

    /// <summary>
    /// Turns the assertion dialog of the default listener on or off, if such a listener is
    /// registered.
    /// </summary>
    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void SetAssertUiEnabled(bool enabled)
    {
        // The name indexer yields null when no listener has that name, and the as cast yields null
        // when the listener is another type, so either case leaves the setting untouched.
        DefaultTraceListener defaultTraceListener = Listeners["Default"] as DefaultTraceListener;
        if (!(null == defaultTraceListener))
        {
            defaultTraceListener.AssertUiEnabled = enabled;
        }
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void SetBreakOnFail(bool enabled)
    {
        breakOnFail = enabled;
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void SetShowDialog(bool enabled)
    {
        showDialog = enabled;
    }

    /// <summary>
    /// Does nothing, so it does not clear breakOnFail or showDialog.
    /// </summary>
    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Reset()
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Report(bool enabled)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Check(bool condition, string message)
    {
    }

    /// <summary>
    /// Ignores message and detailMessage, and a true condition returns at once. On failure the
    /// flags are checked in order: breakOnFail triggers a debugger break, otherwise showDialog
    /// throws, otherwise the failure passes silently.
    /// </summary>
    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Assert(bool condition, string message, string detailMessage)
    {
        if (!condition)
        {
            if (breakOnFail)
            {
                Debugger.Break();
            }
            else if (showDialog)
            {
                // StackTrace(0, true) starts at this frame and asks for file and line data; its
                // text becomes the exception message, and the exception propagates out of Assert
                // to its caller rather than showing any dialog.
                throw new InvalidOperationException(new StackTrace(0, true).ToString());
            }
        }
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Write(string message)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void WriteLine(string message, string category)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Print(string message)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Dump(object value)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void PrintLine(string message, string category)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void DumpLine(object value, string category)
    {
    }

    /// <summary>
    /// Unlike Assert, this takes no action on a false condition.
    /// </summary>
    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Verify(bool condition, string message)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void VerifyObject(bool condition, object value)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void VerifyDetail(bool condition, string message, string detailMessage)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void VerifyObjectDetail(bool condition, object value, string message)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Note(string message)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Mark(object value)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Annotate(string message, string category)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void AnnotateObject(object value, string category)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Hint(bool condition, string message)
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void HintObject(bool condition, object value)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void HintDetail(bool condition, string message, string detailMessage)
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void HintObjectDetail(bool condition, object value, string message)
    {
    }

    /// <summary>
    /// Begin, Finish, Pause and Resume do nothing, so no pairing or ordering between them is
    /// enforced.
    /// </summary>
    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Begin()
    {
    }

    [Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough]
    public static void Finish()
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Pause()
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Resume()
    {
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Break()
    {
        // Breaks with no flag checks; Debugger.Break signals a user breakpoint to an attached
        // debugger.
        Debugger.Break();
    }

    [Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough]
    public static void Register(Type type)
    {
    }
}
