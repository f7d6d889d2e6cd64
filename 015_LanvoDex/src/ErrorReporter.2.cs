/*
 * Builds a message with FormatMessage and reports it through the render host's stream. ErrorExit
 * reports it as an error, calls Abort on the host's Common and then throws; LogMessage only
 * reports it as a warning and returns.
 */
using System;
using LanvoDex.Actions;

internal class ErrorReporter : FaultHandlerBase
{
	private RenderHost host;

	public ErrorReporter(RenderHost host)
	{
		this.host = host;
	}

	#region Methods

	public override void ErrorExit()
	{
		int stringIndex = 13;

		String text = this.FormatMessage();
		StreamHelper.ReportError(this.host.GetStream(), this.host.GetStream().ClientData, PdfNamedAction.DecodeString("", stringIndex), PdfNamedAction.DecodeString("", stringIndex), new object[]
			   {
				   text
			   });
		// Abort runs before the throw, so the host is aborted even when a caller catches the
		// exception, which carries the same text that was reported.
		this.host.Common.Abort();
		throw new Exception(text);
	}

	public override void LogMessage()
	{
		int stringIndex = 9;
		String text = this.FormatMessage();
		StreamHelper.ReportWarning(this.host.GetStream(), this.host.GetStream().ClientData, PdfNamedAction.DecodeString("", stringIndex), PdfNamedAction.DecodeString("", stringIndex), new object[]
			   {
				   text
			   });
	}

	#endregion
}
