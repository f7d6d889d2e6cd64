/*
 * Handles the text-drawing and Type 3 font steps of content-stream operator processing.
 * ParseArguments reads a width and a resource name from an operand list and passes the entry found
 * by LookupResource to hcp().almk. RenderText joins the operands, takes the current entry from
 * hcp().almm(), attaches CreateType3Graphics and ExtractEntries to it as callbacks, and hands the
 * decoded text to DrawGlyphRun. DrawGlyphRun measures the run and moves the text position by the
 * computed offset. ExtractEntries and ExtractDictionary turn PDF dictionaries into string-keyed
 * maps, resolving references one level deep.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial class ContentStreamOperators : ContentOperatorBase, IDisposable
{
	private void ParseArguments(string[] arguments)
	{
		// The last operand is the width, parsed with float.Parse in the current culture, so a
		// non-numeric operand throws.
		LineWidth = float.Parse(arguments[arguments.Length - 1]);
		// A zero width becomes 0.001, so almk never receives zero; for example, "0" is passed on
		// as 0.001.
		if (LineWidth == 0f)
		{
			LineWidth = 0.001f;
		}
		ResourceName = arguments[arguments.Length - 2].Replace(PdfNamedAction.b("𮅔屖᠘ⱛ嵞惠Ἢ˪馬观⒮残櫰᭲䭴䵶Ẹ★ⱼ社", 2), "");
		hcp().almk(this.LookupResource(ResourceName), LineWidth);
	}

	private DisposableEntry LookupResource(string name)
	{
		DisposableEntry result = null;
		// The suffixed key is tried before the plain name, so when both exist the suffixed entry
		// wins.
		string suffixedName = name + PdfNamedAction.b("𮅔屖᠘ⱛ嵞惠Ἢ˪馬观⒮残珰ᥲṴⱶ", 15);
		if (Resources.anet(suffixedName))
		{
			result = (Resources.aneu(suffixedName) as DisposableEntry);
		}
		else if (Resources.anet(name))
		{
			result = (Resources.aneu(name) as DisposableEntry);
		}
		// sxv(0f) runs on whichever entry was found; if neither key exists, null is returned.
		if (result != null)
		{
			result.sxv(0f);
		}
		return result;
	}

	private void RenderText(string[] operands, string operatorName)
	{
		Type3Font type3Font = null;
		// Operands are joined with no separator; for example, ["Ab","c"] becomes "Abc".
		string text = string.Join("", operands);
		DisposableEntry entry = hcp().almm().__n624b60c58c9d8bfb6ff1886c() as DisposableEntry;
		if (entry == null)
		{
			return;
		}
		if (!entry.syt())
		{
			text = entry.syb(text);
		}
		entry.sxv(0f);
		// The callbacks are attached before sya and DrawGlyphRun run, so they are in place for
		// this draw.
		entry.swk = CreateType3Graphics;
		entry.swl = ExtractEntries;
		string decodedText = string.Empty;
		// Non-Type 3 fonts, and any font in outline mode, are decoded and drawn directly, skipping
		// the fom/fon bracket and the clipMatrix update.
		if (!(entry.swv is Type3Font) || UseOutlineMode)
		{
			decodedText = entry.sya(this, operatorName, text);
			this.DrawGlyphRun(operatorName, entry, decodedText, IsTransformDirty);
			return;
		}
		// A clipMatrix left by an earlier Type 3 run is turned into font settings and applied
		// before this run is drawn.
		if (!IsSuppressed && clipMatrix != null)
		{
			FontSettings settings = GraphicsFactory.alme(clipMatrix.Elements[0], clipMatrix.Elements[1], clipMatrix.Elements[2], clipMatrix.Elements[3], clipMatrix.OffsetX, clipMatrix.OffsetY, LayerType.PS);
			hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n7902699be42c8a8e46fbbb45(settings);
		}
		type3Font = (entry.swv as Type3Font);
		try
		{
			type3Font.fom();
			decodedText = entry.sya(this, operatorName, text);
			this.DrawGlyphRun(operatorName, entry, decodedText, IsTransformDirty);
			if (BaseTransform != null && type3Font != null && type3Font.fnx != null)
			{
				float[] elements = BaseTransform.Elements;
				// The new clipMatrix keeps BaseTransform's linear part and Y offset and shifts X;
				// for example, elements[0]=2, fnx.OffsetX=5, factor 1 and OffsetX 10 give 10 +
				// 2*5*1 = 20.
				clipMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], BaseTransform.OffsetX + elements[0] * type3Font.fnx.OffsetX * __n19581e27de7ced00ff1ce50b(), BaseTransform.OffsetY);
			}
		}
		finally
		{
			// fon runs in finally, so it pairs with fom even when decoding or drawing throws.
			type3Font.fon();
		}
	}

	public Type3FontGraphics CreateType3Graphics(IEnabledCheck glyphStream, PdfDictionary fontDictionary, Matrix fontMatrix, Type3FontGraphics graphics, ref float width)
	{
		// Invisible and clip-only modes return before the try block, so almu is never called for
		// them.
		if (hcp().almj().__n39fa9ec190eee7b6f4dff110().__nb7a56873cd771f2c446d369b() == TextRenderingMode.Invisible)
		{
			return null;
		}
		if (hcp().almj().__n39fa9ec190eee7b6f4dff110().__nb7a56873cd771f2c446d369b() == TextRenderingMode.AddPathToClipping)
		{
			return null;
		}
		try
		{
			hcp().almj().__na68b412c4282555f15546cf6();
			hcp().almj().__nf5ca38f748a1d6eaf726b8a4(hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n4fc82b26aecb47d2868c4efb(), hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n6b51d431df5d7f141cbececc(), hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n3fdba35f04dc8c462986c992(), hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n8527a891e224136950ff32ca(), hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b(), hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__nb17ef6d19c7a5b1ee83b907c());
			// The font matrix is used only when the dictionary holds an array under that key; its
			// first five elements are scaled by the same factor and the sixth is set to 0.
			if (fontMatrix != null && fontDictionary.jrd(PdfNamedAction.b("᥀塂憄怆Ὂᰴ᝶數Ὢ䵴䭖㥸Ḻ漾᱀⥂⍄⭆", 1)) is PdfArray)
			{
				float[] elements = fontMatrix.Elements;
				hcp().almj().__nf5ca38f748a1d6eaf726b8a4(elements[0] * (float)hcp().almj().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf(), elements[1] * (float)hcp().almj().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf(), elements[2] * (float)hcp().almj().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf(), elements[3] * (float)hcp().almj().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf(), elements[4] * (float)hcp().almj().__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf(), 0f);
			}
			ResourceStore resourceStore = new ResourceStore();
			ContentStream contentStream = glyphStream as ContentStream;
			// The glyph stream must be a ContentStream for these calls to work.
			contentStream.snw();
			ContentParser contentParser = new ContentParser(contentStream.snq().ToArray());
			ContentStreamOperators glyphOperators = new ContentStreamOperators(contentParser.arof(), resourceStore, hcp(), hcw(), false, resourceStore);
			glyphOperators.ApplyDefaultColor();
		}
		finally
		{
			// almu runs in finally, so it follows __na68b412c4282555f15546cf6 even when parsing
			// throws.
			hcp().almu();
		}
		// Every path returns null, and width is never assigned.
		return null;
	}

	internal FontCache ResolveFontCache()
	{
		// Returns null if any link from Context to the document is missing.
		if (Context == null || Context.Page() == null || Context.Page().Document == null)
		{
			return null;
		}
		return Context.Page().Document.DocumentFontCache;
	}

	private void DrawGlyphRun(string operatorName, DisposableEntry entry, string encodedText, bool useFontHeight)
	{
		// Type 3 fonts outside outline mode are passed straight to syn, and no metrics or position
		// offset are applied.
		if (entry.swv is Type3Font && !UseOutlineMode)
		{
			entry.syn(encodedText);
			return;
		}
		if (!hcp().almn())
		{
			return;
		}
		string text = hcp().almn() ? entry.sya(entry.sxy(encodedText), string.Empty, true) : encodedText;
		double advance;
		double unusedValue;
		Segment[] segments;
		bool hasExplicitWidth;
		entry.sya(this, entry.sxy(encodedText), hcp().almm().__n785f3ec7eb32f30b90cd0fcf(), out advance, out unusedValue, out segments, out hasExplicitWidth);
		// When swz or sxa is missing, fallbacks are tried in order; the last one uses a fixed
		// value.
		if (entry.swz == null || entry.sxa == null)
		{
			if (!entry.syt())
			{
				entry.sxp(entry.syc());
			}
			else if (entry.swv.GetRenderTTFont() != null)
			{
				entry.sya(ResolveFontCache());
			}
			else if (entry.sxp(entry.syc()) == null)
			{
				entry.sxp(PdfNamedAction.b("", 8));
			}
		}
		double scale = hcp().almm().__n785f3ec7eb32f30b90cd0fcf();
		entry.sya(entry.sxy(text), encodedText, ResolveFontCache());
		// The height is used only when the caller passes true; RenderText passes IsTransformDirty.
		float height = useFontHeight ? entry.sxr() : 0f;
		TextMetrics metrics = GraphicsFactory.alme(hcp().almj(), text, segments, entry.sxa as FontDescriptor, advance, scale, (double)height, hasExplicitWidth, ResolveFontCache(), UseOutlineMode);
		hcp().almj().__nf5ca38f748a1d6eaf726b8a4(metrics);
		float offsetX = 0f;
		float offsetY = 0f;
		// Without an explicit width, the offset is vertical: one metric value minus the other.
		if (!hasExplicitWidth)
		{
			offsetY = (float)metrics.__n4523540f1504cd17100c4835().__n670671cd97404156226e5079() - (float)metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a();
		}
		else
		{
			double totalWidth = metrics.__n4523540f1504cd17100c4835().__n5f9c4ab08cac7457e9111a30();
			if (totalWidth != 0.0)
			{
				// With a nonzero total width, the horizontal offset is that total minus the same
				// subtracted metric.
				offsetX = (float)(totalWidth - metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a());
			}
			else
			{
				PDFFontViewer fontViewer = entry.swv;
				if (fontViewer is Type0Font)
				{
					// For a Type0 font, widths come from its first descendant font; a font that is
					// not an OutlineFont leaves the sum at 0.
					fontViewer = (fontViewer as Type0Font).GetDescendantFont(0);
				}
				float glyphWidth = 0f;
				OutlineFont outlineFont = fontViewer as OutlineFont;
				if (outlineFont != null)
				{
					foreach (char c in text)
					{
						glyphWidth += outlineFont.GetWidth(c, c.ToString());
					}
				}
				// For example, glyph widths 500 and 500 give 1000*0.68 = 680 before the metric is
				// subtracted.
				offsetX = (float)(glyphWidth * 0.68 - metrics.__n4523540f1504cd17100c4835().__ne29c9c180c6279b0b02abd6a());
			}
		}
		hcp().almj().__n39fa9ec190eee7b6f4dff110().__n59e19706d51d39f66711c265().__n7902699be42c8a8e46fbbb45(offsetX, offsetY);
	}

	private Dictionary<string, object> ExtractEntries(PdfDictionary source, string key)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if (source == null)
		{
			return dictionary;
		}
		IEnabledCheck value = source.jrd(key);
		if (value == null)
		{
			return dictionary;
		}
		PdfDictionary pdfDictionary = value as PdfDictionary;
		// A reference is resolved once; if the target is not a dictionary, an empty map is
		// returned.
		if (value as PdfReference != null)
		{
			pdfDictionary = ((value as PdfReference).alhl() as PdfDictionary);
		}
		if (pdfDictionary == null)
		{
			return dictionary;
		}
		foreach (KeyValuePair<PdfName, IEnabledCheck> item in pdfDictionary.jrn())
		{
			// Values that are references are stored as their resolved targets, resolved one level
			// only.
			if (item.Value as PdfReference != null)
			{
				dictionary.Add(item.Key.adly(), (item.Value as PdfReference).alhl());
			}
			else
			{
				dictionary.Add(item.Key.adly(), item.Value);
			}
		}
		return dictionary;
	}

	private Dictionary<string, object> ExtractDictionary(PdfDictionary source)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Does the same as ExtractEntries without the key lookup; a null source gives an empty
		// map.
		if (source != null)
		{
			foreach (KeyValuePair<PdfName, IEnabledCheck> item in source.jrn())
			{
				if (item.Value as PdfReference != null)
				{
					dictionary.Add(item.Key.adly(), (item.Value as PdfReference).alhl());
				}
				else
				{
					dictionary.Add(item.Key.adly(), item.Value);
				}
			}
		}
		return dictionary;
	}
}
