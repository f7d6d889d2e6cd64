/*
 * Keeps a rectangle's position, size, two boolean flags and an Angle as private fields, and
 * derives location, bounds, centre and transform matrices from them. GetFullTransform joins the
 * plain position matrix from GetTransform with the centre-based matrix from GetRotationTransform.
 * Scale and Translate change the stored fields directly. Clone builds a new instance and fills it
 * through CopyTo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

class Element2
{
    /// <summary>
    /// Each value is a getter and setter overload pair over one private field, with no checks, so
    /// negative or zero sizes are stored as given.
    /// </summary>
    public bool Visible()
    {
        return visible;
    }
    public void Visible(bool A_0)
    {
        visible = A_0;
    }
    public bool Enabled()
    {
        return enabled;
    }
    
    public void Fill(Angle A_0)
    {
        fill = A_0;
    }
    public Angle Fill()
    {
        return fill;
    }
    public void Enabled(bool A_0)
    {
        enabled = A_0;
    }
    public double Width()
    {
        return width;
    }
    public void Width(double A_0)
    {
        width = A_0;
    }
    public double Height()
    {
        return height;
    }
    public void Height(double A_0)
    {
        height = A_0;
    }
    public double X()
    {
        return left;
    }
    public void X(double A_0)
    {
        left = A_0;
    }
    public double Y()
    {
        return top;
    }
    public void Y(double A_0)
    {
        top = A_0;
    }
    
    /// <summary>
    /// Location and Bounds narrow the double fields to float, so any precision beyond float is lost
    /// here.
    /// </summary>
    public PointF Location()
    {
        return new PointF((float)this.X(), (float)this.Y());
    }
    public void Location(PointF A_0)
    {
        this.X((double)A_0.X);
        this.Y((double)A_0.Y);
    }
    public RectangleF Bounds()
    {
        return new RectangleF((float)this.X(), (float)this.Y(), (float)this.Width(), (float)this.Height());
    }
    /// <summary>
    /// Derived shapes may override these virtual members; Center is X plus half of Width, for
    /// example X 10 and Width 4 give 12.
    /// </summary>
    public virtual PointF GetHalfSize()
    {
        return new PointF((float)(this.Width() / 2d), (float)(this.Height() / 2d));
    }
    public virtual PointF Center()
    {
        return new PointF((float)(this.X() + this.Width() / 2d), (float)(this.Y() + this.Height() / 2d));
    }
    public virtual float GetScaleX()
    {
        return 1f;
    }
    public virtual float GetScaleY()
    {
        return 1f;
    }
    public virtual double GetPositionX()
    {
        return this.X();
    }
    public virtual double GetPositionY()
    {
        return this.Y();
    }
    public SizeF GetSize()
    {
        return new SizeF((float)this.Width(), (float)this.Height());
    }
    /// <summary>
    /// The six values put X and Y in the last two slots, with 1 and 0 in the first four.
    /// </summary>
    public virtual TransformMatrix3 GetTransform()
    {
        return new TransformMatrix3(1f, 0f, 0f, 1f, (float)this.X(), (float)this.Y());
    }
    /// <summary>
    /// The centre-based matrix is passed to the position matrix's ᜀ with Append, so it is combined
    /// after the position part.
    /// </summary>
    public virtual TransformMatrix3 GetFullTransform()
    {
        TransformMatrix3 A_ = this.GetTransform();
        TransformMatrix3 A_2 = this.GetRotationTransform();
        A_.ᜀ(A_2, System.Drawing.Drawing2D.MatrixOrder.Append);
        return A_;
    }
    /// <summary>
    /// Four steps are appended in order around Center(): the negated centre, a factor pair, the
    /// value of Fill().ᜂ(), and the centre again. The factors are -1 for X when Visible() is true
    /// and -1 for Y when Enabled() is true, so Visible true and Enabled false gives (-1, 1).
    /// </summary>
    public virtual TransformMatrix3 GetRotationTransform()
    {
        PointF A_104 = this.Center();
        TransformMatrix3 A_105 = new TransformMatrix3();
        A_105.ᜀ(-A_104.X, -A_104.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        float num = 1f;
        float y = 1f;
        if (this.Visible())
        {
            num = -1f;
        }
        if (this.Enabled())
        {
            y = -1f;
        }
        A_105.ᜁ(num, y, System.Drawing.Drawing2D.MatrixOrder.Append);
        A_105.ᜀ((float)this.Fill().ᜂ(), System.Drawing.Drawing2D.MatrixOrder.Append);
        A_105.ᜀ(A_104.X, A_104.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        return A_105;
    }
    /// <summary>
    /// The centre is read before width and height change, because reading it afterwards would give
    /// a different point. The location is mapped through the centre-based matrix, then the size is
    /// multiplied, so width 10 with A_0 = 2 becomes 20.
    /// </summary>
    public virtual void Scale(double A_0, double A_1)
    {
        TransformMatrix3 b = new TransformMatrix3();
        PointF A_114 = this.Center();
        b.ᜀ(-A_114.X, -A_114.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        b.ᜁ((float)A_0, (float)A_1, System.Drawing.Drawing2D.MatrixOrder.Append);
        b.ᜀ(A_114.X, A_114.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        this.Location(b.ᜀ(this.Location()));
        this.width *= A_0;
        this.height *= A_1;
    }
    public virtual void Translate(float A_0, float A_1)
    {
        this.left += A_0;
        this.top += A_1;
    }
    public virtual Element2 Clone()
    {
        Element2 A_183 = new Element2();
        this.CopyTo(A_183);
        return A_183;
    }
    /// <summary>
    /// All seven fields are copied, so a subclass's Clone can call this protected helper after
    /// building its own instance.
    /// </summary>
    protected void CopyTo(Element2 A_0)
    {
        A_0.visible = this.visible;
        A_0.height = this.height;
        A_0.fill = this.fill;
        A_0.enabled = this.enabled;
        A_0.width = this.width;
        A_0.left = this.left;
        A_0.top = this.top;
    }
    private bool visible;
    private double height;
    private Angle fill = new Angle();
    private bool enabled;
    private double width;
    private double left;
    private double top;
}
