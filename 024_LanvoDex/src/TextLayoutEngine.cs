/*
 * Turns a text element into a render node. BuildRun first computes a brush through RenderText and
 * a pen from the line format. If the brush's rvy() is zero and there is no pen and no effect, it
 * returns the element, possibly recoloured. Otherwise it builds one outline per glyph, scaled and
 * placed along the text, then appends a copy of the element and passes the group through the shape
 * effects.
 */
#region Using Directives

using System.Collections;

#endregion Using Directives

internal class TextLayoutEngine
{
	private readonly LineFormat lineFormat;

	private readonly AxisDefinition axisDefinition;

	private readonly ShapeEffectCollection effects;

	private readonly ResourceFilter resourceFilter;

	internal TextLayoutEngine(LineFormat A_0, AxisDefinition A_1, ShapeEffectCollection A_2, ResourceFilter A_3)
	{
		lineFormat = A_0;
		axisDefinition = A_1;
		effects = A_2;
		resourceFilter = A_3;
	}

	internal TreeNode BuildRun(TextElement2 A_0)
	{
		BrushElement brush = RenderText(A_0);
		Pen2 pen = GetPen();
		// Fast path: only when all three checks hold is the element returned as text, without
		// building glyph outlines.
		if (brush.rvy() == 0 && pen == null && effects.Count() == 0)
		{
			ChildInfo fill = (ChildInfo)brush;
			TextElement2 result = A_0;
			// When abhg returns false, the original instance is returned unchanged and no copy is
			// made.
			if (ArgbColor.abhg(fill.abaz(), A_0.jar()))
			{
				result = CopyElement(A_0, fill.abaz(), ArgbColor.abhb);
			}
			return result;
		}
		LayoutElement2 outline = BuildOutline(A_0, pen, brush);
		// The copy is added after the glyph outlines, so it follows them in the group's child
		// order.
		outline.Add3(CopyElement(A_0, ArgbColor.abhb, ArgbColor.abhb));
		return effects.ApplyEffects(outline, resourceFilter.__n4e07408562bedb8b60ce05c1());
	}

	private Pen2 GetPen()
	{
		// No pen is produced when the line format has no fill format, which counts toward the fast
		// path in BuildRun.
		if (lineFormat.FillFormat() != null)
		{
			return lineFormat.__n5feceb66ffc86f38d952786c(resourceFilter.__n4b227777d4dd1fc61c6f884f().aixb());
		}
		return null;
	}

	/// <summary>
	/// Temporarily sets the shared style context's shape and bounds from the element. The previous
	/// values are restored in finally, so the context is left as it was even if axisDefinition
	/// throws.
	/// </summary>
	public BrushElement RenderText(TextElement2 A_0)
	{
		StyleContext context = resourceFilter.__n4b227777d4dd1fc61c6f884f().aixb();
		LineShape shape = LineShape.__n1253e9373e781b7500266caa(A_0.jbd());
		LineShape previousShape = context.alaf();
		System.Drawing.RectangleF previousBounds = context.alad();
		try
		{
			context.alac(shape);
			context.alac(A_0.jbd());
			return axisDefinition.__ne629fa6598d732768f7c726b(context);
		}
		finally
		{
			context.alac(previousShape);
			context.alac(previousBounds);
		}
	}

	private static TextElement2 CopyElement(TextElement2 A_0, ArgbColor A_1, ArgbColor A_2)
	{
		// Only the two colours differ from the source element. The value read through __nd4735… is
		// carried over by the separate jaq call after construction.
		TextElement2 copy = new TextElement2(A_0.jaq(), A_1, A_2, A_0.jat(), A_0.__n482d9673cfee5de391f97fde(), A_0.jaw(), A_0.jbb());
		copy.jaq(A_0.__nd4735e3a265e16eee03f5971());
		return copy;
	}

	private static LayoutElement2 BuildOutline(TextElement2 A_0, Pen2 A_1, BrushElement A_2)
	{
		LayoutElement2 outline = new LayoutElement2();
		FontInfo font = A_0.jaq().zae();
		FontWriter writer = font.CreateDefaultWriter(false);
		string text = A_0.__n482d9673cfee5de391f97fde();
		// First pass: every character code is passed to the writer before its outline table is
		// read, so the table holds an entry for each character.
		for (int i = 0; i < text.Length; i++)
		{
			int code = text[i];
			writer.__n7902699be42c8a8e46fbbb45(code);
		}
		ElementStore2 glyphs = new ElementStore2();
		Hashtable outlines = writer.__ne7f6c011776e8db7cd330b54();
		// Outline keys become integer indices in the store, which the second pass looks up.
		foreach (DictionaryEntry entry in outlines)
		{
			glyphs.aour((int)entry.Key, entry.Value);
		}
		float offset = 0f;
		string text2 = A_0.__n482d9673cfee5de391f97fde();
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			// Spaces add no outline, but the offset below still advances by their measured width.
			if (c != ' ')
			{
				// Calling the same writer method again gives the index under which this
				// character's outline was stored.
				int index = writer.__n7902699be42c8a8e46fbbb45((int)c);
				LineShape glyph = ((TextRun2)glyphs.aouw(index)).rxi();
				// The glyph is scaled before it is translated, so the offset is applied in output
				// units and is not itself scaled.
				Scale(glyph, A_0.jaq().zal());
				Translate(glyph, offset, 0f);
				glyph.izr(A_1);
				glyph.izr(A_2);
				outline.Add3(glyph);
			}
			offset += font.MeasureGlyph((int)c, A_0.jaq().zal());
		}
		// A transform is created if the group has none, so the position translation below always
		// has a matrix to modify.
		if (outline.Page() == null)
		{
			outline.SetParentElement(new TransformMatrix2());
		}
		outline.Page().alhe(A_0.jat().X, A_0.jat().Y);
		if (A_0.__nd4735e3a265e16eee03f5971() != null)
		{
			// Appended, so this extra matrix is applied after the translation to the element's
			// position.
			outline.Page().alhe(A_0.__nd4735e3a265e16eee03f5971(), System.Drawing.Drawing2D.MatrixOrder.Append);
		}
		return outline;
	}

	private static void Scale(LineShape A_0, float A_1)
	{
		TransformMatrix2 matrix = new TransformMatrix2();
		// The factor is the size divided by 20480. For example, a size of 20480 gives a scale of
		// 1, and a size of 10 gives about 0.000488 on both axes.
		matrix.alhg(A_1 / 20480f, A_1 / 20480f);
		ApplyTransform(A_0, matrix);
	}

	private static void Translate(LineShape A_0, float A_1, float A_2)
	{
		TransformMatrix2 matrix = new TransformMatrix2();
		matrix.alhe(A_1, A_2);
		ApplyTransform(A_0, matrix);
	}

	private static void ApplyTransform(LineShape A_0, TransformMatrix2 A_1)
	{
		MatrixMultiplier multiplier = new MatrixMultiplier(A_1);
		multiplier.ure(A_0);
	}
}
