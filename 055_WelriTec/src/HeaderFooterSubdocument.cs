/*
 * Writes the header/footer subdocument. It records, in the integer array returned by jsr(), the
 * position at which each successive header type begins. Initialize sizes that array and zeroes its
 * first six slots. Callers then move forward through header types with SetHeaderType or
 * AdvanceToEvenHeader. ComputeHeaderOffsets fills one slot per type it steps over, and
 * AppendHeaderEntry closes the last section. currentHeaderType and m_currentPosition form shared
 * state that only ever moves forward.
 */
using System;
using WelriTec.Documents;
using WelriTec.Core;
using WelriTec.Collections;
using WelriTec.Fields.Shape;
using WelriTec.Fields;

[CLSCompliant(false)]
internal class HeaderFooterSubdocument : SubdocumentWriter
{
    private const HeaderType AfterLastHeaderType = (HeaderType)6;

    private HeaderType currentHeaderType;
    private int headerIndex;

    internal HeaderFooterSubdocument(WordStyleSheet styleSheet) :
        base(styleSheet)
    {
        m_type = WordSubdocument.HeaderFooter;
    }

    internal HeaderType CurrentHeaderType
    {
        get { return currentHeaderType; }
    }
    /// <summary>
    /// Moving to an earlier header type than the current one throws. Without that check, the
    /// increment loop in ComputeHeaderOffsets would never reach its target.
    /// </summary>
    internal HeaderType SetHeaderType
    {
        set
        {
            if (value < currentHeaderType)
            {
                string errorString = String.Format(ColumnCollection.b("", 0), currentHeaderType);
                throw new System.ArgumentOutOfRangeException(errorString);
            }
            this.ComputeHeaderOffsets(value);
        }
    }

    public override void AppendHeaderEntry()
    {
        this.ComputeHeaderOffsets(AfterLastHeaderType);
        InsertSymbol('\r');

        int pos = GetPosition();

        // The slot reached after the loop stores the closing position plus 3.
        WordContext.ᜃ().jsr()[m_currentPosition] = pos + 3;
    }

    internal void AdvanceToEvenHeader()
    {
        this.SetHeaderType = AfterLastHeaderType;
        headerIndex++;
        // The slot index is recomputed from headerIndex. For example, the first call raises
        // headerIndex from 0 to 1 and sets the index to (1 + 1) * 6 + 1 = 13.
        m_currentPosition = (headerIndex + 1) * 6 + 1;
        currentHeaderType = HeaderType.EvenHeader;
    }

    protected void ComputeHeaderOffsets(HeaderType value)
    {
        int packPosition;

        while (currentHeaderType != value)
        {
            // A paragraph mark is inserted only when text was written since the previous slot was
            // recorded. A type with no content therefore shares its start position with the next
            // type.
            if (GetPosition() != WordContext.ᜃ().jsr()[m_currentPosition - 1])
            {
                InsertSymbol('\r');
            }
            currentHeaderType++;
            packPosition = GetPosition();
            WordContext.ᜃ().jsr()[m_currentPosition] = packPosition;
            m_currentPosition++;
        }
    }

    protected override void AdvanceOffset(int value)
    {
        ChunkPosition position = WordContext.ᜀ();
        position.ᜠ(position.ណ() + value);

    }
    protected override void Initialize()
    {
        base.Initialize();

        int countOfects = WordContext.ᜄ().ᜂ();
        // The array gets 7 slots, plus 6 for each count returned by ᜄ().ᜂ(), plus 1. For example,
        // a count of 2 gives 7 + 12 + 1 = 20 slots.
        WordContext.ᜃ().ᜀ(new int[7 + countOfects * 6 + 1]);

        Initizeliaze();

        currentHeaderType = HeaderType.EvenHeader;

        evenHeaderOffset = 4050;
        oddHeaderOffset = 4500;
        firstHeaderOffset = 5000;
    }
    private void Initizeliaze()
    {
        for (int i = 0; i < 6; i++)
        {
            WordContext.ᜃ().jsr()[i] = 0;
        }
        // Slot filling starts at index 7, so the zeroed slots 0 to 5 and slot 6 are never written
        // by ComputeHeaderOffsets.
        m_currentPosition = 7;
    }
}
