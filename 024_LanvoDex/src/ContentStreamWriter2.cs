/*
 * Serializes text elements into a page content stream while driving the PageContext graphics state
 * for font, colour, rendering mode and line width. RenderText is the entry point: it may draw a
 * strikeout line, opens a text object, selects the font and positions the text. It then picks fill
 * or stroke styling, applies rise for sub- and superscript, writes the encoded string and closes
 * the object. Runs open lazily in OpenTextRun, and CloseTextRun also emits the operator held in
 * pendingOperator; every state change closes an open run first. lastPosition and currentPosition
 * carry placement between calls.
 */
using LanvoDex.Actions;

internal class ContentStreamWriter2
{
	/// <summary>
	/// Written as the c entry of the text matrix for simulated italic fonts, which shears the
	/// glyphs horizontally.
	/// </summary>
	private const float SkewAngle = 0.34906587f;

	private const float OutlineWidth = 0.5f;

	/// <summary>
	/// Lowercase entries that ContainsName compares against; the static constructor sets this to an
	/// empty array.
	/// </summary>
	private static string[] names;

	private PageContext context;

	private ContentStream stream;

	/// <summary>
	/// StartText sets this and RenderText clears it after writing; while it is true, PositionText
	/// writes an absolute matrix instead of a relative move.
	/// </summary>
	private bool inTextObject;

	private bool inTextRun;

	private System.Drawing.PointF lastPosition;

	private System.Drawing.PointF currentPosition;

	/// <summary>
	/// CloseTextRun writes this after the run, so PositionText can defer a line move until then.
	/// </summary>
	private string pendingOperator;

	private float strokeWidth;

	private ContentStreamWriter2()
	{
	}

