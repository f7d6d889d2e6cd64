using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal abstract class HeaderFooterBase : ChunkWriter2, FootnoteContext
{
    protected int pageCount;

    protected HeaderType headerKind;

    protected int headerIndex;

    private bool skipping;

    private DocReader reader;

    /// <summary>
    /// Initializes a new instance of the header or footer writer.
    /// </summary>
    public HeaderFooterBase(DocReader reader)
        : base(reader.Input)
    {
        this.reader = reader;

        Cursor = reader.CurrentPosition();

        Settings = reader.GetSettings();
        this.reader.ResetReader();

        InitializeParts();
    }
    #region Properties

    /// <summary>
    /// Gets the type of the containing subdocument.
    /// </summary>
    /// <value>The type of the containing subdocument.</value>
    public WordSubdocument Subdocument()
    {
        return SubdocumentType;
    }

    /// <summary>
    /// Gets the type of the header or footer.
    /// </summary>
    /// <value>The type of the header or footer.</value>
    public HeaderType HeaderKind()
    {
        return headerKind;
    }

    /// <summary>
    /// Gets the index of this header or footer.
    /// </summary>
    public int HeaderIndex()
    {
        return headerIndex;
    }

    /// <summary>
    /// Gets the first descriptor for this header or footer.
    /// </summary>
    public FileStructure Container()
    {
        return Structure;
    }
    #endregion

    internal bool IsSkipping()
    {
        return skipping;
    }

    public override FieldMarker CreateTextRange()
    {
        int length = ComputeLength(Container().GetStart(), 1);
        return Context.GetDocument().GetFields().Find(SubdocumentType, length);
    }

    #region Open-Flush methods
    public virtual void InitializeStreams()
    {
        Context = reader.Context;

        ResetPosition();

        FillBuffer();

        UpdateState();
    }
    #endregion
    #region Modification methods

    public virtual void SetIndex(int index)
    {
        headerIndex = index;
        SeekToIndex();
    }

    #region FootnoteContext Members

    void FootnoteContext.SetIndex(int index)
    {
        this.SetIndex(index);
    }

    #endregion

    #endregion

    /// <summary>
    /// Handles additional initialization for the first part of opening a subdocument.
    /// </summary>
    protected virtual void ResetPosition()
    {
        SetIndex(0);
    }

    protected override long ClampLength(long length)
    {
        long scanLimit = base.ClampLength(length);
        return Math.Min(scanLimit, (long)Container().GetEnd());
    }

    /// <summary>
    /// Reopens this collection.
    /// </summary>
    protected override void InitializeParts()
    {
        InitializeStreams();
    }

    /// <summary>
    /// Handle the details of repositioning to the begining of this subdocument
    /// </summary>
    protected virtual void SeekToIndex()
    {
        Input.BaseStream().Position = (long)Container().GetOffset(headerIndex);
    }

    protected override void AdvanceState(long position)
    {
        skipping = false;
        base.AdvanceState(position);

        if (SubdocumentType == WordSubdocument.HeaderFooter)
        {
            if ((Container() as HeaderStructure).Covers(position, headerKind))
                headerKind += 1;
        }
        else if (Container().Covers(position))
        {
            headerIndex++;
            skipping = true;
        }

        FillBuffer();
        UpdateState();
    }

    public override void Reset()
    {
        reader.ResetReader();
        base.Reset();
    }
}
