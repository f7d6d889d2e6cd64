using System;

using WelriTec.Collections;
using WelriTec.Fields;

internal class CopyItem : IComparable, IDisposable
{

    private DocPicture picture;

    private TextBoxInfo textBox;

    private bool isPageNumber;

    private long allottedSpace;

    private bool fitsTextBox;

    /// <summary>
    /// Picture of the item.
    /// </summary>
    public DocPicture Picture
    {
        get { return picture; }
        set { picture = value; }
    }

    /// <summary>
    /// Text box of the item.
    /// </summary>
    public TextBoxInfo TextBox
    {
        get { return textBox; }
        set { textBox = value; }
    }

    /// <summary>
    /// Whether current Shape is Page number.
    /// </summary>
    public bool IsPageNumber
    {
        get { return isPageNumber; }
        set { isPageNumber = value; }
    }

    /// <summary>
    /// The alloted space for current item.
    /// </summary>
    public long AllottedSpace
    {
        get { return allottedSpace; }
        set { allottedSpace = value; }
    }

    /// <summary>
    /// Indicates whether the current content fit the text box.
    /// </summary>
    public bool FitsTextBox
    {
        get { return fitsTextBox; }
        set { fitsTextBox = value; }
    }

    public void Dispose()
    {
        if (picture != null)
        {
            picture = null;
        }

        if (textBox != null)
        {
            textBox = null;
        }
    }

    public int CompareTo(object obj)
    {
        if (!(obj is CopyItem))
        {
            throw new NotImplementedException(ColumnCollection.b("", 4));
        }

        CopyItem other = obj as CopyItem;
        if (AllottedSpace > other.AllottedSpace)
        {
            return 1;
        }

        if (AllottedSpace < other.AllottedSpace)
        {
            return -1;
        }

        if (Picture == null && other.Picture != null)
        {
            return 1;
        }

        if (Picture != null && other.Picture == null)
        {
            return -1;
        }

        return 0;
    }
}
