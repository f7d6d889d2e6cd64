/*
 * Writes the header/footer subdocument and records where each header kind starts in
 * HeaderPositions. Initialize sizes that array for the sections, zeroes slots 0 to 5, and starts
 * filling at slot 7 with EvenHeader. WriteHeaderRecords steps the header kind forward one at a
 * time and stores the current selection index in the next slot. StartEvenHeader finishes the
 * current section up to LastHeader and moves the slot counter to the next section's block of six.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderFooterWriter : SubdocumentWriter
{
	/// <summary>
	/// Index of the next HeaderPositions slot to fill; it rises by one for each header kind passed.
	/// </summary>
	private int _headerTypeCount;

	//PROPERTY
	#region PROPERTY

	internal HeaderType CurrentHeaderKind()
	{
		return _subHeaderType;
	}

	internal void SetCurrentHeaderKind(HeaderType value)
	{
		// Header kinds only move forward. An equal value is allowed, and WriteHeaderRecords then
		// does nothing.
		if (value < _subHeaderType)
			throw new ArgumentOutOfRangeException(String.Format("Supplied header type should be greater or equal {0}", _subHeaderType));

		WriteHeaderRecords(value);
	}
	#endregion

	//CONSTRUCTOR
	internal HeaderFooterWriter( DocumentWriterContext doc )
        : base(doc)
	{
        _subDocumentType = WordSubdocument.HeaderFooter;
	}

	
	//WordSubdocument Members
	#region WordSubdocument Members
	/// <summary>
	/// Closes this subdocument.
	/// </summary>
	public override void WriteEmptyHeader()
	{
        this.WriteHeaderRecords(HeaderType.LastHeader);
        WriteTextChunk('\r');
        int index = this.SelectionIndex;
        // Stores the index plus 3 in the next free slot, after the closing paragraph mark.
        _doc.WordDocCharacterInfo.HeaderPositions[ this._headerTypeCount ] = index + 3;
	}

	//internal methods
	internal void StartEvenHeader()
	{
        SetCurrentHeaderKind(HeaderType.LastHeader);

        _headerCount++;
        // For example, when _headerCount becomes 1 the counter moves to 13, six slots past the
        // starting 7.
        _headerTypeCount = (_headerCount + 1) * 6 + 1;
        _subHeaderType = HeaderType.EvenHeader;
	}

	/// <summary>
	/// Moves header by header up to the supplied HeaderType and records where each header starts.
	/// </summary>
	/// <param name="location">The HeaderType to stop at</param>
	/// <remarks>A header that already holds text is closed with a paragraph mark; an empty one gets none</remarks>
	protected void WriteHeaderRecords(HeaderType location)
	{
        while (this._subHeaderType != location)
		{
            int selectionIndex = SelectionIndex;

            // An unchanged index means the header since the last recorded start is empty, so no
            // paragraph mark is written.
            if (selectionIndex == _doc.WordDocCharacterInfo.HeaderPositions[_headerTypeCount - 1])
            {
                this._subHeaderType++;
                int requiredIndex = SelectionIndex;
                _doc.WordDocCharacterInfo.HeaderPositions[_headerTypeCount] = requiredIndex;
            }
            else
            {
                WriteTextChunk('\r');
                this._subHeaderType++;
                int requiredIndex = SelectionIndex;
                _doc.WordDocCharacterInfo.HeaderPositions[_headerTypeCount] = requiredIndex;
            }

            this._headerTypeCount++;
        }
	}

	protected override void AdvancePosition( int textLength )
	{
        // Uses the main Selection index rather than an index kept for headers.
        _doc.Selection.TextChunkIndex ( _doc.Selection.Index + textLength );
	}

    protected override void Initialize()
	{
        base.Initialize();

        int count = _doc.Sections.Count;
        // For example, 2 sections give 7 + 12 + 1 = 20 slots.
        _doc.WordDocCharacterInfo.HeaderPositions = new int[7 + count * 6 + 1];
        InitiateEmptyHeaders();
        _subHeaderType = HeaderType.EvenHeader;

        _textLeft = 4050;
        _textRight = 4500;
	}

	private void InitiateEmptyHeaders()
	{
        for (int index = 0; index < 6; index++)
        {
            _doc.WordDocCharacterInfo.HeaderPositions[index] = 0;
        }
        this._headerTypeCount = 6 + 1;
	}
	#endregion
}
