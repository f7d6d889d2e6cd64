/*
 * Abstract base for positioned page elements, each acting as both its own IEnumerable and
 * IEnumerator. Subclasses supply geometry, caption, font, visibility and enumeration. The base
 * keeps only the parent link and derives the centre and top-left offsets from Bounds, so overrides
 * of Bounds must return the same rectangle across repeated calls within one computation.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using System.Drawing;

internal abstract class LayoutElement : IEnumerable, IEnumerator {    
    private LayoutElement parent; 

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract PointF Location();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract void SetLocation(PointF location);

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract RectangleF Bounds();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract string Caption();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract void SetBounds(RectangleF bounds);

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract RectangleF Frame();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract float Spacing();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract PointF Origin();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract float LineHeight();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract string FontName();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract float FontSize();

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract bool IsVisible();

    public abstract IEnumerator GetEnumerator();

    public abstract bool MoveNext();

    public abstract void Reset();

    internal abstract void SetContainer(IContainer container);

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract bool IsHidden();

    public abstract object Current { get; }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal abstract float Rotation();

    /// <summary>
    /// Does nothing itself but calls the parent's Detach, so the call climbs the parent chain to
    /// the root and runs any override met on the way.
    /// </summary>
    internal virtual void Detach() {
      if (this.parent != null)
        this.parent.Detach();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal PointF Center() {
      // The centre is the bounds' origin plus half their size; bounds at (10, 20) sized 100 by 40
      // give (60, 40).
      RectangleF rectangleF = this.Bounds();
      return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal LayoutElement Parent() {
      return this.parent;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetParent(LayoutElement value) {this.parent = value;}

    /// <summary>
    /// Translates a point into coordinates relative to the bounds' top-left corner; with bounds at
    /// (10, 20), the point (15, 25) becomes (5, 5).
    /// </summary>
    internal PointF GetTopLeftOffset(PointF point) {
      return new PointF(point.X - this.TopLeft().Width, point.Y - this.TopLeft().Height);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    private SizeF TopLeft() {
      RectangleF rectangleF = this.Bounds();
      return new SizeF(rectangleF.X, this.Bounds().Y);
    }
  }
