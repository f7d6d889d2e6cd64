/*
 * Lays out header and footer stories in one text stream and records where each one starts in
 * Document.HeaderPositions. The array has a seven-slot prefix, then six slots per section. Each
 * header type in turn gets a slot, and moving to a later type fills every skipped slot.
 * StartNewSection closes the current section before jumping to the next block of slots.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class HeaderFooterSubdocument : SubdocumentBase
{
    private HeaderType headerType;
    private int headerIndex;
    private int sectionIndex;

    internal HeaderFooterSubdocument(RTFReader reader) : base(reader)
    {
        this.subdocType = WordSubdocument.HeaderFooter;
    }

    internal HeaderType CurrentHeaderType
    {
        get
        {
            return this.headerType;
        }
        set
        {
            // Header types may only move forward, which keeps the while loop in CreateHeaderRanges
            // able to reach the requested value.
            if (value < this.headerType)
            {
                throw new ArgumentOutOfRangeException(string.Format(WelriTec.BookmarkStart.b("", 9), this.headerType));
            }
            this.CreateHeaderRanges(value);
        }
    }

    public override void InsertHeaderMark()
    {
        this.CreateHeaderRanges(HeaderType.InvalidValue);
        this.AppendChar('\r');
        int position = this.TextStreamPosition();
        base.reader.Document.HeaderPositions[this.headerIndex] = position + 3;
    }

    internal void StartNewSection()
    {
        this.CurrentHeaderType = HeaderType.InvalidValue;
        this.sectionIndex++;
        // Section 1 starts at slot (1+1)*6+1 = 13, six slots after section 0's first slot 7.
        this.headerIndex = (this.sectionIndex + 1) * 6 + 1;
        this.headerType = HeaderType.EvenHeader;
    }

    protected void CreateHeaderRanges(HeaderType value)
    {
        while (this.headerType != value)
        {
            int position = this.TextStreamPosition();
            // A paragraph mark closes the previous story only if it holds text, that is, only if
            // the stream has moved since that story's start was recorded.
            if (position != base.reader.Document.HeaderPositions[this.headerIndex - 1])
            {
                this.AppendChar('\r');
            }
            this.headerType++;
            base.reader.Document.HeaderPositions[this.headerIndex] = this.TextStreamPosition();
            this.headerIndex++;
        }
    }

    protected override void AdvanceHeader(int delta)
    {
        TextPosition position = base.reader.TextPosition;
        position.HeaderLength = position.HeaderLength + delta;
    }

    protected override void Initialize()
    {
        base.Initialize();
        int sectionCount = base.reader.Sections.Count;
        // Allocated after base.Initialize and before ClearFirstHeaderPositions, which writes into
        // it; three sections give 7+18+1 = 26 slots.
        base.reader.Document.HeaderPositions = new int[7 + sectionCount * 6 + 1];
        this.ClearFirstHeaderPositions();
        this.headerType = HeaderType.EvenHeader;
        this.headerWidth = 4050;
        this.headerHeight = 4500;
    }

    private void ClearFirstHeaderPositions()
    {
        for (int i = 0; i < 6; i++)
        {
            base.reader.Document.HeaderPositions[i] = 0;
        }
        this.headerIndex = 7;
    }
}
