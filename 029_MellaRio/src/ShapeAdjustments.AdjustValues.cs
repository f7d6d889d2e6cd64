// Other names under which the shape renderers read a shape's adjust value list (ShapeAdjustments.cs, Values).
using System.Collections;

internal partial class ShapeAdjustments
{
    internal ArrayList AdjustValues => Values;

    internal ArrayList kqt => Values;

    internal ArrayList AdjValList => Values;

    internal ArrayList AdjustList => Values;

    internal ArrayList AdjustValueList => Values;
}
