/*
 * A drawing object of shape kind 4 whose six enum-typed properties are integers in the property
 * set returned by Context.aubf(). Kind uses id 464, Anchor 465, Placement 466, Mode 467, Direction
 * 468 and Style 469. Each getter casts the stored int to its enum, and each setter casts back.
 * Nothing checks the range, so any stored integer comes back as that enum value.
 */
using MellaRio.Core;

internal class ChartDataFormat2 : DrawingObject
{
    /// <summary>
    /// The base constructor receives the shape collection twice, along with kind 4.
    /// </summary>
    internal ChartDataFormat2(ShapeCollection shapes)
      : base(shapes, (ShapeKind)4, shapes)
    {
    }

    public Alignment9 GetKind()
    {
        // An id with no stored value yields 0, cast to the enum.
        return (Alignment9)this.Context.aubf().GetInt(464, 0);
    }

    public void SetKind(Alignment9 value)
    {
        this.Context.aubf().Set(464, 0, (int)value);
    }

    public ZoomLevel2 GetPlacement()
    {
        return (ZoomLevel2)this.Context.aubf().GetInt(466, 0);
    }

    public void SetPlacement(ZoomLevel2 value)
    {
        this.Context.aubf().Set(466, 0, (int)value);
    }

    public SummaryType GetMode()
    {
        return (SummaryType)this.Context.aubf().GetInt(467, 0);
    }

    public void SetMode(SummaryType value)
    {
        this.Context.aubf().Set(467, 0, (int)value);
    }

    public Alignment9 GetAnchor()
    {
        return (Alignment9)this.Context.aubf().GetInt(465, 0);
    }

    public void SetAnchor(Alignment9 value)
    {
        this.Context.aubf().Set(465, 0, (int)value);
    }

    public ZoomLevel2 GetDirection()
    {
        return (ZoomLevel2)this.Context.aubf().GetInt(468, 0);
    }

    public void SetDirection(ZoomLevel2 value)
    {
        this.Context.aubf().Set(468, 0, (int)value);
    }

    public SummaryType GetStyle()
    {
        return (SummaryType)this.Context.aubf().GetInt(469, 0);
    }

    public void SetStyle(SummaryType value)
    {
        this.Context.aubf().Set(469, 0, (int)value);
    }

    /// <summary>
    /// Copying is left entirely to the base class, using the supplied property bag.
    /// </summary>
    internal void CopyFormatFrom(ChartDataFormat2 source, PropertyBag properties)
    {
        base.CopyFrom(source, properties);
    }
}
