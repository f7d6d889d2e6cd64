/*
 * Holds one paragraph's layout settings (indents, space before and after, line spacing and
 * horizontal alignment), along with its children, a visibility flag and a link to the paragraph it
 * was copied from. Settings are read and written through get/set method pairs. Children live in
 * the list that GetChildren returns by reference. The paragraph's text is its children's text
 * joined in order.
 */
using System.Text;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph2 :
    IListenerRegistry
{
    #region 字段

    float leftIndent = 0;
    float rightIndent = 0;
    float firstLineIndent = 0;
    float spaceBefore = 0;
    float spaceAfter = 0;
    float lineSpacing = 0;

    /// <summary>
    /// Only the copy constructor sets this, to the source paragraph; a default-constructed
    /// paragraph leaves it null.
    /// </summary>
    internal Paragraph2 Parent;
    HorizontalAlignmentEnum alignment;
    /// <summary>
    /// GetChildren hands out this same list, so callers add and remove children directly here.
    /// </summary>
    ArrayList children = new ArrayList();
    internal bool Visible = true;
    #endregion

    #region 构造

    public Paragraph2()
    {
    }

    /// <summary>
    /// Copies the indents, spacing, line spacing and visibility of other, but not its alignment or
    /// children, so the copy starts with the default alignment value and an empty child list.
    /// </summary>
    public Paragraph2(Paragraph2 other)
    {
        leftIndent = other.leftIndent;
        rightIndent = other.rightIndent;
        firstLineIndent = other.firstLineIndent;
        spaceBefore = other.spaceBefore;
        spaceAfter = other.GetSpaceAfter();
        lineSpacing = other.lineSpacing;
        Visible = other.Visible;
        Parent = other;
    }

    #endregion

    #region 属性

    public float GetLeftIndent()
    {
        return leftIndent;
    }

    public void SetLeftIndent(float value)
    {
        leftIndent = value;
    }

    public float GetRightIndent()
    {
        return rightIndent;
    }

    public void SetRightIndent(float value)
    {
        rightIndent = value;
    }

    public float GetFirstLineIndent()
    {
        return firstLineIndent;
    }

    public void SetFirstLineIndent(float value)
    {
        firstLineIndent = value;
    }

    public float GetSpaceBefore()
    {
        return spaceBefore;
    }

    public void SetSpaceBefore(float value)
    {
        spaceBefore = value;
    }

    public float GetSpaceAfter()
    {
        return spaceAfter;
    }

    public void SetSpaceAfter(float value)
    {
        spaceAfter = value;
    }

    public float GetLineSpacing()
    {
        return lineSpacing;
    }

    public void SetLineSpacing(float value)
    {
        // Negative values are clamped to zero, e.g. -1.5 stores 0, while zero and positive values
        // are kept as given.
        if (value < 0)
        {
            lineSpacing = 0;
            return;
        }
        lineSpacing = value;
    }

    public HorizontalAlignmentEnum GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(HorizontalAlignmentEnum value)
    {
        alignment = value;
    }

    public ArrayList GetChildren()
    {
        return children;
    }

    #endregion

    #region 公共方法

    public void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();

        // Children are joined with no separator, so an empty child list yields an empty string.
        foreach (object child in GetChildren())
        {
            result.Append(child.ToString());
        }
        return result.ToString();
    }
    #endregion
}
