/*
 * Wraps a layout element, exposing its owner as a LayoutElement and holding a caller-assigned
 * column balancer; each instance builds one regular expression when constructed.
 */
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;

internal class PictureLayouter : LayoutBase
{
	public PictureLayouter(LayoutElement element, ILayoutListener2 listener) : base(element, listener)
	{
        splitPattern = new Regex(ClipboardData.b("", 15));
    }

    private Regex splitPattern;

    private ColumnBalancer columnBalancer;

    /// <summary>
    /// Gets the layout element that hosts the picture.
    /// </summary>
    public LayoutElement Host
    {
        get
        {
            // Returns null rather than throwing when Owner is not a LayoutElement.
            return Owner as LayoutElement;
        }
    }

    internal ColumnBalancer Target {
        get {
            return columnBalancer;
        }
        set {
            columnBalancer = value;
        }
    }
}
