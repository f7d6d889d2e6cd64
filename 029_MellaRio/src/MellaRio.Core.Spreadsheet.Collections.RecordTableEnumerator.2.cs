/// <summary>
/// Draws one preset shape on a canvas, optionally mirrored. The constructor reads Shape.aora and,
/// for values 2, 3 and 4, multiplies a mirror matrix sized from Shape.aotf() into the canvas
/// transform, so the flip is set before any drawing. DrawShape gathers five adjust values from
/// Shape.aorn.ktl or built-in defaults. It packs them with fixed tables of formula tokens,
/// connection entries, metric entries and one path description into a PresetGeometry, then asks
/// that geometry for GraphicsPath objects laid out in a box sized by Shape.aosi(). Each path is
/// filled and stroked according to the shape's styles with anti-aliasing on, and the label is drawn
/// last.
/// </summary>
internal class FlippedShapeRenderer3 : ShapeRenderer7
{
	/// <summary>
	/// The base constructor runs before this body, so the flip below is combined with whatever
	/// transform Canvas holds at that point. Any aora value other than 2, 3 or 4 leaves the canvas
	/// transform untouched.
	/// </summary>
	internal FlippedShapeRenderer3(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
		// Each case builds an affine matrix in the order (m11, m12, m21, m22, dx, dy) that mirrors
		// coordinates inside a box of the Shape.aotf() width W and height H. The translation part
		// moves the mirrored box back over the same area instead of leaving it at negative
		// coordinates.
		switch (Shape.aora)
		{
		case 3:
		{
			// Mirrors both axes, so (x, y) becomes (W - x, H - y). With a 100 by 40 size, the
			// point (10, 5) lands at (90, 35).
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.aotf().Width, Shape.aotf().Height);
			// Multiplying rather than replacing keeps any translation or scaling Canvas already
			// had. The matrix is not kept by this class and is disposed right after the call.
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 2:
		{
			// Mirrors only the vertical axis, so (x, y) becomes (x, H - y). With height 40, the
			// point (10, 5) moves to (10, 35) and x stays put.
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, Shape.aotf().Height);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 4:
		{
			// Mirrors only the horizontal axis, so (x, y) becomes (W - x, y). With width 100, the
			// point (10, 5) moves to (90, 5).
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.aotf().Width, 0f);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		}
	}