	internal bool ContainsName(string name)
	{
		// Strips a fixed substring, then matches the lowercased result against each entry with
		// exact, case-sensitive equality.
		string text = name.Replace(PdfNamedAction.DecodeString("ӉӎƑǔǛ\u0001ˡ\u0001", 4), "");
		text = name.Replace(PdfNamedAction.DecodeString("ӉӎƑǔǛ\u0001ˡ\u0001", 4), "");
		foreach (string entry in names)
		{
			if (entry.Equals(text.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	internal ContentStreamWriter2(PageContext context, ContentStream stream)
	{
		this.context = context;
		this.stream = stream;
	}

	internal void RenderText(TextElement text)
	{
		// Only a style equal to Strikeout alone takes this path. The line is drawn inside a saved
		// and restored graphics state before the text object opens, so its width and colour do not
		// carry over to the text.
		if (text.Font.Style == System.Drawing.FontStyle.Strikeout)
		{
			context.GraphicsState.SaveState(stream);
			// The line width scales with font size; a size of 12.7 gives 0.5.
			context.GraphicsState.SetLineWidth(text.Font.Size / 25.4f, stream);
			stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatColor(text.Brush.Color), PdfNamedAction.DecodeString("", 0));
			// The line runs from X to X plus Width at Y minus half the height minus 2; a height of
			// 20 at Y 100 puts it at 88.
			stream.Write(PdfNamedAction.DecodeString("ȠȢϹ", 0), PdfStreamWriter.FormatFloat(text.X), PdfStreamWriter.FormatFloat(text.Y - text.Size.Height / 2f - 2f));
			stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatFloat(text.X + text.Size.Width), PdfStreamWriter.FormatFloat(text.Y - text.Size.Height / 2f - 2f));
			stream.Write(PdfNamedAction.DecodeString("", 0));
			context.GraphicsState.RestoreState(stream);
		}
		StartText();
		bool embedFont = true;
		ScaledFont font = text.Font;
		FontBase4 pdfFont = context.Fonts.GetFont(font.FamilyName, font.Style, embedFont);
		// Kept for ApplyRenderingMode, which rewrites it after each mode change.
		strokeWidth = text.StrokeWidth;
		if (!text.IsSubscript && !text.IsSuperscript)
		{
			stream.Write(PdfNamedAction.DecodeString("", 0), 0, PdfNamedAction.DecodeString("ŖŃːơȏ˟˥߉\u001b", 0));
		}
		SetFont(pdfFont, font.Size);
		PositionText(pdfFont, text);
		// Stroking is needed either for a visible pen or to thicken a simulated bold font.
		bool stroke = !text.Pen.IsEmpty || pdfFont.IsSimulatedBold;
		if (stroke)
		{
			CloseTextRun();
			// An empty brush gives outline only (mode 1); otherwise the text is filled with the
			// brush colour and then stroked (mode 2).
			if (text.Brush.IsEmpty)
			{
				ApplyRenderingMode(1);
			}
			else
			{
				ApplyRenderingMode(2);
				context.GraphicsState.SetColor(text.Brush.Color, false, stream);
			}
			if (!pdfFont.IsSimulatedBold)
			{
				stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatFloat(OutlineWidth));
				context.GraphicsState.SetColor(text.Pen.Color, true, stream);
			}
			else
			{
				// Simulated bold strokes in the brush colour, or in the pen colour when there is
				// no brush, at size/30; a size of 15 gives 0.5.
				float boldWidth = text.Font.Size / 30f;
				stream.Write(PdfNamedAction.DecodeString("ǚωȀ\u0098\u0001ˮ", 0), PdfStreamWriter.FormatFloat(boldWidth));
				System.Drawing.Color strokeColor = text.Brush.IsEmpty ? text.Pen.Color : text.Brush.Color;
				context.GraphicsState.SetColor(strokeColor, true, stream);
			}
		}
		else
		{
			// Plain filled text closes any open run when a text object was just started or when
			// the fill colour or rendering mode must change.
			if (inTextObject || context.GraphicsState.Current.FillColor != text.Brush.Color || context.GraphicsState.Current.RenderingMode != 0)
			{
				CloseTextRun();
			}
			ApplyRenderingMode(0);
			context.GraphicsState.SetColor(text.Brush.Color, false, stream);
		}
		// Rise is a fraction of the font size; at size 10, subscript uses 1 and superscript uses
		// 6.
		if (text.IsSubscript)
		{
			float lowRise = text.Font.Size * 0.1f;
			stream.Write(PdfNamedAction.DecodeString("ŘŃˤǚȓ\u0001˥\u0001\u0001ӡ\u0001", 0), PdfStreamWriter.FormatFloat(lowRise), PdfNamedAction.DecodeString("", 0));
		}
		if (text.IsSuperscript)
		{
			float highRise = text.Font.Size * 0.6f;
			stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatFloat(highRise), PdfNamedAction.DecodeString("", 0));
		}
		WriteText(text, pdfFont, embedFont);
		// Advances by the element's width, so text that starts where this one ends matches
		// currentPosition.
		currentPosition.X += text.Size.Width;
		inTextObject = false;
		EndText();
	}

	internal void StartText()
	{
		stream.Write(PdfNamedAction.DecodeString("", 2));
		inTextObject = true;
		// Preloads pendingOperator so that the first CloseTextRun writes it.
		pendingOperator = PdfNamedAction.DecodeString("", 2);
	}

	internal void EndText()
	{
		// Closes any run first, so its deferred operator comes before the end of the object.
		CloseTextRun();
		stream.Write(PdfNamedAction.DecodeString("", 6));
	}

