#pragma warning disable 1591
using WelriTec;
using WelriTec.Fields;

/// <summary>
/// Holds the bookmark start, the bookmark end and the field of one entry.
/// </summary>
class BookmarkFieldSet
{
    #region Fields

    private BookmarkStart m_bookmarkStart;
    private BookmarkEnd m_bookmarkEnd;
    private Field m_field;

    #endregion

    #region Properties

    public BookmarkEnd BookmarkEnd
    {
        get { return this.m_bookmarkEnd; }
        set { this.m_bookmarkEnd = value; }
    }

    public BookmarkStart BookmarkStart
    {
        get { return this.m_bookmarkStart; }
        set { this.m_bookmarkStart = value; }
    }

    public Field FieldEntry
    {
        get { return this.m_field; }
        set { this.m_field = value; }
    }

    #endregion
}
