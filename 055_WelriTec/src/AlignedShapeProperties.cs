/*
 * Holds a shape's horizontal and vertical alignment as plain values behind internal get/set pairs,
 * with no checks and no defaults beyond the enums' zero values, and exposes them through the
 * IShapeProperties contract.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec.Documents;
using WelriTec;

[CLSCompliant(false)]
class AlignedShapeProperties : IShapeProperties
{
    protected ShapeHorizontalAlignment HorizontalAlignment;
    protected ShapeVerticalAlignment VerticalAlignment;

    internal AlignedShapeProperties() { }

    [SpecialName]
    internal ShapeHorizontalAlignment GetHorizontalAlignment() { return HorizontalAlignment; }
    [SpecialName]
    internal void SetHorizontalAlignment(ShapeHorizontalAlignment A_0) { HorizontalAlignment = A_0; }
    [SpecialName]
    internal ShapeVerticalAlignment GetVerticalAlignment() { return VerticalAlignment; }
    [SpecialName]
    internal void SetVerticalAlignment(ShapeVerticalAlignment A_0) { VerticalAlignment = A_0; }
}
