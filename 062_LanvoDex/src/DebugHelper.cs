/*
 * Static facade over System.Diagnostics.Debug: its properties pass indent, listener and auto-flush
 * settings straight through to Debug, while its methods carry Conditional attributes for DEBUG and
 * TEST, so the compiler drops every call to them from code built without either symbol. Two
 * private flags, set through SetBreakOnFail and SetSuppressFailures, decide what AssertCore does
 * when a condition is false. DebuggerStepThrough on the members makes the debugger step over them
 * instead of into them.
 */
using System;
using System.Diagnostics;

internal class DebugHelper
{
	#region Constructors
	/// <summary>
	/// Private so the class cannot be instantiated; every member is static.
	/// </summary>
	private DebugHelper ()
	{

	}
	#endregion

	#region user method.
	/// <summary>
	/// Properties carry no Conditional attribute, so reads and writes here run in every build and
	/// change the indentation Debug applies to its output.
	/// </summary>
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


	/// <summary>
	/// Returns Debug's shared listener collection, so adding or removing a listener through it
	/// changes where all Debug output goes.
	/// </summary>
	public static System.Diagnostics.TraceListenerCollection Listeners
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

	[Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough()]
	public static void SetAssertUiEnabled(bool value)
	{
		DefaultTraceListener listener;
		// Looks up the listener registered under the name Default; the as-cast gives null when no
		// such listener exists or it is of another type, and then the setting is left unchanged
		// without error.
		listener = Debug.Listeners[@"Default"] as DefaultTraceListener;
		if (listener != null)
		{
			listener.AssertUiEnabled = value;
		}
	}

	/// <summary>
	/// Checked first by AssertCore, so when true it takes precedence over _throwException.
	/// </summary>
	private static bool _breakOnFail;

	[Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough()]
	public static void SetBreakOnFail(bool value)
	{
		_breakOnFail = value;
	}

	private static bool _throwException;

	/// <summary>
	/// Stores the flag AssertCore reads to decide whether a failed condition throws.
	/// </summary>
	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void SetSuppressFailures(bool value)
	{
		_throwException = value;
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void Reset()
	{
	}

	[Conditional("DEBUG"), DebuggerStepThrough(), Conditional("TEST")]
	public static void Assert(bool condition)
	{
	}

	[Conditional("DEBUG"), Conditional("TEST"), DebuggerStepThrough()]
	public static void AssertMessage(bool condition, string message)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void AssertCore(
		bool condition,
		string message,
		string detailMessage)
	{
		if (!condition)
		{
			// Breaking returns at once, so with both flags true a failure stops in the debugger
			// and never throws; with both flags false a failure simply returns.
			if (_breakOnFail)
			{
				Debugger.Break();
				return;
			}
			if (_throwException)
			{
				// The exception message is the stack trace starting at frame 0, which is
				// AssertCore itself, with file names and line numbers where debug symbols are
				// available.
				throw new InvalidOperationException(
					new StackTrace(0, true).ToString() );
			}
		}
	}

	[Conditional("DEBUG"), DebuggerStepThrough(), Conditional("TEST")]
	public static void WriteLine(string message)
	{
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void WriteMessage(string message, string detailMessage)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void Write(string message)
	{
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void WriteObject(object value)
	{
	}	

	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void WriteCategory(string message, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void WriteObjectCategory(object value, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void WriteIf(bool condition, string message)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void WriteIfObject(bool condition, object value)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void WriteIfCategory(bool condition, string message, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void WriteIfObjectCategory(bool condition, object value, string category)
	{
	}
	
	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void Print(string format)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void PrintObject(object value)
	{
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void PrintCategory(string format, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void PrintObjectCategory(object value, string category)
	{
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void PrintIf(bool condition, string format)
	{
	}


	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void PrintIfCategory(bool condition, string format, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void PrintIfObject(bool condition, object value)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void PrintIfObjectCategory(bool condition, object value, string category)
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void Indent()
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void Unindent()
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void Flush()
	{
	}

	[DebuggerStepThrough(), Conditional("TEST"), Conditional("DEBUG")]
	public static void Close()
	{
	}

	[Conditional("TEST"), Conditional("DEBUG"), DebuggerStepThrough()]
	public static void BreakIntoDebugger()
	{
		// Calls compile only in DEBUG or TEST callers, so other builds never reach this
		// breakpoint.
		Debugger.Break();
	}

	[DebuggerStepThrough(), Conditional("DEBUG"), Conditional("TEST")]
	public static void AssertType(Type type)
	{
	}

	#endregion
}
