/*
 * Static helpers write messages to the Trace listeners, each with a category from
 * PdfNamedAction.DecryptString, flushing after writes; defining TRACE keeps these Trace calls
 * compiled in.
 */
#define TRACE
using System.Diagnostics;
using LanvoDex.Actions;

namespace LanvoDex.HtmlConverter.Qt
{
	internal class DebugLog
	{
		public static void CLogInfo(string message)
		{
			Trace.WriteLine(message, PdfNamedAction.DecryptString("", 9));
			Trace.Flush();
		}

		public static void Print(string message)
		{
			Trace.WriteLine(message, PdfNamedAction.DecryptString("", 5));
			Trace.Flush();
		}

		public static void Print(string format, params object[] args)
		{
			// string.Format throws if the format references more arguments than args supplies.
			Trace.WriteLine(string.Format(format, args), PdfNamedAction.DecryptString("", 14));
			Trace.Flush();
		}

		public static void Indent()
		{
			// Only affects lines written afterwards, so no flush is needed here.
			Trace.Indent();
		}

		public static void WriteLine(object value)
		{
			Trace.WriteLine(value, PdfNamedAction.DecryptString("", 4));
			Trace.Flush();
		}
		public static void Unindent()
		{
			Trace.Unindent();
			Trace.Flush();
		}
	}
}
