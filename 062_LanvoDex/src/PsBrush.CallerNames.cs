// The 015 member name (015 PsBrush.cs, the same brush base, is not built) that compiled callers use on the brush base 062 PsBrush.
internal abstract partial class PsBrush
{
    // 015 PageScaler/ScopedNodeRewriter/ShapeRegion/TextLayoutHelper/XpsBoundsVisitor: the brush kind.
    public LanvoDex.General.Paper.Drawing.PsBrushType BrushType()
    {
        return GetBrushType();
    }

    // 024 ReferenceRewriter (brush.rvy() == BrushType.Solid): the brush kind under the 024 rendering's name (BrushElement = PsBrush).
    public LanvoDex.General.Paper.Drawing.PsBrushType rvy()
    {
        return GetBrushType();
    }

    // 024 AxisDefinition (BrushElement.rvz(): "default brush"): the default brush CreateDefault under the 024 rendering's name.
    public static PsBrush rvz()
    {
        return CreateDefault();
    }
}