	/// <summary>
	/// Builds the geometry from scratch on every call. Nothing computed here is stored in fields,
	/// so each call allocates the full token table and a fresh PresetGeometry before anything is
	/// drawn.
	/// </summary>
	internal override void DrawShape()
	{
		// The five adjust values reach the geometry through adjustValues. Each one either comes
		// from the shape or falls back to a fixed default.
		long adjust1;
		long adjust2;
		long adjust3;
		long adjust4;
		long adjust5;
		// The shape's list is used only when aorn exists and ktl has at least one entry. A null
		// aorn or an empty list goes to the all-defaults branch. Because aorn is tested first, ktl
		// is never read through a null aorn.
		if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
		{
			// When the list is used, the first value always comes from it, and only positions past
			// the list's end get defaults. For a two-entry list holding 5000 and 2000000, adjust1
			// is 5000, adjust2 is 2000000, and adjust3 to adjust5 are 20457681, 10800000 and
			// 12500. Convert.ToInt64 throws if an entry cannot be converted or does not fit in a
			// long.
			adjust1 = System.Convert.ToInt64(Shape.aorn.ktl[0]);
			// Each later position checks the count on its own, and its fallback equals the default
			// used for the same position in the else branch.
			adjust2 = Shape.aorn.ktl.Count > 1 ? System.Convert.ToInt64(Shape.aorn.ktl[1]) : 1142319L;
			adjust3 = Shape.aorn.ktl.Count > 2 ? System.Convert.ToInt64(Shape.aorn.ktl[2]) : 20457681L;
			adjust4 = Shape.aorn.ktl.Count > 3 ? System.Convert.ToInt64(Shape.aorn.ktl[3]) : 10800000L;
			adjust5 = Shape.aorn.ktl.Count > 4 ? System.Convert.ToInt64(Shape.aorn.ktl[4]) : 12500L;
		}
		else
		{
			// These are the same numbers used as per-position fallbacks above. A missing list
			// therefore gives the same geometry as a five-entry list holding exactly these values.
			adjust1 = 12500L;
			adjust2 = 1142319L;
			adjust3 = 20457681L;
			adjust4 = 10800000L;
			adjust5 = 12500L;
		}
		// The geometry receives the values as a positional array. Every entry has an empty name,
		// so only its position tells one entry from another.
		NamedValue[] adjustValues = new NamedValue[5]
		{
			new NamedValue("", adjust1),
			new NamedValue("", adjust2),
			new NamedValue("", adjust3),
			new NamedValue("", adjust4),
			new NamedValue("", adjust5)
		};
		// Fixed data with exactly 196 slots. Each index from 0 through 195 is assigned exactly
		// once, so the array has no unset slots. Each token carries a SegmentKind, three long
		// operands and a final flag. The operands mix small constants such as 0, 1, 2 and 21600000
		// with large negative values shared across the tables below.
		FormulaToken5[] tokens = new FormulaToken5[196];
		// Most tokens cast a plain integer to SegmentKind. Where the second argument is written as
		// a bare 0, C# converts that literal to the enum's zero value.
		tokens[0] = new FormulaToken5("", (SegmentKind)11, 0L, 27273042316905L, 25000L, false);
		tokens[1] = new FormulaToken5("", 0, -27273042329612L, 2L, 1L, false);
		tokens[2] = new FormulaToken5("", (SegmentKind)11, 0L, 27273042316901L, -27273042329613L, false);
		tokens[3] = new FormulaToken5("", (SegmentKind)11, 1L, 27273042316903L, 21599999L, false);
		tokens[4] = new FormulaToken5("", (SegmentKind)11, 0L, 27273042316904L, 21599999L, false);
		tokens[5] = new FormulaToken5("", 0, -27273042329604L, -27273042329614L, 100000L, false);
		tokens[6] = new FormulaToken5("", 0, -27273042329604L, -27273042329612L, 100000L, false);
		tokens[7] = new FormulaToken5("", 0, -27273042329617L, 1L, 2L, false);
		tokens[8] = new FormulaToken5("", (SegmentKind)1, -27273042329804L, -27273042329619L, -27273042329618L, false);
		tokens[9] = new FormulaToken5("", (SegmentKind)1, -27273042329805L, -27273042329619L, -27273042329618L, false);
		tokens[10] = new FormulaToken5("", (SegmentKind)1, -27273042329620L, 0L, -27273042329617L, false);
		tokens[11] = new FormulaToken5("", (SegmentKind)1, -27273042329621L, 0L, -27273042329617L, false);
		tokens[12] = new FormulaToken5("", (SegmentKind)1, -27273042329622L, -27273042329619L, 0L, false);
		tokens[13] = new FormulaToken5("", (SegmentKind)1, -27273042329623L, -27273042329619L, 0L, false);
		tokens[14] = new FormulaToken5("", (SegmentKind)13, -27273042329624L, -27273042329615L, 0L, false);
		tokens[15] = new FormulaToken5("", (SegmentKind)7, -27273042329625L, -27273042329615L, 0L, false);
		tokens[16] = new FormulaToken5("", (SegmentKind)6, -27273042329624L, -27273042329627L, -27273042329626L, false);
		tokens[17] = new FormulaToken5("", (SegmentKind)12, -27273042329625L, -27273042329627L, -27273042329626L, false);
		tokens[18] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329628L, 0L, false);
		tokens[19] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329629L, 0L, false);
		tokens[20] = new FormulaToken5("", (SegmentKind)9, -27273042329622L, -27273042329623L, 0L, false);
		tokens[21] = new FormulaToken5("", 0, -27273042329628L, -27273042329628L, 1L, false);
		tokens[22] = new FormulaToken5("", 0, -27273042329629L, -27273042329629L, 1L, false);
		tokens[23] = new FormulaToken5("", 0, -27273042329632L, -27273042329632L, 1L, false);
		tokens[24] = new FormulaToken5("", (SegmentKind)1, -27273042329633L, 0L, -27273042329635L, false);
		tokens[25] = new FormulaToken5("", (SegmentKind)1, -27273042329634L, 0L, -27273042329635L, false);
		tokens[26] = new FormulaToken5("", 0, -27273042329636L, -27273042329637L, -27273042329633L, false);
		tokens[27] = new FormulaToken5("", 0, -27273042329638L, 1L, -27273042329634L, false);
		tokens[28] = new FormulaToken5("", (SegmentKind)1, 1L, 0L, -27273042329639L, false);
		tokens[29] = new FormulaToken5("", (SegmentKind)14, -27273042329640L, 0L, 0L, false);
		tokens[30] = new FormulaToken5("", 0, -27273042329636L, 1L, -27273042329628L, false);
		tokens[31] = new FormulaToken5("", 0, -27273042329642L, 1L, -27273042329629L, false);
		tokens[32] = new FormulaToken5("", (SegmentKind)2, 1L, -27273042329641L, -27273042329643L, false);
		tokens[33] = new FormulaToken5("", (SegmentKind)5, 1L, -27273042329644L, 0L, false);
		tokens[34] = new FormulaToken5("", (SegmentKind)1, -27273042329645L, 21600000L, 0L, false);
		tokens[35] = new FormulaToken5("", (SegmentKind)3, -27273042329645L, -27273042329645L, -27273042329646L, false);
		tokens[36] = new FormulaToken5("", (SegmentKind)1, -27273042329647L, 0L, -27273042329615L, false);
		tokens[37] = new FormulaToken5("", (SegmentKind)1, -27273042329648L, 21600000L, 0L, false);
		tokens[38] = new FormulaToken5("", (SegmentKind)3, -27273042329648L, -27273042329648L, -27273042329649L, false);
		tokens[39] = new FormulaToken5("", (SegmentKind)1, -27273042329650L, 0L, -27273042329806L, false);
		tokens[40] = new FormulaToken5("", (SegmentKind)1, -27273042329650L, 0L, 21600000L, false);
		tokens[41] = new FormulaToken5("", (SegmentKind)3, -27273042329651L, -27273042329652L, -27273042329650L, false);
		tokens[42] = new FormulaToken5("", (SegmentKind)4, -27273042329653L, 0L, 0L, false);
		tokens[43] = new FormulaToken5("", (SegmentKind)11, 0L, 27273042316902L, -27273042329654L, false);
		tokens[44] = new FormulaToken5("", (SegmentKind)1, -27273042329615L, -27273042329655L, 0L, false);
		tokens[45] = new FormulaToken5("", (SegmentKind)13, -27273042329624L, -27273042329656L, 0L, false);
		tokens[46] = new FormulaToken5("", (SegmentKind)7, -27273042329625L, -27273042329656L, 0L, false);
		tokens[47] = new FormulaToken5("", (SegmentKind)6, -27273042329624L, -27273042329658L, -27273042329657L, false);
		tokens[48] = new FormulaToken5("", (SegmentKind)12, -27273042329625L, -27273042329658L, -27273042329657L, false);
		tokens[49] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329659L, 0L, false);
		tokens[50] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329660L, 0L, false);
		tokens[51] = new FormulaToken5("", (SegmentKind)13, -27273042329620L, -27273042329616L, 0L, false);
		tokens[52] = new FormulaToken5("", (SegmentKind)7, -27273042329621L, -27273042329616L, 0L, false);
		tokens[53] = new FormulaToken5("", (SegmentKind)6, -27273042329620L, -27273042329664L, -27273042329663L, false);
		tokens[54] = new FormulaToken5("", (SegmentKind)12, -27273042329621L, -27273042329664L, -27273042329663L, false);
		tokens[55] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329665L, 0L, false);
		tokens[56] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329666L, 0L, false);
		tokens[57] = new FormulaToken5("", (SegmentKind)7, -27273042329618L, -27273042329656L, 0L, false);
		tokens[58] = new FormulaToken5("", (SegmentKind)13, -27273042329618L, -27273042329656L, 0L, false);
		tokens[59] = new FormulaToken5("", (SegmentKind)1, -27273042329630L, -27273042329669L, 0L, false);
		tokens[60] = new FormulaToken5("", (SegmentKind)1, -27273042329631L, -27273042329670L, 0L, false);
		tokens[61] = new FormulaToken5("", (SegmentKind)7, -27273042329618L, -27273042329656L, 0L, false);
		tokens[62] = new FormulaToken5("", (SegmentKind)13, -27273042329618L, -27273042329656L, 0L, false);
		tokens[63] = new FormulaToken5("", (SegmentKind)1, -27273042329630L, 0L, -27273042329673L, false);
		tokens[64] = new FormulaToken5("", (SegmentKind)1, -27273042329631L, 0L, -27273042329674L, false);
		tokens[65] = new FormulaToken5("", (SegmentKind)1, -27273042329675L, 0L, -27273042329606L, false);
		tokens[66] = new FormulaToken5("", (SegmentKind)1, -27273042329676L, 0L, -27273042329607L, false);
		tokens[67] = new FormulaToken5("", (SegmentKind)1, -27273042329671L, 0L, -27273042329606L, false);
		tokens[68] = new FormulaToken5("", (SegmentKind)1, -27273042329672L, 0L, -27273042329607L, false);
		tokens[69] = new FormulaToken5("", (SegmentKind)9, -27273042329620L, -27273042329621L, 0L, false);
		tokens[70] = new FormulaToken5("", 0, -27273042329677L, -27273042329681L, -27273042329620L, false);
		tokens[71] = new FormulaToken5("", 0, -27273042329678L, -27273042329681L, -27273042329621L, false);
		tokens[72] = new FormulaToken5("", 0, -27273042329679L, -27273042329681L, -27273042329620L, false);
		tokens[73] = new FormulaToken5("", 0, -27273042329680L, -27273042329681L, -27273042329621L, false);
		tokens[74] = new FormulaToken5("", (SegmentKind)1, -27273042329684L, 0L, -27273042329682L, false);
		tokens[75] = new FormulaToken5("", (SegmentKind)1, -27273042329685L, 0L, -27273042329683L, false);
		tokens[76] = new FormulaToken5("", (SegmentKind)10, -27273042329686L, -27273042329687L, 0L, false);
		tokens[77] = new FormulaToken5("", 0, -27273042329682L, -27273042329685L, 1L, false);
		tokens[78] = new FormulaToken5("", 0, -27273042329684L, -27273042329683L, 1L, false);
		tokens[79] = new FormulaToken5("", (SegmentKind)1, -27273042329689L, 0L, -27273042329690L, false);
		tokens[80] = new FormulaToken5("", 0, -27273042329681L, -27273042329681L, 1L, false);
		tokens[81] = new FormulaToken5("", 0, -27273042329688L, -27273042329688L, 1L, false);
		tokens[82] = new FormulaToken5("", 0, -27273042329692L, -27273042329693L, 1L, false);
		tokens[83] = new FormulaToken5("", 0, -27273042329691L, -27273042329691L, 1L, false);
		tokens[84] = new FormulaToken5("", (SegmentKind)1, -27273042329694L, 0L, -27273042329695L, false);
		tokens[85] = new FormulaToken5("", (SegmentKind)8, -27273042329696L, 0L, 0L, false);
		tokens[86] = new FormulaToken5("", (SegmentKind)14, -27273042329697L, 0L, 0L, false);
		tokens[87] = new FormulaToken5("", 0, -27273042329687L, -1L, 1L, false);
		tokens[88] = new FormulaToken5("", (SegmentKind)3, -27273042329699L, -1L, 1L, false);
		tokens[89] = new FormulaToken5("", 0, -27273042329700L, -27273042329686L, 1L, false);
		tokens[90] = new FormulaToken5("", 0, -27273042329701L, -27273042329698L, 1L, false);
		tokens[91] = new FormulaToken5("", 0, -27273042329691L, -27273042329687L, 1L, false);
		tokens[92] = new FormulaToken5("", (SegmentKind)2, -27273042329703L, -27273042329702L, -27273042329693L, false);
		tokens[93] = new FormulaToken5("", (SegmentKind)1, -27273042329703L, 0L, -27273042329702L, false);
		tokens[94] = new FormulaToken5("", 0, -27273042329705L, 1L, -27273042329693L, false);
		tokens[95] = new FormulaToken5("", (SegmentKind)4, -27273042329687L, 0L, 0L, false);
		tokens[96] = new FormulaToken5("", 0, -27273042329707L, -27273042329698L, 1L, false);
		tokens[97] = new FormulaToken5("", 0, -27273042329691L, -27273042329686L, -1L, false);
		tokens[98] = new FormulaToken5("", (SegmentKind)2, -27273042329709L, -27273042329708L, -27273042329693L, false);
		tokens[99] = new FormulaToken5("", (SegmentKind)1, -27273042329709L, 0L, -27273042329708L, false);
		tokens[100] = new FormulaToken5("", 0, -27273042329711L, 1L, -27273042329693L, false);
		tokens[101] = new FormulaToken5("", (SegmentKind)1, -27273042329684L, 0L, -27273042329704L, false);
		tokens[102] = new FormulaToken5("", (SegmentKind)1, -27273042329684L, 0L, -27273042329706L, false);
		tokens[103] = new FormulaToken5("", (SegmentKind)1, -27273042329685L, 0L, -27273042329710L, false);
		tokens[104] = new FormulaToken5("", (SegmentKind)1, -27273042329685L, 0L, -27273042329712L, false);
		tokens[105] = new FormulaToken5("", (SegmentKind)10, -27273042329713L, -27273042329715L, 0L, false);
		tokens[106] = new FormulaToken5("", (SegmentKind)10, -27273042329714L, -27273042329716L, 0L, false);
		tokens[107] = new FormulaToken5("", (SegmentKind)1, -27273042329718L, 0L, -27273042329717L, false);
		tokens[108] = new FormulaToken5("", (SegmentKind)3, -27273042329719L, -27273042329704L, -27273042329706L, false);
		tokens[109] = new FormulaToken5("", (SegmentKind)3, -27273042329719L, -27273042329710L, -27273042329712L, false);
		tokens[110] = new FormulaToken5("", 0, -27273042329720L, -27273042329620L, -27273042329681L, false);
		tokens[111] = new FormulaToken5("", 0, -27273042329721L, -27273042329621L, -27273042329681L, false);
		tokens[112] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329722L, 0L, false);
		tokens[113] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329723L, 0L, false);
		tokens[114] = new FormulaToken5("", 0, -27273042329677L, -27273042329632L, -27273042329622L, false);
		tokens[115] = new FormulaToken5("", 0, -27273042329678L, -27273042329632L, -27273042329623L, false);
		tokens[116] = new FormulaToken5("", 0, -27273042329679L, -27273042329632L, -27273042329622L, false);
		tokens[117] = new FormulaToken5("", 0, -27273042329680L, -27273042329632L, -27273042329623L, false);
		tokens[118] = new FormulaToken5("", (SegmentKind)1, -27273042329728L, 0L, -27273042329726L, false);
		tokens[119] = new FormulaToken5("", (SegmentKind)1, -27273042329729L, 0L, -27273042329727L, false);
		tokens[120] = new FormulaToken5("", (SegmentKind)10, -27273042329730L, -27273042329731L, 0L, false);
		tokens[121] = new FormulaToken5("", 0, -27273042329726L, -27273042329729L, 1L, false);
		tokens[122] = new FormulaToken5("", 0, -27273042329728L, -27273042329727L, 1L, false);
		tokens[123] = new FormulaToken5("", (SegmentKind)1, -27273042329733L, 0L, -27273042329734L, false);
		tokens[124] = new FormulaToken5("", 0, -27273042329632L, -27273042329632L, 1L, false);
		tokens[125] = new FormulaToken5("", 0, -27273042329732L, -27273042329732L, 1L, false);
		tokens[126] = new FormulaToken5("", 0, -27273042329736L, -27273042329737L, 1L, false);
		tokens[127] = new FormulaToken5("", 0, -27273042329735L, -27273042329735L, 1L, false);
		tokens[128] = new FormulaToken5("", (SegmentKind)1, -27273042329738L, 0L, -27273042329739L, false);
		tokens[129] = new FormulaToken5("", (SegmentKind)8, -27273042329740L, 0L, 0L, false);
		tokens[130] = new FormulaToken5("", (SegmentKind)14, -27273042329741L, 0L, 0L, false);
		tokens[131] = new FormulaToken5("", 0, -27273042329700L, -27273042329730L, 1L, false);
		tokens[132] = new FormulaToken5("", 0, -27273042329743L, -27273042329742L, 1L, false);
		tokens[133] = new FormulaToken5("", 0, -27273042329735L, -27273042329731L, 1L, false);
		tokens[134] = new FormulaToken5("", (SegmentKind)2, -27273042329745L, -27273042329744L, -27273042329737L, false);
		tokens[135] = new FormulaToken5("", (SegmentKind)1, -27273042329745L, 0L, -27273042329744L, false);
		tokens[136] = new FormulaToken5("", 0, -27273042329747L, 1L, -27273042329737L, false);
		tokens[137] = new FormulaToken5("", (SegmentKind)4, -27273042329731L, 0L, 0L, false);
		tokens[138] = new FormulaToken5("", 0, -27273042329749L, -27273042329742L, 1L, false);
		tokens[139] = new FormulaToken5("", 0, -27273042329735L, -27273042329730L, -1L, false);
		tokens[140] = new FormulaToken5("", (SegmentKind)2, -27273042329751L, -27273042329750L, -27273042329737L, false);
		tokens[141] = new FormulaToken5("", (SegmentKind)1, -27273042329751L, 0L, -27273042329750L, false);
		tokens[142] = new FormulaToken5("", 0, -27273042329753L, 1L, -27273042329737L, false);
		tokens[143] = new FormulaToken5("", (SegmentKind)1, -27273042329726L, 0L, -27273042329746L, false);
		tokens[144] = new FormulaToken5("", (SegmentKind)1, -27273042329726L, 0L, -27273042329748L, false);
		tokens[145] = new FormulaToken5("", (SegmentKind)1, -27273042329727L, 0L, -27273042329752L, false);
		tokens[146] = new FormulaToken5("", (SegmentKind)1, -27273042329727L, 0L, -27273042329754L, false);
		tokens[147] = new FormulaToken5("", (SegmentKind)10, -27273042329755L, -27273042329757L, 0L, false);
		tokens[148] = new FormulaToken5("", (SegmentKind)10, -27273042329756L, -27273042329758L, 0L, false);
		tokens[149] = new FormulaToken5("", (SegmentKind)1, -27273042329760L, 0L, -27273042329759L, false);
		tokens[150] = new FormulaToken5("", (SegmentKind)3, -27273042329761L, -27273042329746L, -27273042329748L, false);
		tokens[151] = new FormulaToken5("", (SegmentKind)3, -27273042329761L, -27273042329752L, -27273042329754L, false);
		tokens[152] = new FormulaToken5("", 0, -27273042329762L, -27273042329622L, -27273042329632L, false);
		tokens[153] = new FormulaToken5("", 0, -27273042329763L, -27273042329623L, -27273042329632L, false);
		tokens[154] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329764L, 0L, false);
		tokens[155] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329765L, 0L, false);
		tokens[156] = new FormulaToken5("", (SegmentKind)5, -27273042329764L, -27273042329765L, 0L, false);
		tokens[157] = new FormulaToken5("", (SegmentKind)1, -27273042329768L, 21600000L, 0L, false);
		tokens[158] = new FormulaToken5("", (SegmentKind)3, -27273042329768L, -27273042329768L, -27273042329769L, false);
		tokens[159] = new FormulaToken5("", (SegmentKind)1, -27273042329616L, 0L, -27273042329770L, false);
		tokens[160] = new FormulaToken5("", (SegmentKind)1, -27273042329771L, 0L, 21600000L, false);
		tokens[161] = new FormulaToken5("", (SegmentKind)3, -27273042329771L, -27273042329772L, -27273042329771L, false);
		tokens[162] = new FormulaToken5("", (SegmentKind)1, -27273042329724L, 0L, -27273042329766L, false);
		tokens[163] = new FormulaToken5("", (SegmentKind)1, -27273042329725L, 0L, -27273042329767L, false);
		tokens[164] = new FormulaToken5("", (SegmentKind)10, -27273042329774L, -27273042329775L, 0L, false);
		tokens[165] = new FormulaToken5("", 0, -27273042329776L, 1L, 2L, false);
		tokens[166] = new FormulaToken5("", (SegmentKind)1, -27273042329777L, 0L, -27273042329618L, false);
		tokens[167] = new FormulaToken5("", (SegmentKind)3, -27273042329778L, -27273042329724L, -27273042329671L, false);
		tokens[168] = new FormulaToken5("", (SegmentKind)3, -27273042329778L, -27273042329725L, -27273042329672L, false);
		tokens[169] = new FormulaToken5("", (SegmentKind)3, -27273042329778L, -27273042329766L, -27273042329675L, false);
		tokens[170] = new FormulaToken5("", (SegmentKind)3, -27273042329778L, -27273042329767L, -27273042329676L, false);
		tokens[171] = new FormulaToken5("", (SegmentKind)5, -27273042329722L, -27273042329723L, 0L, false);
		tokens[172] = new FormulaToken5("", (SegmentKind)1, -27273042329783L, 21600000L, 0L, false);
		tokens[173] = new FormulaToken5("", (SegmentKind)3, -27273042329783L, -27273042329783L, -27273042329784L, false);
		tokens[174] = new FormulaToken5("", (SegmentKind)1, -27273042329785L, 0L, -27273042329616L, false);
		tokens[175] = new FormulaToken5("", (SegmentKind)1, -27273042329786L, 21600000L, 0L, false);
		tokens[176] = new FormulaToken5("", (SegmentKind)3, -27273042329786L, -27273042329786L, -27273042329787L, false);
		tokens[177] = new FormulaToken5("", (SegmentKind)13, -27273042329624L, -27273042329616L, 0L, false);
		tokens[178] = new FormulaToken5("", (SegmentKind)7, -27273042329625L, -27273042329616L, 0L, false);
		tokens[179] = new FormulaToken5("", (SegmentKind)6, -27273042329624L, -27273042329790L, -27273042329789L, false);
		tokens[180] = new FormulaToken5("", (SegmentKind)12, -27273042329625L, -27273042329790L, -27273042329789L, false);
		tokens[181] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329730L, 0L, false);
		tokens[182] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329731L, 0L, false);
		tokens[183] = new FormulaToken5("", (SegmentKind)1, -27273042329616L, 0L, -27273042329807L, false);
		tokens[184] = new FormulaToken5("", (SegmentKind)1, -27273042329656L, -27273042329807L, 0L, false);
		tokens[185] = new FormulaToken5("", (SegmentKind)1, -27273042329656L, -27273042329806L, 0L, false);
		tokens[186] = new FormulaToken5("", (SegmentKind)7, -27273042329620L, 2700000L, 0L, false);
		tokens[187] = new FormulaToken5("", (SegmentKind)13, -27273042329621L, 2700000L, 0L, false);
		tokens[188] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, 0L, -27273042329798L, false);
		tokens[189] = new FormulaToken5("", (SegmentKind)1, -27273042329606L, -27273042329798L, 0L, false);
		tokens[190] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, 0L, -27273042329799L, false);
		tokens[191] = new FormulaToken5("", (SegmentKind)1, -27273042329607L, -27273042329799L, 0L, false);
		// Tokens 192 to 195 are the only ones in the table built with the final argument set to
		// true.
		tokens[192] = new FormulaToken5("", 0, -27273042329602L, 1L, 2L, true);
		tokens[193] = new FormulaToken5("", 0, -27273042329603L, 1L, 2L, true);
		tokens[194] = new FormulaToken5("", 0, -27273042329601L, 1L, 2L, true);
		tokens[195] = new FormulaToken5("", 0, -27273042329601L, 1L, 4L, true);
		// Four connection entries of three operands each, drawn from the same value space as the
		// token operands. For example, the second entry's last operand also appears in tokens 45
		// and 46.
		ArchiveEntry2[] connections = new ArchiveEntry2[4]
		{
			new ArchiveEntry2(-27273042329793L, -27273042329794L, -27273042329795L),
			new ArchiveEntry2(-27273042329779L, -27273042329780L, -27273042329656L),
			new ArchiveEntry2(-27273042329661L, -27273042329662L, -27273042329796L),
			new ArchiveEntry2(-27273042329781L, -27273042329782L, -27273042329797L)
		};
		// Four metric entries. In the first two, the second to fourth arguments are long.MaxValue,
		// and in the last one the fifth to seventh are. The third entry fills all of these
		// positions. Their large positive operands also occur in the tokens: 27273042316905
		// appears in token 0 and in the fourth entry, and 27273042316902 appears in token 43 and
		// in the first entry.
		FontMetricsData[] metrics = new FontMetricsData[4]
		{
			new FontMetricsData(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329654L, -27273042329661L, -27273042329662L),
			new FontMetricsData(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, 0L, 21599999L, -27273042329667L, -27273042329668L),
			new FontMetricsData(true, 27273042316901L, 0L, -27273042329613L, 27273042316903L, 0L, 21599999L, -27273042329724L, -27273042329725L),
			new FontMetricsData(true, 27273042316905L, 0L, 25000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329675L, -27273042329676L)
		};
		// There is a single path description. Its point-type list has 8 entries, ending with
		// default(PathPointType), which is the enum's zero value. Its coordinate list has 18
		// operands.
		PathGeometry[] paths = new PathGeometry[1];
		PathPointType[] pointTypes = new PathPointType[8]
		{
			(PathPointType)1,
			(PathPointType)3,
			(PathPointType)2,
			(PathPointType)2,
			(PathPointType)2,
			(PathPointType)2,
			(PathPointType)3,
			default(PathPointType)
		};
		// The coordinates share the value space of the other tables. The first pair matches the
		// last two operands of the second metric entry, and the ninth and tenth match the first
		// two operands of the third connection entry.
		paths[0] = new PathGeometry(pointTypes, new long[18]
		{
			-27273042329667L, -27273042329668L, -27273042329620L, -27273042329621L, -27273042329616L, -27273042329788L, -27273042329779L, -27273042329780L, -27273042329661L, -27273042329662L,
			-27273042329781L, -27273042329782L, -27273042329766L, -27273042329767L, -27273042329622L, -27273042329623L, -27273042329770L, -27273042329773L
		}, 0L, 0L, (FillMode2)1, true, true);
		SegmentBounds horizontalBounds = new SegmentBounds(-27273042329800L, -27273042329802L);
		SegmentBounds verticalBounds = new SegmentBounds(-27273042329801L, -27273042329803L);
		// Everything built above goes in by position: adjust values, tokens, connections, metrics,
		// paths, then the horizontal and vertical bounds. The geometry lives only for this call.
		PresetGeometry geometry = new PresetGeometry(adjustValues, tokens, connections, metrics, paths, horizontalBounds, verticalBounds);
		// Kind is called once with the default RenderFlags value, after construction and before
		// BuildPaths.
		geometry.Kind(default(RenderFlags));
		// The drawing box starts at OriginalLeft and OriginalTop and takes its size from
		// Shape.aosi(). That is a different member from the aotf() size the constructor used for
		// the flip, so the two sizes are not tied together here.
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.aosi().Width;
		float height = Shape.aosi().Height;
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(x, y, width, height);
		// The current smoothing mode is read before it is changed, so it can be put back after the
		// label is drawn.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
		// Anti-aliasing is forced for the fills, outlines and label drawn below.
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// One pen, built from Shape.aosk(), is created before the loop and reused for every path.
		// It is created even when the outline test below skips all stroking.
		System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.aosk());
		// BuildPaths receives the box's four parts, so the geometry is laid out at (x, y) with the
		// aosi() size. The constructor's flip is not part of these coordinates; it was combined
		// into Canvas instead.
		System.Drawing.Drawing2D.GraphicsPath[] graphicsPaths = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		// With no paths there is nothing to fill or stroke. The method returns here, so no label
		// is drawn either.
		if (graphicsPaths.Length == 0)
		{
			return;
		}
		// Paths are handled in array order. Each one is filled first and stroked second, so its
		// outline is drawn after its own fill.
		for (int i = 0; i < graphicsPaths.Length; i++)
		{
			// The fill is skipped when Shape.aosj().absu() returns true.
			if (!Shape.aosj().absu())
			{
				// A new brush is made for each path, because CreatePathBrush takes the current
				// path as well as the fill style.
				System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), graphicsPaths[i]);
				Canvas.FillPath(brush, graphicsPaths[i]);
			}
			// The outline is skipped when Shape.aosk().aihl() returns true. This is the same
			// object the pen was built from.
			if (!Shape.aosk().aihl())
			{
				Canvas.DrawPath(pen, graphicsPaths[i]);
			}
		}
		// The label is drawn once, after all paths, while anti-aliasing is still on.
		base.DrawLabel();
		// Restores the saved smoothing mode, so later drawing on the same canvas uses the mode it
		// had before this call.
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
