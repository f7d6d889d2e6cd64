/*
 * Wraps System.Diagnostics.Debug behind static members and adds two flags that decide how a failed
 * detailed assertion reacts. IndentLevel, IndentSize, Listeners and AutoFlush pass straight
 * through to Debug, so a change made here is seen by every other Debug or trace user in the
 * process. Every method carries Conditional("DEBUG") and Conditional("TEST"), so the compiler
 * drops calls to it, argument expressions included, unless the calling code defines one of those
 * symbols. SetAssertDialogs and SetFailDialogs must run before AssertWithDetail for their settings
 * to apply; until then both flags are false and a failed check returns quietly.
 */
using System;
using System.Diagnostics;

internal class DebugFacade
{
   /// <summary>
   /// When true, a failed AssertWithDetail stops in the debugger; only SetAssertDialogs sets it.
   /// </summary>
   private static bool m_breakOnFailure;
   /// <summary>
   /// When true and m_breakOnFailure is false, a failed AssertWithDetail throws; only
   /// SetFailDialogs sets it.
   /// </summary>
   private static bool m_throwOnFailure;

   /// <summary>
   /// Private constructor, so the class is used only through its static members.
   /// </summary>
   private DebugFacade()
   {
   }

   public static int IndentLevel
   {
       [DebuggerStepThrough]
       get
       {
           return Debug.IndentLevel;
       }
       [DebuggerStepThrough]
       set
       {
           Debug.IndentLevel = value;
       }
   }

   public static int IndentSize
   {
       [DebuggerStepThrough]
       get
       {
           return Debug.IndentSize;
       }
       [DebuggerStepThrough]
       set
       {
           Debug.IndentSize = value;
       }
   }

   public static TraceListenerCollection Listeners
   {
       [DebuggerStepThrough]
       get
       {
           return Debug.Listeners;
       }
   }

   public static bool AutoFlush
   {
       [DebuggerStepThrough]
       get
       {
           return Debug.AutoFlush;
       }
       [DebuggerStepThrough]
       set
       {
           Debug.AutoFlush = value;
       }
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void SetAssertUiEnabled(bool enabled)
   {
       // The listener is looked up by the name DecryptString returns; the string indexer of
       // TraceListenerCollection yields null when no listener has that name, and the cast yields
       // null for any other listener type, so in either case nothing is changed.
       DefaultTraceListener listener = Listeners[LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)] as DefaultTraceListener;
       if (listener != null)
       {
           listener.AssertUiEnabled = enabled;
       }
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void SetAssertDialogs(bool enabled)
   {
       // Enabling this makes failed AssertWithDetail calls break into the debugger.
       m_breakOnFailure = enabled;
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void SetFailDialogs(bool enabled)
   {
       // Enabling this makes failed AssertWithDetail calls throw InvalidOperationException, unless
       // breaking is also enabled.
       m_throwOnFailure = enabled;
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void Checkpoint()
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void AssertCondition(bool condition)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void AssertMessage(bool condition, string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void AssertWithDetail(bool condition, string message, string detail)
   {
       // Order matters: a passing condition returns at once, breaking is checked before throwing,
       // and with both flags false the failure is ignored.
       if (condition)
       {
           return;
       }
       if (m_breakOnFailure)
       {
           Debugger.Break();
           // Returning here means one failure never both breaks and throws; once the debugger
           // resumes, the caller continues past the assertion.
           return;
       }
       if (m_throwOnFailure)
       {
           // The exception message is the stack trace text, starting at this method's own frame
           // and, because the second argument is true, including file and line details where
           // symbols are available.
           throw new InvalidOperationException(new StackTrace(0, true).ToString());
       }
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteMessage(string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteMessageDetail(string message, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteLine(string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteObject(object value)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteLineDetail(string message, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteObjectDetail(object value, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteIf(bool condition, string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteIfObject(bool condition, object value)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteIfDetail(bool condition, string message, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void WriteIfObjectDetail(bool condition, object value, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void FailMessage(string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void FailObject(object value)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void FailDetail(string message, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void FailObjectDetail(object value, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void ReportIf(bool condition, string message)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void ReportIfObject(bool condition, object value)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void ReportIfDetail(bool condition, string message, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void ReportIfObjectDetail(bool condition, object value, string category)
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void Reset()
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void Pause()
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void Resume()
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void Begin()
   {
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void BreakIntoDebugger()
   {
       // This breaks whenever the call is compiled in, whatever the two failure flags hold.
       Debugger.Break();
   }

   [DebuggerStepThrough]
   [Conditional("DEBUG")]
   [Conditional("TEST")]
   public static void VerifyType(Type type)
   {
   }
}
