/*
 * Endnote writer that keeps a running endnote length on the owner and adds offsets from it to the
 * endnote reference table at breaks and on close.
 */
using WelriTec.Core;

[System.CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriter
{
	internal EndnoteWriter(WriterContext owner) : base(owner)
	{
		mSprmType = WordSubdocument.Endnote;
	}

	/// <summary>
	/// Closing adds one offset only: no +3 partner and no chunk end, unlike a break.
	/// </summary>
	public override void CloseEndnote()
	{
		Owner.Tables.EndnoteReferences.Add(Owner.TextLengths.EndnoteLength);
	}

	public override void WriteEndnoteBreak()
	{
		Owner.Tables.EndnoteReferences.Add(Owner.TextLengths.EndnoteLength);
		Owner.Tables.EndnoteReferences.Add(Owner.TextLengths.EndnoteLength + 3);
		this.AppendEmbeddingParaMark('\r');
	}

	protected override void AdvanceEndnote(int length)
	{
		TextLengths lengths = Owner.TextLengths;
		lengths.EndnoteLength = lengths.EndnoteLength + length;
	}
}
