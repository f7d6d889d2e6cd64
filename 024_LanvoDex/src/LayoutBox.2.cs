/*
 * Holds a rectangle for position and bounds, a style element and a hashtable of AxisShapeGroup
 * keys with int values, filled through AddEntry. Most layout overrides return fixed values (empty
 * text and caption, zero spacing, margin and offset, scale 1, neither hidden nor locked), so only
 * Location, Bounds and Center depend on stored state. Enumeration is meant to go through
 * GetEnumerator2 over the hashtable, because Reset and the two other enumerator overrides shown
 * here throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;


internal partial class LayoutBox : Block, IEnumerable, IEnumerator
{
    /// <summary>
    /// The rectangle starts empty, so Location, Bounds and Center read as zero until the location
    /// setter runs.
    /// </summary>
    internal LayoutBox()
    {
        this.kqn = new Hashtable();
        this.kqm = new VisualElement();
        this.kql = RectangleF.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location()
    {
        return this.kql.Location;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {

        // RectangleF is a struct, so assigning Location on the field itself updates the stored
        // bounds while keeping width and height.
        this.kql.Location = location;
        return;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {

        return this.kql;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {

        return "";
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF __n4e07408562bedb8b60ce05c1()
    {

        // Rectangle.Empty converts implicitly to an empty RectangleF.
        return Rectangle.Empty;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {

        return;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override float Spacing()
    {

        return 0f;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Center()
    {

        // Bounds (10, 20, 100, 40) gives (100 / 2 + 10, 40 / 2 + 20) = (60, 40).
        RectangleF rectangleF = Bounds();
        return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override float Margin()
    {

        return 0f;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {

        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override string Caption()
    {

        return "";
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override float Scale()
    {

        return 1f;
    }


    public override IEnumerator GetEnumerator2()
    {

        // Enumerating a Hashtable yields DictionaryEntry items, with the AxisShapeGroup as key and
        // the boxed int as value, in no guaranteed order.
        return this.Entries().GetEnumerator();
    }


    public override bool __n5feceb66ffc86f38d952786c()
    {

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("谫积ᙲ啴父Ḹᱺݼ呾嵠ᝂ敄⭆ⵈ⁊㝌㍎", 7));
    }


    public override void Reset()
    {

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("艫也᥮噰灲ᱴڶ哸梺᩼摾╀", 3));
    }


    internal override void __n5feceb66ffc86f38d952786c(ClipRegion2 region)
    {

        return;
    }


    internal void AddEntry(AxisShapeGroup key, int value)
    {

        // Hashtable.Add throws ArgumentException for a key already present and
        // ArgumentNullException for a null key, so each AxisShapeGroup can be added only once.
        this.Entries().Add(key, value);

    }


    [System.Runtime.CompilerServices.SpecialName]
    internal VisualElement Styles()
    {

        return this.kqm;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyles(VisualElement styles)
    {

        // Stores the reference as given; a null is accepted and later returned by Styles.
        this.kqm = styles;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {

        return false;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public override object __nef2d127de37b942baad06145()
    {

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("䨀₂륄骆⽈㭊醌ᕎ㑐Ꙓ䕔⭖க䵘⍚㡜葞", 16));
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override float Offset()
    {

        return 0f;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsLocked()
    {

        return false;
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal Hashtable Entries()
    {

        return this.kqn;
    }
}
