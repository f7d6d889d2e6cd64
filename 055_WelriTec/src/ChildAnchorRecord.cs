using System.IO;
using WelriTec.Core.Escher;

/// <summary>
/// Anchor of a shape inside a group shape.
/// </summary>
internal class ChildAnchorRecord : ShapeRecord
{
    #region PrivateMembers

    private int left, right, top, bottom, width, height;

    #endregion

    /// <summary>
    /// Gets the left location of current <see cref="ChildAnchorRecord"/>.
    /// </summary>
    public int GetLeft()
    {
        return left;
    }

    public void SetLeft(int value)
    {
        left = value;
    }

    /// <summary>
    /// Gets the right location of current <see cref="ChildAnchorRecord"/>.
    /// </summary>
    public int GetRight()
    {
        return right;
    }

    public void SetRight(int value)
    {
        right = value;
    }

    /// <summary>
    /// Gets the y-coordinate of the upper-left corner of current <see cref="ChildAnchorRecord"/>.
    /// </summary>
    public int GetTop()
    {
        return top;
    }

    public void SetTop(int value)
    {
        top = value;
    }

    /// <summary>
    /// Gets the bottom location of current <see cref="ChildAnchorRecord"/>.
    /// </summary>
    public int GetBottom()
    {
        return bottom;
    }

    public void SetBottom(int value)
    {
        bottom = value;
    }

    internal int GetWidth()
    {
        return width;
    }

    internal void SetWidth(int value)
    {
        width = value;
    }

    internal int GetHeight()
    {
        return height;
    }

    internal void SetHeight(int value)
    {
        height = value;
    }

    internal ChildAnchorRecord(WelriTec.Document document)
        : base(document)
    {
        Header.SetType(MSOFBT.msofbtChildAnchor);
    }

    #region Overrides

    protected override void Read(Stream input)
    {
        left = BinaryHelper.ReadInt32(input);
        top = BinaryHelper.ReadInt32(input);
        right = BinaryHelper.ReadInt32(input);
        bottom = BinaryHelper.ReadInt32(input);
        SetWidth(right - left);
        SetHeight(bottom - top);
    }

    protected override void Write(Stream output)
    {
        BinaryHelper.WriteToStream(output, left);
        BinaryHelper.WriteToStream(output, top);
        BinaryHelper.WriteToStream(output, left + width);
        BinaryHelper.WriteToStream(output, top + height);
    }

    internal override EscherRecord Clone()
    {
        var r = new ChildAnchorRecord(m_doc);
        r.SetLeft(GetLeft());
        r.SetTop(GetTop());
        r.SetBottom(GetBottom());
        r.SetRight(GetRight());
        r.SetWidth(GetRight() - GetLeft());
        r.SetHeight(GetBottom() - GetTop());
        r.SetOption(Header.Options);
        r.m_doc = m_doc;
        return r;
    }

    #endregion
}
