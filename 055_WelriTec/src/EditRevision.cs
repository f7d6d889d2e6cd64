/*
 * Holds an edit revision's kind together with the author and timestamp kept by the base class, and
 * can be shallow-copied through ICopyable.
 */
using System;

internal partial class EditRevision : RevisionBase, ICopyable
{
    private readonly WelriTec.Formatting.Revisions.EditRevisionType revisionType;

    /// <summary>
    /// Uses an empty author and DateTime.MinValue as placeholder metadata.
    /// </summary>
    internal EditRevision(WelriTec.Formatting.Revisions.EditRevisionType type)
        : this(type, string.Empty, DateTime.MinValue)
    {
    }

    internal EditRevision(WelriTec.Formatting.Revisions.EditRevisionType type, string author, DateTime dateTime)
        : base(author, dateTime)
    {
        revisionType = type;
    }

    internal WelriTec.Formatting.Revisions.EditRevisionType RevisionType
    {
        get { return revisionType; }
    }

    public bool IsHidden
    {
        get { return false; }
    }

    #region ICopyable Members

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    ICopyable ICopyable.Clone()
    {
        // A shallow copy, so the clone shares any reference fields with the source.
        return this.MemberwiseClone() as EditRevision;
    }

    #endregion
}
