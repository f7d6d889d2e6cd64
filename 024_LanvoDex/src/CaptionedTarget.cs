/*
 * Holds a caption string and a ShortValue2 target and exposes them as a property node with no
 * children. GetEntries reports the two values as named entries, and the two properties read and
 * write the same fields directly.
 */
using System.Collections;

internal class CaptionedTarget : PropertyBase
{
    #region Fields.Private

    private string caption;
    private ShortValue2 target;

    #endregion

    #region Properties.Public

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public ShortValue2 Target
    {
        get { return target; }
        set { target = value; }
    }

    #endregion

    #region Methods.Public

    public override ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Returns exactly two entries, caption first and target second. Both keys come from the same
    /// PdfNamedAction.b call with the same arguments, and null values are passed through unchanged.
    /// </summary>
    public override NamedActionItem[] GetEntries()
    {
        int __tempValue0 = 5;
        ArrayList list = new ArrayList();
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), this.caption));
        list.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", __tempValue0), (PropertyBase)this.target));
        return (NamedActionItem[])list.ToArray(typeof(NamedActionItem));
    }

    #endregion

    #region Methods.Internal

    internal void Render(ElementContainer2 writer, RenderContext document)
    {
    }

    #endregion
}
