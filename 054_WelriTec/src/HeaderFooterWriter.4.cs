/*
 * Lays out header and footer stories in HeaderType order and writes each slot's start position
 * into the shared HeaderPositions table. headerIndex is the next table slot to fill.
 * AdvanceHeaderKind steps the current type forward one slot at a time, and NextHeaderSection jumps
 * to the next section's block. InitializeHeaders must run first, because it sizes the table and
 * sets the starting type.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderFooterWriter : SubdocumentWriter
{
	private HeaderType currentHeaderType;
	private int headerIndex;
	private int sectionIndex;

	internal HeaderFooterWriter(WriterContext owner)
		: base(owner)
	{
		mSprmType = WordSubdocument.HeaderFooter;
	}

	internal HeaderType CurrentHeaderType
	{
		get { return currentHeaderType; }
	}

	internal void SetHeaderType(HeaderType value)
	{
		// Header types may only move forward; asking for an earlier one throws.
		if (value < currentHeaderType)
			throw new ArgumentOutOfRangeException(
				string.Format("",
				currentHeaderType));

		AdvanceHeaderKind(value);
	}

	public override void WriteHeaderBreak()
	{
		AdvanceHeaderKind(HeaderType.End);
		this.AppendEmbeddingParaMark('\r');
		int position = GetCurrentPosition();
		Owner.Tables.HeaderPositions[headerIndex] = position + 3;
	}

	internal void NextHeaderSection()
	{
		SetHeaderType(HeaderType.End);
		sectionIndex++;
		// Each section takes six slots after the first seven. After the first call, sectionIndex
		// is 1, so headerIndex is 13.
		headerIndex = (sectionIndex + 1) * 6 + 1;
		currentHeaderType = HeaderType.EvenHeader;
	}

	protected void AdvanceHeaderKind(HeaderType headerType)
	{
		while (currentHeaderType != headerType)
		{
			int position = GetCurrentPosition();
			// A paragraph mark is added only if text was written since the previous slot's
			// recorded position, so empty slots share one position.
			if (position != Owner.Tables.HeaderPositions[headerIndex - 1])
				this.AppendEmbeddingParaMark('\r');
			currentHeaderType++;
			Owner.Tables.HeaderPositions[headerIndex] = GetCurrentPosition();
			headerIndex++;
		}
	}

	protected override void AdvanceHeader(int length)
	{
		TextLengths lengths = Owner.TextLengths;
		lengths.HeaderLength = lengths.HeaderLength + length;
	}

	protected override void InitializeHeaders()
	{
		base.InitializeHeaders();
		int sectionCount = Owner.SourceDocument.SectionCount;
		// The table holds seven leading slots, six per section, and one more. With 2 sections that
		// is 20 entries.
		Owner.Tables.HeaderPositions = new int[7 + sectionCount * 6 + 1];
		ResetHeaderPositions();
		currentHeaderType = HeaderType.EvenHeader;
		mLowThreshold = 4050;
		mMidThreshold = 4500;
		mHighThreshold = 5000;
	}

	private void ResetHeaderPositions()
	{
		for (int i = 0; i < 6; i++)
			Owner.Tables.HeaderPositions[i] = 0;
		headerIndex = 7;
	}
}
