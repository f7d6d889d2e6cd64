// Other names under which the callers reach a border edge's colour and copy (CellFormat2.2.cs, ShapeBorderEdge).
internal partial class ShapeBorderEdge
{
	internal ColorValue2 aybo
	{
		get
		{
			return ColorValue;
		}
		set
		{
			ColorValue = value;
		}
	}

	internal ColorValue2 lineColor => ColorValue;

	internal ColorValue2 FillColor => ColorValue;

#if MELLARIO_SHEETSHAPE_UNUSED // CopyFrom is under #if with SheetShape (out, reached by nothing built)
	internal void aybs(ShapeBorderEdge other) => CopyFrom(other);
#endif

	internal ImageLayer GetLineStyle() => Pattern();

#if MELLARIO_SHEETSHAPE_UNUSED // Pattern(ImageLayer) is under #if with SheetShape (out, reached by nothing built)
	internal void SetLineStyle(ImageLayer value) => Pattern(value);
#endif
}
