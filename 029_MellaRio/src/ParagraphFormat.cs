/// <summary>
/// Exposes six paragraph settings as typed enum properties over a numbered property store reached
/// through Context.aubf(). Each property reads with axqh and writes with axqi under its own id from
/// 464 to 469. Both constructors pass shape kind 30 to the base, and the one-argument form supplies
/// options 4095.
/// </summary>
internal class ParagraphFormat : DrawingObject
{
    internal ParagraphFormat(ShapeCollection collection) : base(collection, (ShapeKind)30, (CellErrorValue)4095, collection)
    {
    }

    internal ParagraphFormat(ShapeCollection collection, CellErrorValue options) : base(collection, (ShapeKind)30, options, collection)
    {
    }

    internal Alignment9 Justification
    {
        // The stored int is cast back to the enum; the second argument to axqh is 0 here and for
        // Indent, and 1 for the other four properties.
        get { return (Alignment9)Context.aubf().axqh(464, 0); }
        set { Context.aubf().axqi(464, 0, (int)value); }
    }

    internal ZoomLevel2 Direction
    {
        get { return (ZoomLevel2)Context.aubf().axqh(466, 1); }
        set { Context.aubf().axqi(466, 0, (int)value); }
    }

    internal SummaryType Emphasis
    {
        get { return (SummaryType)Context.aubf().axqh(467, 1); }
        set { Context.aubf().axqi(467, 0, (int)value); }
    }

    internal Alignment9 Indent
    {
        get { return (Alignment9)Context.aubf().axqh(465, 0); }
        set { Context.aubf().axqi(465, 0, (int)value); }
    }

    internal ZoomLevel2 Spacing
    {
        get { return (ZoomLevel2)Context.aubf().axqh(468, 1); }
        set { Context.aubf().axqi(468, 0, (int)value); }
    }

    internal SummaryType Shading
    {
        get { return (SummaryType)Context.aubf().axqh(469, 1); }
        set { Context.aubf().axqi(469, 0, (int)value); }
    }

    /// <summary>
    /// Copying is delegated entirely to the base CopyFrom.
    /// </summary>
    internal void Dispatch(ParagraphFormat source, PropertyBag properties)
    {
        this.CopyFrom(source, properties);
    }
}
