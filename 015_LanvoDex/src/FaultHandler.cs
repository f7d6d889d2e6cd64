/*
 * Reports faults for one export context by passing the built message to a StreamHelper routine.
 * LogWarning only reports, while the other override also calls hai on onz and then throws.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

internal class FaultHandler
	:FaultHandlerBase
{
    public FaultHandler(ExportContext2 context)
	{
		this.context = context;
	}
	
	private ExportContext2 context;
	
	/// <summary>
	/// Throws after reporting, so control never returns to the caller normally.
	/// </summary>
	public override void __n4e07408562bedb8b60ce05c1()
    {
        string message = this.__nef2d127de37b942baad06145();
        StreamHelper.gxd(this.context.ooz(), this.context.ooz().gvx, LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17), new object[] { message });
        this.context.onz.hai();
        throw new Exception(message);
    }

    public override void LogWarning()
    {
        string message = this.__nef2d127de37b942baad06145();
        StreamHelper.gwz(this.context.ooz(), this.context.ooz().gvx, LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2), new object[] { message });
    }
}
