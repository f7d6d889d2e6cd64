/*
 * Value layout pairing a GeometryConverter with a point count and NativePoint array.
 */
using System;

internal struct BezierData {
    public GeometryConverter Converter;

    public uint Count;

    public NativePoint[] Points;
}
