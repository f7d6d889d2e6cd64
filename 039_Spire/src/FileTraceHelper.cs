/*
 * Static tracing helpers that inspect the call stack through StackTrace and reflection.
 * EnableFileTrace attaches a TextWriterTraceListener for a newly created file to Trace.Listeners,
 * and DisableFileTrace detaches and closes it, so the two should be called in that order.
 * WriteExceptionTrace prints the calling method's type, name, parameters, file and line to the
 * console. The DEBUG-only methods and FindMethodOverload find a method and pass it with its
 * argument values through TraceMethodCall to WriteMethodTrace. WriteMethodTrace keeps one
 * BooleanSwitch per method in the shared traceSwitches table.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Interop;

internal sealed class FileTraceHelper
{
	/// <summary>
	/// Listener for the file opened by EnableFileTrace; null until then and again after
	/// DisableFileTrace.
	/// </summary>
	private static TextWriterTraceListener traceListener;

	/// <summary>
	/// Cache of BooleanSwitch objects keyed by type name, a newline and method name, so each
	/// method's switch is created once.
	/// </summary>
	private static Hashtable traceSwitches = new Hashtable();

	/// <summary>
	/// A private constructor keeps the all-static class from being instantiated.
	/// </summary>
	private FileTraceHelper()
	{
	}

	public static void EnableFileTrace(string path)
	{
		FileStream stream = null;
		try
		{
			// File.Create truncates an existing file at path rather than appending to it.
			stream = File.Create(path);
		}
		catch (Exception ex)
		{
			// Outside browser hosting, the failure is written to the console before being
			// rethrown; throw; keeps the original stack trace.
			if (!BrowserInteropHelper.IsBrowserHosted)
			{
				WriteExceptionTrace(ex);
			}
			throw;
		}
		traceListener = new TextWriterTraceListener(stream);
		Trace.Listeners.Add(traceListener);
	}

	public static void DisableFileTrace()
	{
		// Calling this before EnableFileTrace, or twice, does nothing.
		if (traceListener == null)
		{
			return;
		}
		// The listener is removed before it is flushed and closed, so later Trace output is not
		// sent to a closed writer.
		Trace.Listeners.Remove(traceListener);
		traceListener.Flush();
		traceListener.Close();
		traceListener = null;
	}

	[DebuggerStepThrough]
	public static void WriteExceptionTrace(Exception exception)
	{
		// Skipping one frame makes frame 0 the method that called WriteExceptionTrace, not this
		// method.
		StackTrace stackTrace = new StackTrace(1, fNeedFileInfo: true);
		StackFrame frame = stackTrace.GetFrame(0);
		if (frame == null)
		{
			return;
		}
		System.Reflection.MethodBase method = frame.GetMethod();
		StringBuilder text = new StringBuilder();
		text.Append(Environment.NewLine);
		text.Append(method.ReflectedType.FullName);
		text.Append(Environment.NewLine);
		text.Append(method.Name);
		text.Append(Environment.NewLine);
		bool first = true;
		System.Reflection.ParameterInfo[] parameters = method.GetParameters();
		// Each parameter adds its type name and name on separate lines, with a comma before every
		// parameter after the first.
		for (int index = 0; index < parameters.Length; index++)
		{
			System.Reflection.ParameterInfo parameter = parameters[index];
			if (!first)
			{
				text.Append(",");
			}
			first = false;
			text.Append(parameter.ParameterType.Name);
			text.Append(Environment.NewLine);
			text.Append(parameter.Name);
		}
		text.Append(Environment.NewLine);
		text.Append(frame.GetFileName());
		text.Append(Environment.NewLine);
		// GetFileLineNumber gives 0 and GetFileName gives null when no debug symbols are available
		// for the frame.
		text.Append(frame.GetFileLineNumber());
		Console.WriteLine(text.ToString());
	}

	public static bool IsMethodOnStack(System.Reflection.MethodBase method)
	{
		StackTrace stackTrace = new StackTrace(fNeedFileInfo: true);
		// Starting at index 1 skips the frame of IsMethodOnStack itself, so only its callers are
		// compared with method.
		for (int index = 1; index < stackTrace.FrameCount; index++)
		{
			StackFrame frame = stackTrace.GetFrame(index);
			if (frame.GetMethod().Equals(method))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With Conditional("DEBUG"), calls to these methods are removed from callers compiled without
	/// the DEBUG symbol.
	/// </summary>
	[Conditional("DEBUG")]
	[DebuggerStepThrough]
	public static void DebugCheckpoint()
	{
	}

	[Conditional("DEBUG")]
	[DebuggerStepThrough]
	public static void AssertWithArguments(bool condition, int level, params object[] args)
	{
		// Returns early when condition is false or when no arguments are given.
		if (!condition || args == null || args.Length <= 0)
		{
			return;
		}
		StackTrace stackTrace = new StackTrace(1, fNeedFileInfo: true);
		StackFrame frame = stackTrace.GetFrame(0);
		if (frame != null)
		{
			System.Reflection.MethodBase method = frame.GetMethod();
			TraceMethodCall(method, args);
		}
	}

	[DebuggerStepThrough]
	[Conditional("DEBUG")]
	public static void DebugCheckpointLevel(int level)
	{
	}

	[DebuggerStepThrough]
	[Conditional("DEBUG")]
	private static void BuildFrameTrace(int depth)
	{
		// Skipping three frames starts the walk above this method and its callers; depth 2 reads
		// frames 0 to 2, and any missing frame is skipped.
		StackTrace stackTrace = new StackTrace(3, fNeedFileInfo: true);
		for (int frameIndex = 0; frameIndex < depth + 1; frameIndex++)
		{
			StackFrame frame = stackTrace.GetFrame(frameIndex);
			if (frame == null)
			{
				continue;
			}
			System.Reflection.MethodBase method = frame.GetMethod();
			StringBuilder text = new StringBuilder();
			// Frame indexes are included in the text only when depth is greater than 1.
			if (depth > 1)
			{
				text.Append(frameIndex.ToString());
			}
			text.Append(Environment.NewLine);
			text.Append(method.ReflectedType.Name);
			text.Append(Environment.NewLine);
			text.Append(method.Name);
			text.Append(Environment.NewLine);
			bool first = true;
			System.Reflection.ParameterInfo[] parameters = method.GetParameters();
			for (int index = 0; index < parameters.Length; index++)
			{
				System.Reflection.ParameterInfo parameter = parameters[index];
				if (!first)
				{
					text.Append(",");
				}
				first = false;
				text.Append(parameter.ParameterType.Name);
			}
			text.Append(Environment.NewLine);
			text.Append(Path.GetFileName(frame.GetFileName()));
			text.Append(Environment.NewLine);
			text.Append(frame.GetFileLineNumber());
		}
	}

	[Conditional("DEBUG")]
	[DebuggerStepThrough]
	public static void TraceCallerArguments(params object[] args)
	{
		StackTrace stackTrace = new StackTrace(1, fNeedFileInfo: true);
		StackFrame frame = stackTrace.GetFrame(0);
		if (frame != null)
		{
			System.Reflection.MethodBase method = frame.GetMethod();
			TraceMethodCall(method, args);
		}
	}

	[Conditional("DEBUG")]
	[DebuggerStepThrough]
	public static void AssertWithCallerArguments(bool condition, params object[] args)
	{
		if (!condition)
		{
			return;
		}
		StackTrace stackTrace = new StackTrace(1, fNeedFileInfo: true);
		StackFrame frame = stackTrace.GetFrame(0);
		if (frame != null)
		{
			System.Reflection.MethodBase method = frame.GetMethod();
			TraceMethodCall(method, args);
		}
	}

	internal static void FindMethodOverload(Type type, string name, params object[] args)
	{
		// Without an Environment.NewLine in name, or with a null type, nothing is traced.
		int separatorIndex = name.LastIndexOf(Environment.NewLine);
		if (separatorIndex == -1)
		{
			return;
		}
		if (type == null)
		{
			return;
		}
		name = name.Substring(separatorIndex + 1);
		// Each argument's runtime type selects the overload; a null argument is matched as object.
		Type[] argumentTypes = new Type[args.Length];
		for (int index = 0; index < args.Length; index++)
		{
			Type argumentType;
			if (args[index] != null)
			{
				argumentType = args[index].GetType();
			}
			else
			{
				argumentType = typeof(object);
			}
			argumentTypes[index] = argumentType;
		}
		// The search includes instance, static, public and non-public methods; when no overload
		// matches, method is null and nothing is traced.
		System.Reflection.MethodInfo method = type.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, (System.Reflection.Binder)null, argumentTypes, (System.Reflection.ParameterModifier[])null);
		if (method != null)
		{
			TraceMethodCall(method, args);
		}
	}

	[DebuggerStepThrough]
	internal static void TraceMethodCall(System.Reflection.MethodBase method, params object[] args)
	{
		// Argument values are formatted without parameter names.
		WriteMethodTrace(method, false, args);
	}

	[DebuggerStepThrough]
	internal static void WriteMethodTrace(System.Reflection.MethodBase method, bool includeNames, params object[] args)
	{
		StringBuilder text = new StringBuilder();
		text.Append(method.ReflectedType.Name);
		text.Append(Environment.NewLine);
		text.Append(method.Name);
		// For method Foo on type Bar the key is "Bar", a newline, then "Foo"; the same string
		// names the BooleanSwitch.
		string key = text.ToString();
		BooleanSwitch traceSwitch = traceSwitches[key] as BooleanSwitch;
		if (traceSwitch == null)
		{
			traceSwitch = new BooleanSwitch(key, "");
			traceSwitches.Add(key, traceSwitch);
		}
		// An enabled switch for this method returns before the arguments are formatted.
		if (traceSwitch.Enabled)
		{
			return;
		}
		text.Append(Environment.NewLine);
		System.Reflection.ParameterInfo[] parameters = method.GetParameters();
		for (int index = 0; index < parameters.Length; index++)
		{
			System.Reflection.ParameterInfo parameter = parameters[index];
			if (index > 0)
			{
				text.Append(Environment.NewLine);
			}
			// Parameters without a matching argument add only the separator.
			if (index >= args.Length)
			{
				continue;
			}
			if (includeNames)
			{
				text.Append(parameter.Name + Environment.NewLine);
			}
			// Each value is the argument's trimmed ToString; a null argument adds a newline. For
			// two parameters and the args "a ", null and 5, the text gets "a", a newline, then "5"
			// from the loop below.
			string value = ((args[index] != null) ? args[index].ToString().Trim() : Environment.NewLine);
			text.Append(value);
		}
		// Arguments beyond the declared parameters, such as params entries, are added after them,
		// with their runtime type name when includeNames is true.
		for (int extra = parameters.Length; extra < args.Length; extra++)
		{
			if (extra > 0)
			{
				text.Append(Environment.NewLine);
			}
			if (args[extra] == null)
			{
				text.Append(Environment.NewLine);
				continue;
			}
			if (includeNames)
			{
				text.Append(args[extra].GetType().Name + Environment.NewLine);
			}
			string value = ((args[extra] != null) ? args[extra].ToString().Trim() : Environment.NewLine);
			text.Append(value);
		}
		text.Append(Environment.NewLine);
	}

	[DebuggerStepThrough]
	internal static void TraceCurrentLocation()
	{
		// As in WriteExceptionTrace, frame 0 after skipping one is the caller of
		// TraceCurrentLocation.
		StackTrace stackTrace = new StackTrace(1, fNeedFileInfo: true);
		StackFrame frame = stackTrace.GetFrame(0);
		if (frame == null)
		{
			return;
		}
		System.Reflection.MethodBase method = frame.GetMethod();
		StringBuilder text = new StringBuilder();
		text.Append(Environment.NewLine);
		text.Append(frame.GetFileName());
		text.Append(Environment.NewLine);
		text.Append(frame.GetFileLineNumber());
		// The builder is replaced here, so the file name and line text above is not part of the
		// final text.
		text = new StringBuilder();
		text.Append(Environment.NewLine);
		text.Append(method.ReflectedType.Name);
		text.Append(Environment.NewLine);
		text.Append(method.Name);
		text.Append(Environment.NewLine);
		bool first = true;
		System.Reflection.ParameterInfo[] parameters = method.GetParameters();
		for (int index = 0; index < parameters.Length; index++)
		{
			System.Reflection.ParameterInfo parameter = parameters[index];
			if (!first)
			{
				text.Append(",");
			}
			first = false;
			text.Append(parameter.ParameterType.Name);
			text.Append(Environment.NewLine);
			text.Append(parameter.Name);
		}
		text.Append(Environment.NewLine);
	}
}
