using System;

internal class EditRevision : RevisionBase, ICharacterFormat
{
    private readonly WelriTec.Documents.Converters.EditRevisionType revisionType;

    /// <summary>
    /// With no author given, the revision gets an empty author and DateTime.MinValue as its time.
    /// </summary>
    internal EditRevision(WelriTec.Documents.Converters.EditRevisionType type)
        : this(type, string.Empty, DateTime.MinValue)
    {
    }

    internal EditRevision(WelriTec.Documents.Converters.EditRevisionType type, string author, DateTime dateTime)
        : base(author, dateTime)
    {
        revisionType = type;
    }

    internal WelriTec.Documents.Converters.EditRevisionType RevisionType
    {
        get { return revisionType; }
    }

    public bool IsHidden
    {
        // An edit revision never hides its text.
        get { return false; }
    }

    #region ICharacterFormat Members

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    ICharacterFormat ICharacterFormat.Clone()
    {
        // MemberwiseClone makes a shallow copy: the edit kind and the base fields are copied as
        // they are, and referenced objects are shared rather than duplicated.
        return this.MemberwiseClone() as EditRevision;
    }

    #endregion
}
