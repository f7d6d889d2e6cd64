/*
 * Wraps System.Diagnostics debugging so the rest of the program reaches indent, flush and listener
 * settings through one static class, and adds an assertion whose response to failure is chosen at
 * run time. SetDebugEnabled and SetTestEnabled store two flags in static fields shared by every
 * caller, and the three-argument Assert3 reads them when its condition is false: breaking into the
 * debugger wins over throwing, and with neither flag set the failure passes silently. Every method
 * is marked Conditional on DEBUG or TEST, so a call is compiled only where the calling code
 * defines one of those symbols, while the properties run in every build. Most of the write, print,
 * fail and assert overloads have empty bodies.
 */
#region Using Directives



#endregion

/// <summary>
/// Provides a set of properties and methods to debug code.
/// </summary>
/// <filterpriority>1</filterpriority>
internal static class DebugFacade
{
    /// <summary>
    /// Set only by SetDebugEnabled; when true, a failed three-argument Assert3 stops in the
    /// debugger and never reaches the throw branch. Like any static bool it starts as false.
    /// </summary>
    private static bool breakOnFail;
    /// <summary>
    /// Set only by SetTestEnabled; the three-argument Assert3 reads it only when breakOnFail is
    /// false, so enabling both flags still breaks rather than throws.
    /// </summary>
    private static bool throwOnFail;

    /// <summary>
    /// Gets or sets the indent level for the write methods in the Debug class.
    /// </summary>
    /// <returns>
    /// The indent level.
    /// </returns>
    /// <filterpriority>1</filterpriority>
    public static int IndentLevel
    {
        // The getter and setter forward straight to Debug.IndentLevel, so the level is the one
        // Debug output itself uses and is not stored here. DebuggerStepThrough makes the debugger
        // step over these one-line forwards instead of into them.
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return System.Diagnostics.Debug.IndentLevel;
        }
        [System.Diagnostics.DebuggerStepThrough]
        set
        {
            System.Diagnostics.Debug.IndentLevel = value;
        }
    }

    /// <summary>
    /// Gets or sets the number of spaces in an indent.
    /// </summary>
    /// <returns>
    /// The number of spaces in an indent.
    /// </returns>
    /// <filterpriority>1</filterpriority>
    public static int IndentSize
    {
        // Forwards to Debug.IndentSize; with IndentLevel it sets how many spaces go before each
        // indented line, for example level 2 with size 4 gives 8 spaces.
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return System.Diagnostics.Debug.IndentSize;
        }
        [System.Diagnostics.DebuggerStepThrough]
        set
        {
            System.Diagnostics.Debug.IndentSize = value;
        }
    }

    /// <summary>
    /// Gets the trace listener collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Diagnostics.TraceListenerCollection"/> object that contains a collection of <see cref="T:System.Diagnostics.TraceListener"/> objects for monitoring trace and debug output.
    /// </returns>
    /// <filterpriority>1</filterpriority>
    public static System.Diagnostics.TraceListenerCollection Listeners
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // Returns the live Trace.Listeners collection, so listeners added or removed through
            // it change where trace output goes.
            return System.Diagnostics.Trace.Listeners;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether <see cref="M:System.Diagnostics.Debug.Flush"/> should be called on the <see cref="P:System.Diagnostics.Debug.Listeners"/> after every write.
    /// </summary>
    /// <returns>
    /// true if <see cref="M:System.Diagnostics.Debug.Flush"/> should be called on the <see cref="P:System.Diagnostics.Debug.Listeners"/> after every write; otherwise, false.
    /// </returns>
    public static bool AutoFlush
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // Property accessors cannot carry the Conditional attribute, so reading or setting
            // AutoFlush takes effect in every build.
            return System.Diagnostics.Debug.AutoFlush;
        }
        [System.Diagnostics.DebuggerStepThrough]
        set
        {
            System.Diagnostics.Debug.AutoFlush = value;
        }
    }

    /// <summary>
    /// Enables or disables the assert dialog box of the default trace listener.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void SetAssertUiEnabled(bool value)
    {
        // The name indexer gives null when no listener has that name, and the as cast also gives
        // null when the match is not a DefaultTraceListener; in both cases nothing is changed.
        System.Diagnostics.DefaultTraceListener listener = Listeners[WelriTec.BookmarkStart.b("", 15)] as System.Diagnostics.DefaultTraceListener;
        if (listener != null)
        {
            // AssertUiEnabled decides whether this listener shows a message box when a failure is
            // reported to it.
            listener.AssertUiEnabled = value;
        }
    }

    /// <summary>
    /// Selects the break-into-debugger response of the three-argument Assert3; because the call is
    /// Conditional, in a caller built without DEBUG or TEST the flag keeps whatever value it had.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void SetDebugEnabled(bool value)
    {
        breakOnFail = value;
    }

    /// <summary>
    /// Selects the throwing response of the three-argument Assert3, which matters only while
    /// breakOnFail is false.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void SetTestEnabled(bool value)
    {
        throwOnFail = value;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Close()
    {
    }

    /// <summary>
    /// The body is empty, so a false condition here has no effect even in DEBUG or TEST builds;
    /// only the three-argument Assert3 reacts to a failed condition.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert(bool condition)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert3(bool condition, string message)
    {
    }

    /// <summary>
    /// A true condition returns at once. On false, breakOnFail is checked first and then
    /// throwOnFail; with neither set the call returns as if the assertion had passed.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert3(bool condition, string message, string detailMessage)
    {
        if (!condition)
        {
            if (breakOnFail)
            {
                System.Diagnostics.Debugger.Break();
            }
            else if (throwOnFail)
            {
                // StackTrace(0, true) starts at this frame and includes file and line details
                // where symbols allow, and its text becomes the exception message, so the catcher
                // sees where the assertion failed.
                throw new System.InvalidOperationException(new System.Diagnostics.StackTrace(0, true).ToString());
            }
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Print(string message)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Print(string message, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Write(string value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void WriteLine(object value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Fail2(string value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Fail2(object value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert2(bool condition, string value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert2(bool condition, object value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert2(bool condition, string value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert2(bool condition, object value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void WriteLine(string value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Write(object value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Fail(string value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Fail(object value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert(bool condition, string value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert(bool condition, object value)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert(bool condition, string value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Assert(bool condition, object value, string category)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Flush2()
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Flush()
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Indent()
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Unindent()
    {
    }

    /// <summary>
    /// Breaks whenever it runs; only whether the caller defines DEBUG or TEST decides if the call
    /// exists at all.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Break()
    {
        System.Diagnostics.Debugger.Break();
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("TEST")]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Write(System.Type type)
    {
    }
}
