/// <summary>
/// Converts between Pen2 and System.Drawing.Pen in both directions, copying width, caps, join,
/// miter limit, dash settings and alignment. A dash pattern is copied only for the Custom dash
/// style. A compound array is copied only when it is non-empty and the alignment is not Inset.
/// </summary>
internal class PenFactory
{
	private PenFactory()
	{
	}

	internal static System.Drawing.Pen ToPen(Pen2 A_0)
	{
		// The brush is disposed when the using block ends, after the pen has been built from it.
		using (System.Drawing.Brush brush = BrushFactory.was(A_0.wbv()))
		{
			System.Drawing.Pen pen = new System.Drawing.Pen(brush);
			pen.Width = A_0.wbo();
			pen.StartCap = A_0.wbr();
			pen.EndCap = A_0.wbs();
			pen.LineJoin = A_0.wbt();
			pen.MiterLimit = A_0.wbw();
			pen.DashOffset = A_0.wbq();
			pen.DashCap = A_0.wbx();
			pen.Alignment = A_0.wbp();
			pen.DashStyle = A_0.wby();
			if (A_0.wby() == System.Drawing.Drawing2D.DashStyle.Custom)
			{
				pen.DashPattern = A_0.wbz();
			}
			if (A_0.wca().Length > 0 && pen.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
			{
				pen.CompoundArray = A_0.wca();
			}
			return pen;
		}
	}

	internal static Pen2 FromPen(System.Drawing.Pen A_0)
	{
		// The color is taken from the source pen's Color, not from its brush.
		Pen2 result = new Pen2(A_0.Color);
		result.wbq(A_0.Width);
		result.wbo(A_0.StartCap);
		result.wbr(A_0.EndCap);
		result.wbo(A_0.LineJoin);
		result.wbo(A_0.MiterLimit);
		result.wbr(A_0.DashOffset);
		result.wbo(A_0.DashCap);
		result.wbo(A_0.Alignment);
		result.wbo(A_0.DashStyle);
		if (result.wby() == System.Drawing.Drawing2D.DashStyle.Custom)
		{
			result.wbr(A_0.DashPattern);
		}
		if (A_0.CompoundArray.Length > 0 && result.wbp() != System.Drawing.Drawing2D.PenAlignment.Inset)
		{
			result.wbo(A_0.CompoundArray);
		}
		return result;
	}
}
