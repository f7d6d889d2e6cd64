/*
 * Splits a string of inline markup into styled text runs and lays them out on one line, starting
 * from a given point. ParseHtml walks the string, sending plain text through SetTagType,
 * ApplyTagStyle and Advance, and handing each segment that starts with '<' to ParseTag, which
 * consumes the tag, its text and its closing tag. ApplyTagStyle and SetFont swap the run's font
 * for a resized or restyled copy. Advance stamps each run's position and moves X right by the
 * measured width, so runs sit end to end with Y never changing. All runs collect in one static
 * list that every call clears and returns.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal class HtmlTextParser
{
	/// <summary>
	/// Shared by every call: ParseHtml clears and returns this same instance, so a list a caller
	/// keeps is emptied and refilled by the next parse.
	/// </summary>
	private static List<HtmlTextRun> runs = new List<HtmlTextRun>();

	internal static List<HtmlTextRun> ParseHtml(string html, PointF currentPoint, PdfFontBase font)
	{
		HtmlTextRun run = null;
		HtmlTextParser.runs.Clear();
		html = html.Trim();
		int index = 0;
		do
		{
			// The loop stops once no '<' remains; the remaining text becomes the last run on that
			// pass.
			index = html.IndexOf('<');
			if (index == 0)
			{
				// Tag segments add their own run inside ParseTag, and the continue goes to the
				// while test, which passes because index is 0.
				currentPoint = HtmlTextParser.ParseTag(ref html, index, currentPoint, font);
				continue;
			}
			run = new HtmlTextRun();
			HtmlTextParser.SetTagType(run, "<text>");
			run.Font = font;
			HtmlTextParser.ApplyTagStyle(run);
			// A positive index means text runs up to the next tag; -1 means the rest of the string
			// is text.
			if (index > 0)
			{
				run.Text = html.Substring(0, index);
			}
			else
			{
				run.Text = html;
			}
			currentPoint = HtmlTextParser.Advance(run, currentPoint);
			HtmlTextParser.runs.Add(run);
			if (index > 0)
			{
				// A run ending in a space gets an extra gap, measured with that run's font, before
				// the next run.
				if (run.Text != null && run.Text.Length > 0 && run.Text[run.Text.Length - 1] == ' ')
				{
					currentPoint.X += run.Font.MeasureString("<text>").Width;
				}
				html = html.Substring(index, html.Length - index);
			}
		}
		while (index >= 0);
		return HtmlTextParser.runs;
	}

	/// <summary>
	/// Consumes one tag, its text and its closing tag from html, returning the X after the text.
	/// Example: "&lt;b&gt;Hi&lt;/b&gt; rest" gives end 3, text "Hi", closing slice "&lt;/b&gt;"
	/// split on '&lt;' and '&gt;' into "/b", then "b"; html is left as " rest".
	/// </summary>
	private static PointF ParseTag(ref string html, int index, PointF currentPoint, PdfFontBase font)
	{
		bool nested = false;
		HtmlTextRun run = new HtmlTextRun();
		int end = html.IndexOf('>') + 1;
		string tag = html.Substring(index, end);
		HtmlTextParser.SetTagType(run, tag);
		html = html.Substring(end, html.Length - end);
		index = html.IndexOf('<');
		// With no '<' after the opening tag, the rest of the string is returned unread and no run
		// is added.
		if (index < 0)
		{
			return currentPoint;
		}
		// A second tag directly after the first counts as nesting; both closing tags are skipped
		// below.
		if (index == 0)
		{
			nested = true;
			Tags_Type outerType = run.TagType;
			end = html.IndexOf('>') + 1;
			tag = html.Substring(index, end);
			HtmlTextParser.SetTagType(run, tag);
			html = html.Substring(end, html.Length - end);
			index = html.IndexOf('<');
			string combined = outerType.ToString() + run.TagType.ToString();
			if (combined == "<text>")
			{
				run.TagType = Tags_Type.bi;
			}
		}
		run.Text = html.Substring(0, index);
		run.Font = font;
		HtmlTextParser.ApplyTagStyle(run);
		currentPoint = HtmlTextParser.Advance(run, currentPoint);
		end = html.IndexOf('>') + 1;
		char[] separator = new char[2]
		{
			'<',
			'>'
		};
		// Element [1] of the split is the tag name between '<' and '>'; the slash is removed next.
		string closingTag = html.Substring(index, end - index).Split(separator)[1];
		closingTag = closingTag.Replace("/", "");
		if (closingTag != run.TagType.ToString() && !nested)
		{
			end = 0;
		}
		if (nested)
		{
			html = html.Substring(end, html.Length - end);
			end = html.IndexOf('>') + 1;
		}
		// When end is 0, the point is reset to PointF.Empty and the run is dropped.
		if (end == 0)
		{
			currentPoint = PointF.Empty;
		}
		else
		{
			HtmlTextParser.runs.Add(run);
		}
		html = html.Substring(end, html.Length - end);
		return currentPoint;
	}

	private static void SetTagType(HtmlTextRun run, string tag)
	{
		tag = tag.Trim(new char[] { '<', '>', ' ' });
		switch (tag.ToLower())
		{
		case "<text>":
			run.TagType = Tags_Type.text;
			break;
		case "<l>":
			run.TagType = Tags_Type.label;
			break;
		case "<a>":
			run.TagType = Tags_Type.a;
			break;
		case "<ls>":
			run.TagType = Tags_Type.h1;
			break;
		case "<mp>":
			run.TagType = Tags_Type.h2;
			break;
		case "<xl>":
			run.TagType = Tags_Type.h3;
			break;
		case "<ys>":
			run.TagType = Tags_Type.h4;
			break;
		case "<yl>":
			run.TagType = Tags_Type.h5;
			break;
		case "<xs>":
			run.TagType = Tags_Type.h6;
			break;
		case "<xls>":
			run.TagType = Tags_Type.p;
			break;
		case "<b>":
			run.TagType = Tags_Type.b;
			break;
		case "<bn>":
			run.TagType = Tags_Type.b;
			break;
		case "<em>":
			run.TagType = Tags_Type.em;
			break;
		case "<i>":
			run.TagType = Tags_Type.i;
			break;
		case "<small>":
			run.TagType = Tags_Type.small;
			break;
		case "<strong>":
			run.TagType = Tags_Type.strong;
			break;
		}
	}

	/// <summary>
	/// A size of 0 keeps the current font size; text and label runs keep the font unchanged.
	/// </summary>
	private static void ApplyTagStyle(HtmlTextRun run)
	{
		Tags_Type tagType = run.TagType;
		switch (tagType)
		{
		case Tags_Type.text:
		case Tags_Type.label:
			break;
		case Tags_Type.a:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Underline);
			break;
		case Tags_Type.h1:
			HtmlTextParser.SetFont(run, 32f, FontStyle.Bold);
			break;
		case Tags_Type.h2:
			HtmlTextParser.SetFont(run, 23f, FontStyle.Bold);
			break;
		case Tags_Type.h3:
			HtmlTextParser.SetFont(run, 19f, FontStyle.Bold);
			break;
		case Tags_Type.h4:
			HtmlTextParser.SetFont(run, 15f, FontStyle.Bold);
			break;
		case Tags_Type.h5:
			HtmlTextParser.SetFont(run, 13f, FontStyle.Bold);
			break;
		case Tags_Type.h6:
			HtmlTextParser.SetFont(run, 11f, FontStyle.Bold);
			break;
		case Tags_Type.p:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Regular);
			break;
		case Tags_Type.b:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Bold);
			break;
		case Tags_Type.u:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Underline);
			break;
		case Tags_Type.big:
			HtmlTextParser.SetFont(run, 17f, FontStyle.Bold);
			break;
		case Tags_Type.em:
			HtmlTextParser.SetFont(run, 16f, FontStyle.Regular);
			break;
		case Tags_Type.i:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Italic);
			break;
		case Tags_Type.small:
			HtmlTextParser.SetFont(run, 12f, FontStyle.Regular);
			break;
		case Tags_Type.strong:
			HtmlTextParser.SetFont(run, 16f, FontStyle.Bold);
			break;
		case Tags_Type.bi:
			HtmlTextParser.SetFont(run, 0f, FontStyle.Bold | FontStyle.Italic);
			break;
		}
	}

	/// <summary>
	/// Builds a new font of the same family; for PdfFont and PdfCjkStandardFont only a single Bold,
	/// Italic or Underline style changes it, so other styles leave those fonts as they were.
	/// </summary>
	private static void SetFont(HtmlTextRun run, float size, FontStyle style)
	{
		if (run.Font is LanvoDex.Graphics.PdfTrueTypeFont)
		{
			LanvoDex.Graphics.PdfTrueTypeFont pdfTrueTypeFont = run.Font as LanvoDex.Graphics.PdfTrueTypeFont;
			if (size == 0f)
			{
				size = pdfTrueTypeFont.Size;
			}
			// FontFile is used when it is set; otherwise the font's Name is used.
			if (string.IsNullOrEmpty(pdfTrueTypeFont.FontFile))
			{
				run.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new Font(pdfTrueTypeFont.Name, size, style), true);
			}
			else
			{
				run.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new Font(pdfTrueTypeFont.FontFile, size, style), true);
			}
		}
		if (run.Font is PdfFont)
		{
			PdfFont pdfFont = run.Font as PdfFont;
			if (size == 0f)
			{
				size = pdfFont.Size;
			}
			switch (style)
			{
			case FontStyle.Bold:
				run.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Bold);
				break;
			case FontStyle.Italic:
				run.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Italic);
				break;
			case FontStyle.Underline:
				run.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Underline);
				break;
			}
		}
		if (run.Font is PdfCjkStandardFont)
		{
			PdfCjkStandardFont pdfCjkStandardFont = run.Font as PdfCjkStandardFont;
			if (size == 0f)
			{
				size = pdfCjkStandardFont.Size;
			}
			switch (style)
			{
			case FontStyle.Bold:
				run.Font = new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Bold);
				break;
			case FontStyle.Italic:
				run.Font = new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Italic);
				break;
			case FontStyle.Underline:
				run.Font = new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Underline);
				break;
			}
		}
	}

	/// <summary>
	/// Records the run's start point, then returns the point moved right by the text width.
	/// </summary>
	private static PointF Advance(HtmlTextRun run, PointF point)
	{
		run.Position = point;
		SizeF sizeF = run.Font.MeasureString(run.Text);
		point = new PointF(point.X + sizeF.Width, point.Y);
		return point;
	}
}