	private void PositionText(FontBase4 font, TextElement text)
	{
		// Right after StartText, or when either the new or the current font is simulated italic,
		// an absolute matrix is written, which also resets any skew.
		if (inTextObject || font.IsSimulatedItalic || context.GraphicsState.Current.Font.IsSimulatedItalic)
		{
			CloseTextRun();
			SetTextMatrix(font, text);
			return;
		}
		// Nothing is written when the text starts exactly at the current position.
		if (text.Position == currentPosition)
		{
			return;
		}
		CloseTextRun();
		// Offsets are taken from lastPosition; dy is negated on output because the text matrix
		// mirrors the vertical axis.
		float dx = text.Position.X - lastPosition.X;
		float dy = text.Position.Y - lastPosition.Y;
		// With last at (100,700) and leading 10, a new position of (150,712) writes a move of
		// (50,-12) and records leading 12 without output. A new position of (100,712) writes
		// leading 12 and defers a next-line operator. If the leading is already 12, only the
		// next-line operator is deferred.
		if (dy != context.GraphicsState.Current.Leading)
		{
			if (text.Position.X != lastPosition.X)
			{
				stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatFloat(dx), PdfStreamWriter.FormatFloat(-dy));
				context.GraphicsState.Current.SetLeading(dy);
			}
			else
			{
				context.GraphicsState.SetLeading(dy, stream);
				pendingOperator = PdfNamedAction.DecodeString("", 0);
			}
		}
		else if (text.Position.X != lastPosition.X)
		{
			stream.Write(PdfNamedAction.DecodeString("", 0), PdfStreamWriter.FormatFloat(dx), PdfStreamWriter.FormatFloat(-dy));
		}
		else
		{
			pendingOperator = PdfNamedAction.DecodeString("", 0);
		}
		lastPosition = text.Position;
		currentPosition = text.Position;
	}

	private void ApplyRenderingMode(int mode)
	{
		// Closes the run before the mode changes, then rewrites the stroke width stored in
		// strokeWidth.
		CloseTextRun();
		context.GraphicsState.SetRenderingMode(mode, stream);
		context.GraphicsState.SetStrokeWidth(strokeWidth, stream);
	}

	private void SetFont(FontBase4 font, float size)
	{
		CloseTextRun();
		context.GraphicsState.SetFont(font, size, stream);
	}

	private void SetTextMatrix(FontBase4 font, TextElement text)
	{
		float skew = font.IsSimulatedItalic ? SkewAngle : 0f;
		// The matrix [1 0 skew -1 x y] places the text at the element's position with y mirrored,
		// consistent with the negated dy used in relative moves.
		stream.Write(1f, 0f, skew, -1f, text.Position.X, text.Position.Y, PdfNamedAction.DecodeString("", 14));
		lastPosition = text.Position;
		currentPosition = text.Position;
	}

	private void WriteText(TextElement text, FontBase4 font, bool embedded)
	{
		OpenTextRun();
		// Embedded fonts are written as encoded glyph bytes; otherwise the charset writer records
		// the characters used and the text goes out as a string. The font must be the matching
		// writer type for the cast to succeed.
		if (embedded)
		{
			WriteGlyphText(text, (FontSubsetWriter)font);
		}
		else
		{
			WriteCharsetText(text, (CharsetFontWriter)font);
		}
	}

	private void OpenTextRun()
	{
		if (!inTextRun)
		{
			stream.WriteOperator(PdfNamedAction.DecodeString("", 10));
			inTextRun = true;
		}
	}

	private void CloseTextRun()
	{
		if (inTextRun)
		{
			// Writes the deferred operator, then resets pendingOperator to a fixed value for the
			// next run.
			stream.Write(PdfNamedAction.DecodeString("", 15), pendingOperator);
			pendingOperator = PdfNamedAction.DecodeString("", 15);
			inTextRun = false;
		}
	}

	private void WriteCharsetText(TextElement text, CharsetFontWriter font)
	{
		font.MarkUsedCharacters(text.Text);
		stream.WriteString(text.Text);
	}

	private void WriteGlyphText(TextElement text, FontSubsetWriter font)
	{
		byte[] data = font.EncodeGlyphs(text.Text);
		stream.Write(data);
	}

	static ContentStreamWriter2()
	{
		names = new string[0];
	}
}
