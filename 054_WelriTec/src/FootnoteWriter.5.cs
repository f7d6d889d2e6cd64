/*
 * Footnote writer that keeps a running footnote length on the owner and records offsets from it in
 * the footnote reference table at breaks and on close.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteWriter : SubdocumentWriter
{
	internal FootnoteWriter(WriterContext owner) : base(owner)
	{
		mSprmType = WordSubdocument.Footnote;
	}

	public override void WriteFootnoteBreak()
	{
		Owner.Tables.FootnoteReferences.Add(Owner.TextLengths.FootnoteLength);
		Owner.Tables.FootnoteReferences.Add(Owner.TextLengths.FootnoteLength + 3);
		this.AppendEmbeddingParaMark('\r');
	}

	/// <summary>
	/// Close records only the current length. A break records that length and the length plus 3.
	/// </summary>
	public override void CloseFootnote()
	{
		Owner.Tables.FootnoteReferences.Add(Owner.TextLengths.FootnoteLength);
	}

	protected override void AdvanceFootnote(int length)
	{
		TextLengths lengths = Owner.TextLengths;
		lengths.FootnoteLength = lengths.FootnoteLength + length;
	}
}
