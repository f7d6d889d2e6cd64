/*
 * Holds a status, a flag and a version behind get and set accessors. Save writes one fixed token
 * to the writer and reads none of these fields.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.IO;

internal class PdfPrimitiveWrapper : PdfObject
{
	private PrimitiveStatus status;

	private bool flagged;

	private int version;

	[SpecialName]
	public PrimitiveStatus Status()
	{
		return this.status;
	}

	[SpecialName]
	public void Status(PrimitiveStatus value)
	{
		this.status = value;
	}

	[SpecialName]
	public bool IsFlagged()
	{
		return this.flagged;
	}

	[SpecialName]
	public void SetFlagged(bool value)
	{
		this.flagged = value;
	}

	[SpecialName]
	public int Version()
	{
		return this.version;
	}

	[SpecialName]
	public void Version(int value)
	{
		this.version = value;
	}

	public PdfPrimitiveWrapper()
	{
	}

	public void Save(IPdfWriter writer)
	{
		int key = 17;
		// The output is the same for every instance, and a null writer is not checked here.
		writer.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("puzo:zm{kwN__mxwwx", key));
	}
}
