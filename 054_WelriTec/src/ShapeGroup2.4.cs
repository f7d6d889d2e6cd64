/*
 * Holds the layout state of a grouped shape inside a paragraph: wrap distances, location, extent,
 * offsets, origins, alignment, wrapping, z-order and hidden and locked flags. Each setting is a
 * plain field behind get/set methods with no validation or side effects. Child objects live in one
 * ParagraphItemCollection bound to this group as owner. ParagraphItems rebuilds that collection if
 * the field is null, while ChildObjects and ChildrenIfAny read the field directly.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;

internal partial class ShapeGroup2 : ParagraphBase, IDocumentObject
{
    /// <summary>
    /// The base constructor gets a hard cast of the document, so a non-Document argument throws
    /// there before the 'as' assignment to the field is reached.
    /// </summary>
    internal ShapeGroup2(IDocument doc) : base((Document) doc)
    {
        // Top and bottom wrap distances start at 9.5, and location and extent start empty.
        this.fma = 9.5f;
        this.fmb = 9.5f;
        this.fml = System.Drawing.Point.Empty;
        this.fmm = System.Drawing.Size.Empty;
        this.fll = doc as Document;
        this.flk = new ParagraphItemCollection(this.fll);
        ((OwnerHolder) this.flk).ᜀ(this);
    }

    internal float WrapLeft()
    {
        return this.fly;
    }

    internal void WrapLeft(float value)
    {
        this.fly = value;
    }

    internal float WrapRight()
    {
        return this.flz;
    }

    internal void WrapRight(float value)
    {
        this.flz = value;
    }

    /// <summary>
    /// WrapTop and WrapBottom start at 9.5 from the constructor.
    /// </summary>
    internal float WrapTop()
    {
        return this.fma;
    }

    internal void WrapTop(float value)
    {
        this.fma = value;
    }

    internal float WrapBottom()
    {
        return this.fmb;
    }

    internal void WrapBottom(float value)
    {
        this.fmb = value;
    }

    internal System.Drawing.Point Location()
    {
        return this.fml;
    }

    internal void Location(System.Drawing.Point value)
    {
        this.fml = value;
    }

    internal System.Drawing.Size Extent()
    {
        return this.fmm;
    }

    internal void Extent(System.Drawing.Size value)
    {
        this.fmm = value;
    }

    internal bool IsHidden()
    {
        return this.fmk;
    }

    internal void IsHidden(bool value)
    {
        this.fmk = value;
    }

    /// <summary>
    /// IsHidden and IsLocked only store flags; nothing in this class acts on them.
    /// </summary>
    public bool IsLocked()
    {
        return this.fmj;
    }

    public void IsLocked(bool value)
    {
        this.fmj = value;
    }

    public ParagraphItemCollection ParagraphItems()
    {
        // Recreates a null collection with the same document and owner binding, so callers of this
        // method never get null.
        if (this.flk == null)
        {
            this.flk = new ParagraphItemCollection(this.fll);
            ((OwnerHolder) this.flk).ᜀ(this);
        }
        return this.flk;
    }

    public DocumentObjectCollection ChildObjects()
    {
        // Returns the field without the null check that ParagraphItems performs.
        return this.flk;
    }

    internal IDocumentObjectCollection ChildrenIfAny()
    {
        // Gives null for an empty collection, so callers can treat a group with no children like
        // one without a collection; a null field is not rebuilt here.
        if (this.flk.Count == 0)
        {
            return null;
        }
        return this.flk;
    }

    public int ZOrder()
    {
        return this.flx;
    }

    public void ZOrder(int value)
    {
        this.flx = value;
    }

    public override DocumentObjectType ObjectType()
    {
        return DocumentObjectType.ShapeGroup;
    }

    public float HorizontalOffset()
    {
        return this.flm;
    }

    public void HorizontalOffset(float value)
    {
        this.flm = value;
    }

    public float VerticalOffset()
    {
        return this.fln;
    }

    public void VerticalOffset(float value)
    {
        this.fln = value;
    }

    public HorizontalOrigin HorizontalRelativeTo()
    {
        return this.flo;
    }

    public void HorizontalRelativeTo(HorizontalOrigin value)
    {
        this.flo = value;
    }

    public VerticalOrigin VerticalRelativeTo()
    {
        return this.flp;
    }

    public void VerticalRelativeTo(VerticalOrigin value)
    {
        this.flp = value;
    }

    public float TopOffset()
    {
        return this.flq;
    }

    public void TopOffset(float value)
    {
        this.flq = value;
    }

    public float RightOffset()
    {
        return this.flr;
    }

    public void RightOffset(float value)
    {
        this.flr = value;
    }

    public TextWrappingStyle WrappingStyle()
    {
        return this.fls;
    }

    public void WrappingStyle(TextWrappingStyle value)
    {
        this.fls = value;
    }

    public TextWrappingType WrappingType()
    {
        return this.flt;
    }

    public void WrappingType(TextWrappingType value)
    {
        this.flt = value;
    }

    public ShapeHorizontalAlignment HorizontalAlignment()
    {
        return this.flu;
    }

    public void HorizontalAlignment(ShapeHorizontalAlignment value)
    {
        this.flu = value;
    }

    public ShapeVerticalAlignment VerticalAlignment()
    {
        return this.flv;
    }

    public void VerticalAlignment(ShapeVerticalAlignment value)
    {
        this.flv = value;
    }

    /// <summary>
    /// The outline borders can only be set through this method.
    /// </summary>
    internal void Outline(Borders value)
    {
        this.flw = value;
    }
}
