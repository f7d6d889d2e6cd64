/*
 * Draws PDF form fields by writing a short content stream as text and running it through a nested
 * ContentRenderer that shares this renderer's graphics and page. DrawTextField reads a field's
 * value and appearance text, places the text vertically in the field bounds, and may shift it
 * sideways by an alignment number using a GDI+ text measurement. It then translates the current
 * graphics before rendering. DrawFieldAppearance parses a style string of name:value pairs,
 * registers graphics-state and font resources, and wraps words to the bounds width. Both drawing
 * methods save the graphics state, render the child, restore the state, then dispose the child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal partial class ContentRenderer
	: IDisposable, IDrawingOptions
{
	/// <summary>
	/// Returns without drawing when there is no page, or when the document catalog lacks the key it
	/// checks for.
	/// </summary>
	private void DrawTextField(PdfDictionary field, RectangleF bounds)
	{
		if (this.page == null)
		{
			return;
		}
		if (!this.page.Page().Document.Catalog.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)))
		{
			return;
		}
		// The field's font is added to this resource dictionary later, and the child renderer is
		// built from the same dictionary.
		ResourceDictionary2 resources = this.CollectPageResources();
		// The value starts empty, and each later matching check overwrites it. The checks inside
		// the ContainsKey block run last, so their string wins whenever it is present.
		string value = string.Empty;
		if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfString)
		{
			value = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfString).GetText();
		}
		if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfReference)
		{
			value = ((field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfReference).Resolve() as PdfString).GetText();
		}
		if (field.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)))
		{
			if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfString)
			{
				value = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfString).GetText();
			}
			if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfReference && (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfReference).Resolve() is PdfString)
			{
				value = ((field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfReference).Resolve() as PdfString).GetText();
			}
		}
		LanvoDex.General.FormFieldFTType fieldType = LanvoDex.General.FormFieldFTType.None;
		string content = string.Empty;
		float textX = 0f;
		float textY = 0f;
		// The appearance entry is read as a PdfString. ParseAppearanceString turns it into tokens:
		// parts[0] is the font token and parts[1] the size.
		string appearance = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfString).GetText();
		string[] parts = this.ParseAppearanceString(appearance);
		float fontSize = 0f;
		// If the size token does not parse, TryParse leaves fontSize at 0.
		float.TryParse(parts[1], out fontSize);
		// Centres the text baseline vertically, plus one unit. For example, a height of 20 with
		// size 12 gives (20 - 12) / 2 + 1 = 5.
		textY = (float)((bounds.Height - fontSize) / 2f) + 1f;
		// A Name entry equal to the compared name selects this branch and leaves fieldType as
		// None. Any other case takes the Tx branch.
		if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfName && (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfName).EncodedName() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5))
		{
			content = LanvoDex.Actions.PdfNamedAction.DecodeString("", 5);
			content = string.Concat(new object[] { content, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), bounds.Width, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), bounds.Height, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) });
			content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) + appearance;
			// This branch starts the text one unit to the right, at textX + 1 = 1.
			content = string.Concat(new object[] { content, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), textX + 1f, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), textY, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) });
			content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) + value + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5);
		}
		else
		{
			// Tx reaches the child renderer through SetFieldType before it renders.
			fieldType = LanvoDex.General.FormFieldFTType.Tx;
			content = string.Concat(new object[] { LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), bounds.Width, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), bounds.Height, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) });
			content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) + appearance;
			content = string.Concat(new object[] { content, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), textX, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5), textY, LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) });
			content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5) + value + LanvoDex.Actions.PdfNamedAction.DecodeString("", 5);
		}
		// The font name is the first token without its leading slash, so "/F1" becomes "F1".
		string fontName = parts[0].TrimStart(new char[] { '/' });
		float measureSize = 0f;
		// The size is parsed again from the same token, so measureSize equals fontSize.
		float.TryParse(parts[1], out measureSize);
		if (!string.IsNullOrEmpty(fontName))
		{
			resources.AddResource(fontName, fontName);
		}
		// The horizontal offset starts at the left edge of the bounds, and only the alignment
		// below can move it.
		float offsetX = (float)bounds.X;
		if (field.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) || field.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)))
		{
			// Alignment defaults to 0, meaning the text stays at the left edge. Only a PdfNumber
			// entry can change it.
			int alignment = 0;
			if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) is PdfNumber)
			{
				alignment = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5)) as PdfNumber).IntValue();
			}
			SizeF textSize = new SizeF(0f, 0f);
			// Measurement needs a font name and a positive size. Otherwise textSize stays zero,
			// and centring shifts the text by half the bounds width.
			if (!string.IsNullOrEmpty(fontName) && measureSize > 0f)
			{
				Font font = new Font(fontName, measureSize);
				textSize = this.CurrentGraphics().MeasureString(value, font, PointF.Empty, new StringFormat(StringFormat.GenericTypographic)
				{
					FormatFlags = StringFormatFlags.MeasureTrailingSpaces
				});
			}
			if (alignment == 1)
			{
				// With a width of 100 and a measured width of 40, centring (1) adds 30 and
				// alignment 2 adds 60. Any other number leaves the text at the left edge.
				offsetX += (float)((bounds.Width - textSize.Width) / 2f);
			}
			else if (alignment == 2)
			{
				offsetX += (float)(bounds.Width - textSize.Width);
			}
		}
		// The saved state is restored after the child renders, so the translations below do not
		// carry into later drawing.
		GraphicsState state = this.CurrentGraphics().Save();
		// clipPending chooses between a one-unit shift along y and a one-unit shift along x.
		if (!this.clipPending)
		{
			this.CurrentGraphics().TranslateTransform(0f, -1f);
		}
		else
		{
			this.CurrentGraphics().TranslateTransform(-1f, 0f);
		}
		// Elements[3] is the matrix's vertical scale (M22). When it is negative, y is flipped and
		// the absolute bounds.Y is used; otherwise -bounds.Y is used. With bounds.Y = 50, the
		// offset is 50 when flipped and -50 when not.
		if (this.CurrentGraphics().Transform.Elements[3] < 0f)
		{
			this.CurrentGraphics().Transform = MatrixUtil.Multiply(new Matrix(1f, 0f, 0f, 1f, offsetX, Math.Abs(bounds.Y)), this.CurrentGraphics().Transform);
		}
		else
		{
			this.CurrentGraphics().Transform = MatrixUtil.Multiply(new Matrix(1f, 0f, 0f, 1f, offsetX, -bounds.Y), this.CurrentGraphics().Transform);
		}
		// The bytes come from Encoding.Default, so how non-ASCII value text is encoded depends on
		// that encoding.
		ByteContentStream stream = new ByteContentStream(Encoding.Default.GetBytes(content));
		// The child parses the built text and draws on the same graphics and page, with this
		// resource dictionary passed in both resource positions.
		ContentRenderer renderer = new ContentRenderer(stream.ParseOperations(), resources, graphics, page, false, resources);
		renderer.SetFieldType(fieldType);
		// EndRender is called before Render here, and in the same order in DrawFieldAppearance.
		renderer.EndRender();
		renderer.Render(RectangleF.Empty);
		this.CurrentGraphics().Restore(state);
		renderer.Dispose();
	}

	/// <summary>
	/// Unlike DrawTextField, this method does not check for a page or the catalog entry before
	/// drawing.
	/// </summary>
	private void DrawFieldAppearance(PdfDictionary field, RectangleF bounds)
	{
		string content = string.Empty;
		string styleText = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfString).GetText();
		Dictionary<string, string> styles = new Dictionary<string, string>();
		// Each ';'-separated entry must contain ':'. The key is the text before the first colon,
		// and the value runs up to the next colon. An entry with no colon throws
		// IndexOutOfRangeException, and a repeated key makes Dictionary.Add throw.
		string[] entries = styleText.Split(new char[]
		{
			';'
		});
		foreach (string entry in entries)
		{
			styles.Add(entry.Split(new char[]
			{
				':'
			})[0], entry.Split(new char[]
			{
				':'
			})[1]);
		}
		string borderStyle = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfString).GetText().ToUpper();
		string text = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfString).GetText();
		PdfNumber opacity = field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfNumber;
		// The border width defaults to 1. When the border entry is an array, its third element
		// (index 2) replaces it.
		float borderWidth = 1f;
		if (field.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) && field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) is PdfArray)
		{
			PdfArray border = field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfArray;
			borderWidth = (border.ItemAt(2) as PdfNumber).FloatValue();
		}
		// Both sub-dictionaries carry the same opacity object. They are nested under two keys and
		// registered as one resource below.
		PdfDictionary strokeState = new PdfDictionary();
		PdfDictionary fillState = new PdfDictionary();
		PdfDictionary graphicsStates = new PdfDictionary();
		strokeState.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), opacity);
		fillState.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), opacity);
		graphicsStates.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), strokeState);
		graphicsStates.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), fillState);
		string colorText = styles[LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)].ToString();
		string color = string.Empty;
		// Hex colours become decimal numbers, one per pair, each followed by a separator, so
		// "#FF8000" yields 255, 128, 0. An odd digit count such as "#FFF" stops the loop at once
		// and leaves the colour empty. A value without '#' also leaves it empty.
		if (colorText[0] == '#')
		{
			colorText = colorText.Substring(1);
			while (colorText.Length > 0 && colorText.Length % 2 == 0)
			{
				color = color + Convert.ToInt32(colorText.Substring(0, 2), 16) + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
				colorText = colorText.Substring(2);
			}
		}
		ResourceDictionary2 resources = this.CollectPageResources();
		resources.AddResource(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), graphicsStates);
		// The font text is the style value up to a marker. After splitting on spaces, token 1 is
		// the font name and token 2 is the size.
		int fontEnd = styles[LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)].ToString().IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6));
		string fontText = styles[LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)].ToString().Substring(0, fontEnd);
		string fontName = fontText.Split(new char[]
		{
			' '
		})[1];
		float fontSize = 0f;
		float.TryParse(fontText.Split(new char[]
		{
			' '
		})[2], out fontSize);
		if (!string.IsNullOrEmpty(fontName))
		{
			resources.AddResource(fontName, fontName);
		}
		string borderColor = string.Empty;
		PdfArray colors;
		// The colour array may be given through a reference or directly. Any other kind falls back
		// to an empty array, which selects the fixed border colour below.
		if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) is PdfReference)
		{
			colors = (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfReference).Resolve() as PdfArray;
		}
		else if (field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) is PdfArray)
		{
			colors = field.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6)) as PdfArray;
		}
		else
		{
			colors = new PdfArray();
		}
		if (colors.Count() != 0)
		{
			// Only the first three numbers are used, so a non-empty array needs at least three
			// PdfNumber items.
			borderColor = string.Concat(new object[] { (colors.ItemAt(0) as PdfNumber).FloatValue(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), (colors.ItemAt(1) as PdfNumber).FloatValue(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), (colors.ItemAt(2) as PdfNumber).FloatValue() });
		}
		else
		{
			borderColor = LanvoDex.Actions.PdfNamedAction.DecodeString("󔪡", 6);
		}
		// Two rectangles are written: the full bounds, then one inset by half the border width.
		// Bounds of 0,0,100,20 with width 2 give an inset rectangle of 1,1,98,18.
		content = string.Concat(new object[] { LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), borderStyle, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), borderWidth, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
		content = string.Concat(new object[] { content, bounds.X, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Y, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Width, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Height, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
		content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) + borderColor + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
		content = string.Concat(new object[] { content, bounds.X + borderWidth / 2f, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Y + borderWidth / 2f, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Width - borderWidth, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Height - borderWidth, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
		// The text starts 2 units in from the left and one font size below the top. With Y = 0,
		// height 20 and size 12, that is y = 8.
		content = string.Concat(new object[] { content, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), color, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.X + 2f, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), bounds.Y + bounds.Height - fontSize, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
		content = string.Concat(new object[] { content, fontName, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), fontSize, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
		string[] words = text.Split(new char[]
		{
			' '
		});
		string measured = string.Empty;
		string line = string.Empty;
		SizeF size = new SizeF(0f, 0f);
		Font font = new Font(fontName, fontSize);
		// measured collects words until its width exceeds the bounds. The line before the
		// overflowing word is then written, advancing by -size.Height, and measured restarts with
		// that word.
		foreach (string word in words)
		{
			measured = measured + word + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
			size = this.CurrentGraphics().MeasureString(measured, font, PointF.Empty, new StringFormat(StringFormat.GenericTypographic)
			{
				FormatFlags = StringFormatFlags.MeasureTrailingSpaces
			});
			if (size.Width > bounds.Width)
			{
				content = string.Concat(new object[] { content, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), line, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), -size.Height, LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) });
				measured = word + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
				line = string.Empty;
			}
			// The word that overflowed becomes the first word of the new line.
			line = line + word + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
		}
		// The last pending text is written with its final character removed, which is the
		// separator added after the last word.
		content = content + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6) + measured.Substring(0, measured.Length - 1) + LanvoDex.Actions.PdfNamedAction.DecodeString("", 6);
		// No transform is applied here, so the child draws in the current coordinate space.
		GraphicsState state = this.CurrentGraphics().Save();
		ByteContentStream stream = new ByteContentStream(Encoding.Default.GetBytes(content));
		ContentRenderer renderer = new ContentRenderer(stream.ParseOperations(), resources, graphics, page, false, resources);
		renderer.EndRender();
		renderer.Render(RectangleF.Empty);
		this.CurrentGraphics().Restore(state);
		renderer.Dispose();
	}

	/// <summary>
	/// Takes the text before the first occurrence of the marker and keeps it from the last '/'
	/// onward, then splits it on spaces. A prefix of "0 g /F1 12" returns "/F1" and "12". Without a
	/// '/', the whole prefix is split. If the marker is absent, Substring throws.
	/// </summary>
	private string[] ParseAppearanceString(string appearance)
	{
		string text = appearance.Substring(0, appearance.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17)));
		int start = text.LastIndexOf('/');
		if (start == -1)
		{
			start = 0;
		}
		text = text.Substring(start, text.Length - start);
		return text.Split(new char[]
		{
			' '
		});
	}
}
