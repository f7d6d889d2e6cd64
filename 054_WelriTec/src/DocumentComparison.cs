/*
 * Holds the state of one comparison between a source and a target document: the two documents, a
 * layout mode and several change trackers, all exposed through plain getters. The main tracker can
 * be shared by passing one in, while the source, target, style and list trackers are created fresh
 * for each instance. The only mutable state is a remembered position, written by SetLastPosition
 * and tested by IsDifferentPosition, plus two flags that callers set for source and target
 * changes.
 */
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Collections;

internal class DocumentComparison
{
    /// <summary>
    /// Passing null makes the other constructor create a new tracker, so an instance built this way
    /// never shares its main tracker with a caller.
    /// </summary>
    internal DocumentComparison(Document sourceDocument, Document targetDocument, TransferState layoutMode)
        : this(sourceDocument, targetDocument, layoutMode, null)
    {
    }

    internal DocumentComparison(Document sourceDocument, Document targetDocument, TransferState layoutMode, ChangeTracker tracker)
    {
        this.sourceDocument = sourceDocument;
        this.targetDocument = targetDocument;
        this.layoutMode = layoutMode;
        // A null tracker is replaced with a new one, so GetChangeTracker never returns null.
        changeTracker = (tracker != null) ? tracker : new ChangeTracker();
    }

    /// <summary>
    /// The int is widened to long for the comparison, and lastPosition starts at long.MaxValue,
    /// which no int can reach, so every call before the first SetLastPosition returns true.
    /// </summary>
    internal bool IsDifferentPosition(int position)
    {
        return this.lastPosition != position;
    }

    internal void SetLastPosition(long position)
    {
        this.lastPosition = position;
    }

    [SpecialName]
    internal Document GetSourceDocument()
    {
        return this.sourceDocument;
    }

    [SpecialName]
    internal Document GetTargetDocument()
    {
        return this.targetDocument;
    }

    [SpecialName]
    internal StyleCollection GetSourceStyles()
    {
        // Reads the document's Styles on every call rather than keeping a copy of the collection.
        return this.sourceDocument.Styles;
    }

    [SpecialName]
    internal StyleCollection GetTargetStyles()
    {
        return this.targetDocument.Styles;
    }

    [SpecialName]
    internal ListStyleCollection GetSourceListStyles()
    {
        return this.sourceDocument.ListStyles;
    }

    [SpecialName]
    internal ListStyleCollection GetTargetListStyles()
    {
        return this.targetDocument.ListStyles;
    }

    [SpecialName]
    internal TransferState GetLayoutMode()
    {
        return this.layoutMode;
    }

    [SpecialName]
    internal ChangeTracker GetChangeTracker()
    {
        return this.changeTracker;
    }

    [SpecialName]
    internal ChangeTracker GetSourceTracker()
    {
        return this.sourceTracker;
    }

    [SpecialName]
    internal ChangeTracker GetTargetTracker()
    {
        return this.targetTracker;
    }

    [SpecialName]
    internal ChangeTracker GetStyleTracker()
    {
        return this.styleTracker;
    }

    [SpecialName]
    internal ChangeTracker GetListTracker()
    {
        return this.listTracker;
    }

    [SpecialName]
    internal bool GetSourceChanged()
    {
        return this.sourceChanged;
    }

    [SpecialName]
    internal void SetSourceChanged(bool value)
    {
        this.sourceChanged = value;
    }

    [SpecialName]
    internal bool GetTargetChanged()
    {
        return this.targetChanged;
    }

    [SpecialName]
    internal void SetTargetChanged(bool value)
    {
        this.targetChanged = value;
    }

    private readonly Document sourceDocument;

    private readonly Document targetDocument;

    private readonly TransferState layoutMode;

    private readonly ChangeTracker changeTracker;

    private readonly ChangeTracker sourceTracker = new ChangeTracker();

    private readonly ChangeTracker targetTracker = new ChangeTracker();

    private readonly ChangeTracker styleTracker = new ChangeTracker();

    private readonly ChangeTracker listTracker = new ChangeTracker();

    /// <summary>
    /// long.MaxValue stands for no position recorded yet, as IsDifferentPosition relies on.
    /// </summary>
    private long lastPosition = long.MaxValue;

    /// <summary>
    /// Both flags start false and change only through their setters.
    /// </summary>
    private bool sourceChanged;

    private bool targetChanged;
}
