/*
 * Groups elements in an ady collection, lets callers walk them through two enumeration interfaces,
 * and derives the group's geometry lazily. Adding an element sets a dirty flag and passes the
 * change notice to the base class. The bounds, location, reference point, measure, font style and
 * area getters each rerun Recalculate while the flag is set. Enumeration through the cursor needs
 * Reset before MoveNext, and __n72e339a6c48df2d7f70e5ceb does that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
internal class sprᤤ : es, IEnumerator, sprᵡ, IEnumerable
{
    private ady elements;
    /// <summary>
    /// Set by every successful add and cleared at the start of Recalculate, so cached values are
    /// rebuilt only on the next read.
    /// </summary>
    private bool isDirty;
    private RectangleF bounds;
    private PointF location;
    private float measure;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
    private PointF referencePoint;
    private float areaMeasure;
    /// <summary>
    /// Null until Reset runs, so MoveNext or Current before Reset throws a NullReferenceException.
    /// </summary>
    private IEnumerator cursor;
    private sprᵡ iterator;
    internal sprᤤ() {
        this.elements = new ady();
    }
    internal sprᤤ(spr᫃ A_0)
        : this() {
        this.ᜀ(A_0);
    }
    internal virtual void ᜀ(sprᤤ A_0) {
        foreach (spr᫃ element in A_0) {
            this.ᜀ(element);
        }
    }
    internal void ᜀ(spr᫃ A_0) {
        // The element is stored only when elements.ᜀ reports false for it.
        if (!this.elements.ᜀ(A_0)) {
            this.elements.ᜄ(A_0);
            this.__n8e460346e8391531988bbcb9();
        }
    }
    internal override void ᜀ(sprṫ A_0) {
    }
    internal override void __n8e460346e8391531988bbcb9() {
        this.isDirty = true;
        base.__n8e460346e8391531988bbcb9();
    }
    public override void Reset() {
        this.cursor = this.elements.GetEnumerator();
    }
    void IEnumerator.Reset() {
        ((es)this).Reset();
    }
    public override bool MoveNext() {
        return this.cursor.MoveNext();
    }
    bool IEnumerator.MoveNext() {
        return ((es)this).MoveNext();
    }
    /// <summary>
    /// Every caller gets this same object back, so any two enumerations in progress share one
    /// cursor.
    /// </summary>
    public override IEnumerator __n72e339a6c48df2d7f70e5ceb() {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }
    void sprᵡ.ᜀ() {
        this.iterator = this.elements.ᜏ();
        this.iterator.ᜀ();
    }
    bool sprᵡ.ᜁ() {
        return this.iterator.ᜁ();
    }
    bool sprᵡ.ᜂ() {
        return this.iterator.ᜂ();
    }
    private void Recalculate() {
        // Clearing the flag first lets the ᜇ() calls below, and any getters that sprᴉ calls,
        // return cached fields instead of re-entering Recalculate.
        this.isDirty = false;
        this.elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        this.bounds = this.ComputeBounds();
        // Reads the bounds through ᜇ(), so it must follow the assignment on the previous line.
        this.areaMeasure = sprᴉ.ᜀ(this, this.ᜇ().Width, this.ᜇ().Height);
        this.measure = sprᴉ.ᜀ(this);
        this.referencePoint = sprᴉ.ᜁ(this);
        this.fontStyle = sprᴉ.ᜂ(this);
        this.location = default(PointF);
        // Each pass overwrites the value, so location ends as the last element's point in sorted
        // order, or (0,0) for an empty group.
        foreach (spr᫃ element in this) {
            this.location = element.ᜇ().ᜂ();
        }
    }
    private RectangleF ComputeBounds() {
        RectangleF result = default(RectangleF);
        foreach (spr᫃ element in this.elements) {
            // An empty rectangle, meaning zero or negative width or height, is replaced rather
            // than unioned. A zero-width first element is therefore dropped when the second one
            // arrives.
            if (!result.IsEmpty) {
                result = RectangleF.Union(result, element.ᜇ().ᜇ());
            } else {
                result = element.ᜇ().ᜇ();
            }
        }
        return result;
    }
    private string BuildText() {
        StringBuilder stringBuilder = new StringBuilder();
        // Sorts with the same arguments as Recalculate, so the text joins elements in that same
        // order.
        this.elements.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        foreach (spr᫃ element in this.elements) {
            stringBuilder.Append(element.ᜇ().ᜌ());
        }
        return stringBuilder.ToString();
    }
    internal override PointF ᜂ() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.location;
    }
    internal override void ᜀ(PointF A_0) {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ᄨ叒奇暈劒搓嘕氶趤", 12));
    }
    internal override RectangleF ᜇ() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.bounds;
    }
    internal override string ᜌ() {
        return this.BuildText();
    }
    internal override RectangleF ᜃ() {
        // Always empty; the integer Rectangle converts implicitly to RectangleF.
        return Rectangle.Empty;
    }
    internal override void ᜀ(RectangleF A_0) {
    }
    internal override PointF __n01485efd6a05ab365aec7ee8() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.referencePoint;
    }
    internal override float ᜎ() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.measure;
    }
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜉ() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.fontStyle;
    }
    internal override float ᜑ() {
        if (this.isDirty) {
            this.Recalculate();
        }
        return this.areaMeasure;
    }
    internal override float ᜊ() {
        // Averages the elements' ᜊ values. For example, 2, 4 and 9 give 15 / 3 = 5, and an empty
        // group returns 0 instead of dividing by zero.
        float num = 0f;
        foreach (spr᫃ element in this) {
            num += element.ᜇ().ᜊ();
        }
        if (this.jsu() == 0) {
            return 0f;
        }
        return num / this.jsu();
    }
    public override object __ndaa8f60f065c43639695d66b() {
        return this.cursor.Current;
    }
    spr᫃ sprᵡ.ᜃ() {
        return this.iterator.ᜃ();
    }
    /// <summary>
    /// The element count from elements.ᜐ(), used by ᜊ as the divisor.
    /// </summary>
    internal int jsu() {
        return this.elements.ᜐ();
    }
    internal override bool ᜏ() {
        return true;
    }
    internal override bool ᜋ() {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("劘営捚ũ笝", 366));
    }
}
