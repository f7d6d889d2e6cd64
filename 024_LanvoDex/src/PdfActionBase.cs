/*
 * Serves an action entry: the constructor builds a lookup table from the source's entries, and
 * WriteTo sends the source to a stream.
 */
using System;
using System.IO;

using LanvoDex.Actions;

internal class PdfActionBase : ActionEntryBase
{
	public PdfActionBase(ActionContext context) :
		base(context)
	{
		// The table must exist before FillTable writes to it, so these two calls stay in this
		// order.
		this.InitializeTable();
		this.FillTable();
	}

	public override bool IsEnabled()
	{
		return true;
	}

	private void FillTable()
	{
		foreach (Margins2 dic in base.GetSource().GetEntries().GetList())
		{
			// Each entry's Left() is set as the key for its Top(), so a later entry with the same
			// Left() may replace an earlier one.
			this.GetTable().Set(dic.Left(), dic.Top());
		}
	}

	protected override int AdjustIndex(int index)
	{
		return index;
	}

	public override void WriteTo(Stream output)
	{
		// A modified source is written again through ActionStreamWriter; an unmodified one has its
		// stored bytes copied unchanged.
		if (this.GetSource().IsModified())
		{
			ActionStreamWriter writer = new ActionStreamWriter();
			writer.Write(this.GetSource(), output);
		}
		else
		{
			Stream inStream = this.GetSource().GetData().OpenStream();
			// This disposes only the input stream it opened, not output.
			using (inStream)
			{
				StreamHelper.CopyStream(inStream, output);
			}
		}
	}

	public override System.Collections.Hashtable GetParameters()
	{
		// GetParameters always throws for this type.
		throw new InvalidOperationException(PdfNamedAction.b("䭂䑄唆䭈⵪⁬", 11));
	}
}
