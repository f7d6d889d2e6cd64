/// <summary>
/// Style0 is 0, so default(ArrowStyle) and uninitialized fields give Style0. The callers' names after
/// Style0 to Style3 alias them or take the values written out.
/// </summary>
internal enum ArrowStyle
{
	Style0=0x0,
	Style1 = 0x1,
	Style2 =0x2,
	Style3 =0x3,
	// the callers' numbered names: ValueN = StyleN (Formatter.ToRenderKind)
	Value1 = Style1,
	Value2 = Style2,
	Value3 = Style3,
	// line-end arrowheads (ChartPainter3, BorderShape, ShapeRenderer4.2): MS-ODRAW MSOLINEEND / ECMA-376 ST_LineEndType order
	None = Style0,
	Triangle = Style1,
	Stealth = Style2,
	Diamond = Style3,
	Oval = 4,
	Open = 5,
	// flips (ImageRecordFactory Map, ShapeConverter Map): no number of theirs reaches a file; fresh values
	Horizontal = 6,
	Vertical = 7,
	Both = 8,
	FlipX = 9,
	FlipY = 10,
	FlipBoth = 11
}
