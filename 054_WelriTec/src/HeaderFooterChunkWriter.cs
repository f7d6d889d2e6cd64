[System.CLSCompliant(false)]
internal partial class HeaderFooterChunkWriter : ChunkWriterBase
{
	internal HeaderFooterChunkWriter(WriterContext A_0) : base(A_0)
	{
		subdocument = WelriTec.Core.WordSubdocument.HeaderFooter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Core.HeaderType CurrentHeaderType()
	{
		return currentHeaderType;
	}

	/// <summary>
	/// Header types may only move forward within a section. A lower value than the current one
	/// throws ArgumentOutOfRangeException; otherwise ResolveHeaderIndex fills the slots up to the
	/// requested type.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeaderType(WelriTec.Core.HeaderType A_0)
	{
		int a = 5;
		if (A_0 < currentHeaderType)
		{
			throw new System.ArgumentOutOfRangeException(string.Format(WelriTec.Collections.ColumnCollection.b("", a), currentHeaderType));
		}
		ResolveHeaderIndex(A_0);
	}

	public override void WriteHeaderEnd()
	{
		ResolveHeaderIndex(WelriTec.Core.HeaderType.InvalidValue);
		WriteChar('\r');
		int position = GetCurrentPosition();
		// The slot that closes the story holds the position after the final carriage return plus
		// 3.
		context.GetTables().HeaderPositions()[headerIndex] = position + 3;
	}

	/// <summary>
	/// Fills the remaining slots of the current section and then jumps to the next block of six
	/// slots. For example, when sectionIndex becomes 1 the index is 13, and slot 12 serves as the
	/// previous position in the empty-story test.
	/// </summary>
	internal void StartNextSection()
	{
		SetHeaderType(WelriTec.Core.HeaderType.InvalidValue);
		sectionIndex++;
		headerIndex = (sectionIndex + 1) * 6 + 1;
		currentHeaderType = WelriTec.Core.HeaderType.EvenHeader;
	}

	/// <summary>
	/// Steps the header type forward until it equals the target, recording each slot's start
	/// position. If nothing was written since the previous slot, no carriage return is added, so an
	/// empty story has zero length; otherwise a carriage return first ends the previous story.
	/// </summary>
	protected void ResolveHeaderIndex(WelriTec.Core.HeaderType A_0)
	{
		while (currentHeaderType != A_0)
		{
			int position = GetCurrentPosition();
			if (position == context.GetTables().HeaderPositions()[headerIndex - 1])
			{
				currentHeaderType++;
				int current = GetCurrentPosition();
				context.GetTables().HeaderPositions()[headerIndex] = current;
			}
			else
			{
				WriteChar('\r');
				currentHeaderType++;
				int current = GetCurrentPosition();
				context.GetTables().HeaderPositions()[headerIndex] = current;
			}
			headerIndex++;
		}
	}

	protected override void AdvanceHeaderCounter(int A_0)
	{
		FileInfoBlock info = context.GetFileInfo();
		info.SetHeaderTextLength(info.GetHeaderTextLength() + A_0);
	}

	/// <summary>
	/// Sizes the table as 7 leading slots plus 6 per section plus one, so 2 sections give 20
	/// entries. The first six slots are zeroed and writing starts at slot 7.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		int sectionCount = context.GetDocumentInfo().GetSectionCount();
		context.GetTables().SetHeaderPositions(new int[7 + sectionCount * 6 + 1]);
		ResetHeaderPositions();
		currentHeaderType = WelriTec.Core.HeaderType.EvenHeader;
		limitLow = 4050;
		limitMid = 4500;
		limitHigh = 5000;
	}

	private void ResetHeaderPositions()
	{
		for (int i = 0; i < 6; i++)
		{
			context.GetTables().HeaderPositions()[i] = 0;
		}
		headerIndex = 7;
	}
}
