/// <summary>
/// Single-field value type wrapping a GeometryConverter as the ellipse bounds.
/// </summary>
internal struct EllipseRecord {
    public GeometryConverter Bounds;
}
