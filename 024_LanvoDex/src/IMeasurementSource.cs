/*
 * Describes a measurable source. It reports emptiness, bounds, transform, flags, size and scale
 * (both settable), ascent, descent, line height and width. It also measures between two Identity
 * values and converts X and Y values to and from device units.
 */
using System;
using System.Runtime.CompilerServices;

internal interface IMeasurementSource
{
    [SpecialName] bool IsEmpty();
    [SpecialName] Rectangle2 Bounds();
    [SpecialName] GlyphTransform Transform();
    [SpecialName] uint Flags();
    [SpecialName] double Size();
    [SpecialName] void SetSize(double value);
    [SpecialName] double Ascent();
    [SpecialName] double Descent();
    [SpecialName] void SetScale(double value);
    [SpecialName] double Scale();
    [SpecialName] double LineHeight();
    [SpecialName] double Width();
    double Measure(Identity first, Identity second);
    double ToDeviceX(double value);
    double ToDeviceY(double value);
    double FromDeviceX(double value);
    double FromDeviceY(double value);
    double ScaleValue(double value);
}
