/*
 * Draws form-field widgets for a page renderer. DrawAppearance resolves a field's appearance
 * dictionary and picks the stream to draw, narrowing it by the field's value or state name when
 * the field type matches. It then shifts the bounds by a quadding number, settles a rotation,
 * briefly tags the stream with the state name and hands everything to DrawXObject between
 * SaveState and RestoreState. DrawTextField builds a short content stream from the field's text
 * and default-appearance string, which ParseDefaultAppearance splits into font tokens, then aligns
 * it horizontally and plays it through a nested PageRenderer that shares this renderer's graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
	private void DrawAppearance(PdfDictionary field, RectangleF bounds, string state)
	{
		int seed = 2;
		// Every key in this method comes from DecodeString with seed 2, and each entry may be
		// stored inline or as a PdfReference, so the direct lookup is tried first and Target() is
		// the fallback.
		PdfDictionary appearance = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfDictionary;
		if (appearance == null)
		{
			PdfReference appearanceReference = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference;
			if (appearanceReference != null)
			{
				appearance = appearanceReference.Target() as PdfDictionary;
			}
		}
		// Returning here, before SaveState, means no RestoreState is owed on this path.
		if (appearance == null || !appearance.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			return;
		}
		// stream stays null when the entry is neither a reference nor a dictionary, and
		// DrawXObject then receives null.
		PdfDictionary stream = null;
		if (appearance.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			if (appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfReference)
			{
				stream = (appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				stream = appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfDictionary;
			}
		}
		// When the type name matches, the stream is narrowed first by the field's string value and
		// then by its state name, so a state-name match replaces a value match.
		PdfName fieldType = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfName;
		if (fieldType != null && fieldType.GetValue() == PdfNamedAction.DecodeString("", seed))
		{
			PdfString fieldValue = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfString;
			if (fieldValue != null && stream.ContainsKey(fieldValue.GetValue()))
			{
				if (stream.Element(fieldValue.GetValue()) is PdfReference)
				{
					stream = (stream.Element(fieldValue.GetValue()) as PdfReference).Target() as PdfDictionary;
				}
			}
			PdfName appearanceState = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfName;
			if (appearanceState != null && stream.ContainsKey(appearanceState.GetValue()))
			{
				stream = (stream.Element(appearanceState.GetValue()) as PdfReference).Target() as PdfDictionary;
			}
		}
		// Copying this field entry onto the stream lets DrawXObject read it there; it changes the
		// shared dictionary, not a copy made here.
		if (stream != null && field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			stream.SetProperty(PdfNamedAction.DecodeString("栻㣚坷", seed), field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)));
		}
		if (field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)) && field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfName && (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfName).GetValue() == PdfNamedAction.DecodeString("", seed))
		{
			// Quadding 0 moves the bounds right by 1 unit and quadding 2 moves them left by 1.5;
			// any other number, such as 1, leaves them unchanged. For example, X = 100 with
			// quadding 2 becomes 98.5.
			int quadding = 0;
			if (field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)) && field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfNumber)
			{
				quadding = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfNumber).GetIntValue();
			}
			switch (quadding)
			{
			case 0:
				bounds.X += 1f;
				break;
			case 2:
				bounds.X -= 1.5f;
				break;
			}
		}
		// This second appearance dictionary goes to DrawXObject beside the main stream and stays
		// null when its key is absent.
		PdfDictionary downAppearance = null;
		if (appearance.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			if (appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfReference)
			{
				downAppearance = (appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				downAppearance = appearance.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfDictionary;
			}
		}
		// SaveState is paired with the RestoreState at the end, and every path from here reaches
		// it unless an exception is thrown.
		SaveState();
		// Up to three later checks may each overwrite rotation; the last one that matches wins.
		int rotation = 0;
		if (state == PdfNamedAction.DecodeString("", seed) && field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			PdfDictionary characteristics;
			if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfReference)
			{
				characteristics = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				characteristics = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfDictionary;
			}
			if (characteristics.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
			{
				PdfNumber characteristicsRotation = characteristics.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfNumber;
				if (characteristicsRotation != null)
				{
					rotation = characteristicsRotation.GetIntValue();
				}
			}
		}
		if (state == PdfNamedAction.DecodeString("", seed) && field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			PdfNumber fieldRotation = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfNumber;
			if (fieldRotation != null)
			{
				// The page rotation is added to the field's value and wrapped, so page 270 plus
				// field 180 gives 450 % 360 = 90.
				rotation = (GetRotation() + fieldRotation.GetIntValue()) % 360;
			}
		}
		if ((state == PdfNamedAction.DecodeString("", seed) || state == PdfNamedAction.DecodeString("", seed)) && field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			PdfNumber stateRotation = field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfNumber;
			if (stateRotation != null)
			{
				rotation = stateRotation.GetIntValue();
			}
		}
		// The state name is added only when the key is missing, and it is removed after drawing
		// whether or not this call added it.
		if (stream != null && !stream.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			stream.SetProperty(new PdfName(PdfNamedAction.DecodeString("栻㣚坷", seed)), new PdfName(state));
		}
		// An empty rectangle skips the drawing, but the tag removal and RestoreState still run.
		if (bounds != RectangleF.Empty)
		{
			DrawXObject(stream, downAppearance, bounds, rotation, state);
		}
		if (stream != null && stream.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			stream.Remove(PdfNamedAction.DecodeString("栻㣚坷", seed));
		}
		RestoreState();
	}

	/// <summary>
	/// Returns without drawing when there is no page or when the catalog lacks the key checked
	/// below. Keys here use seed 8.
	/// </summary>
	private void DrawTextField(PdfDictionary field, RectangleF bounds)
	{
		int seed = 8;
		if (Page == null)
		{
			return;
		}
		if (!Page.GetDocument().Document.Catalog.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			return;
		}
		ResourceDictionary2 resources = BuildResources();
		string text = string.Empty;
		// The text comes from the first key as a string or reference; when the second key is
		// present, it overrides that text.
		if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfString)
		{
			text = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfString).GetValue();
		}
		if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfReference)
		{
			text = ((field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() as PdfString).GetValue();
		}
		if (field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfString)
			{
				text = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfString).GetValue();
			}
			if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfReference && (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() is PdfString)
			{
				text = ((field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfReference).Target() as PdfString).GetValue();
			}
		}
		FormFieldFTType fieldType = FormFieldFTType.None;
		string content = string.Empty;
		float offsetX = 0f;
		float offsetY = 0f;
		// fontData[1] is parsed both as the line height used for vertical centring and as the font
		// size; if parsing fails, both stay 0. For height 20 and size 12, offsetY = (20 - 12) / 2
		// + 1 = 5.
		string defaultAppearance = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfString).GetValue();
		string[] fontData = ParseDefaultAppearance(defaultAppearance);
		float lineHeight = 0f;
		float.TryParse(fontData[1], out lineHeight);
		offsetY = (bounds.Height - lineHeight) / 2f + 1f;
		// The two branches assemble the same operator sequence, except that the first adds 1 to
		// offsetX and only the second marks the nested renderer as FormFieldFTType.Tx.
		if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfName && (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfName).GetValue() == PdfNamedAction.DecodeString("", seed))
		{
			content = PdfNamedAction.DecodeString("", seed);
			content = string.Concat(new object[] { content, PdfNamedAction.DecodeString("", seed), bounds.Width, PdfNamedAction.DecodeString("", seed), bounds.Height, PdfNamedAction.DecodeString("", seed) });
			content = content + PdfNamedAction.DecodeString("", seed) + defaultAppearance;
			content = string.Concat(new object[] { content, PdfNamedAction.DecodeString("", seed), offsetX + 1f, PdfNamedAction.DecodeString("", seed), offsetY, PdfNamedAction.DecodeString("", seed) });
			content = content + PdfNamedAction.DecodeString("", seed) + text + PdfNamedAction.DecodeString("", seed);
		}
		else
		{
			fieldType = FormFieldFTType.Tx;
			content = string.Concat(new object[] { PdfNamedAction.DecodeString("", seed), bounds.Width, PdfNamedAction.DecodeString("", seed), bounds.Height, PdfNamedAction.DecodeString("", seed) });
			content = content + PdfNamedAction.DecodeString("", seed) + defaultAppearance;
			content = string.Concat(new object[] { content, PdfNamedAction.DecodeString("", seed), offsetX, PdfNamedAction.DecodeString("", seed), offsetY, PdfNamedAction.DecodeString("", seed) });
			content = content + PdfNamedAction.DecodeString("", seed) + text + PdfNamedAction.DecodeString("", seed);
		}
		// The leading '/' is trimmed so the bare name serves both as the resource key and as the
		// System.Drawing family name used for measuring.
		string fontName = fontData[0].TrimStart(new char[] { '/' });
		float fontSize = 0f;
		float.TryParse(fontData[1], out fontSize);
		if (!string.IsNullOrEmpty(fontName))
		{
			resources.Add(fontName, fontName);
		}
		float x = bounds.X;
		if (field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)) || field.ContainsKey(PdfNamedAction.DecodeString("栻㣚坷", seed)))
		{
			int alignment = 0;
			if (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) is PdfNumber)
			{
				alignment = (field.Element(PdfNamedAction.DecodeString("栻㣚坷", seed)) as PdfNumber).GetIntValue();
			}
			SizeF textSize = new SizeF(0f, 0f);
			// Text is measured only when a font name and a positive size exist; otherwise the
			// width is 0, so centring adds half the box width.
			if (!string.IsNullOrEmpty(fontName) && fontSize > 0f)
			{
				Font font = new Font(fontName, fontSize);
				StringFormat format = new StringFormat(StringFormat.GenericTypographic);
				// GenericTypographic with MeasureTrailingSpaces makes trailing blanks count, so
				// for width 100 and text width 40, alignment 1 adds 30 and alignment 2 adds 60.
				format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
				textSize = GetGraphics().MeasureString(text, font, PointF.Empty, format);
			}
			if (alignment == 1)
			{
				x += (bounds.Width - textSize.Width) / 2f;
			}
			else if (alignment == 2)
			{
				x += bounds.Width - textSize.Width;
			}
		}
		GraphicsState graphicsState = GetGraphics().Save();
		if (IsSkipped)
		{
			GetGraphics().TranslateTransform(-1f, 0f);
		}
		else
		{
			GetGraphics().TranslateTransform(0f, -1f);
		}
		// Elements[3] is the vertical scale of the current transform; when it is negative (a
		// flipped y axis), the absolute Y is used, and otherwise Y is negated before the
		// translation is combined with the transform.
		if (GetGraphics().Transform.Elements[3] < 0f)
		{
			GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(1f, 0f, 0f, 1f, x, Math.Abs(bounds.Y)), GetGraphics().Transform);
		}
		else
		{
			GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(1f, 0f, 0f, 1f, x, -bounds.Y), GetGraphics().Transform);
		}
		// Encoding.Default depends on the platform, so the same characters in text can yield
		// different bytes.
		PdfContentStream contentStream = new PdfContentStream(Encoding.Default.GetBytes(content));
		// The nested renderer draws with this renderer's graphics and page, runs Render and then
		// DrawContent, and is disposed only after the saved graphics state has been restored.
		PageRenderer renderer = new PageRenderer(contentStream.GetContent(), resources, graphics, Page, false, resources);
		renderer.SetFieldType(fieldType);
		renderer.Render();
		renderer.DrawContent(RectangleF.Empty);
		GetGraphics().Restore(graphicsState);
		renderer.Dispose();
	}

	/// <summary>
	/// Keeps the text before the first occurrence of a decoded marker (seed 19), then keeps from
	/// its last '/' onward and splits it on spaces. For a prefix "0 g /Helv 12 " the result is
	/// "/Helv", "12", "". Without a '/', the whole prefix is split. If the marker is absent,
	/// IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
	/// </summary>
	private string[] ParseDefaultAppearance(string input)
	{
		int seed = 19;
		string text = input.Substring(0, input.IndexOf(PdfNamedAction.DecodeString("", seed)));
		int start = text.LastIndexOf('/');
		if (start == -1)
		{
			start = 0;
		}
		text = text.Substring(start, text.Length - start);
		return text.Split(new char[] { ' ' });
	}
}
