/*
 * Creates its content on first use and, as an ICopyable, returns that content unless it is a
 * ClipShape, in which case it asks the parent from ibs(), climbing ancestors until one answers.
 */
using LanvoDex.General.Paper.Svg.Rendering;

using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
abstract class PaintableElement : ElementBase2, ICopyable
{
    private Content2 content;
    public Content2 GetContent()
    {
        if (content == null)
        {
            content = new ContentImpl();
        }
        return content;
    }
    public void SetContent(Content2 value)
    {
        content = value;
    }
    Content2 ICopyable.__n5feceb66ffc86f38d952786c()
    {
        // The content itself is returned, not a copy; null results when the parent is missing or
        // not ICopyable.
        if (!(GetContent() is ClipShape))
        {
            return GetContent();
        }
        ElementBase2 parent = ibs();
        if (parent == null)
        {
            return null;
        }
        ICopyable copyable = parent as ICopyable;
        if (copyable == null)
        {
            return null;
        }
        return copyable.__n5feceb66ffc86f38d952786c();
    }
}
