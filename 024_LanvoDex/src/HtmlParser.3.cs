/*
 * Turns a string of simple inline tags into HtmlRun pieces placed left to right from a start
 * point. ParseHtml emits the text before a tag itself and passes each tag to ParseTag, which
 * consumes one or two opening tags, their text and the closing tag. Each run's font comes from its
 * tag through SetTagType, ApplyTagFont and SetFont, and PlaceRun advances X by the run's measured
 * width.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class HtmlParser
{
	/// <summary>
	/// This static list is shared: ParseHtml clears and returns it, so a result the caller keeps
	/// changes on the next call.
	/// </summary>
	private static List<HtmlRun> runs = new List<HtmlRun>();

	internal static List<HtmlRun> ParseHtml(string html, PointF position, PdfFontBase font)
	{
		runs.Clear();
		html = html.Trim();
		int index = 0;
		do
		{
			// The string is consumed from the front: "<b>Hi</b> there" takes one ParseTag pass,
			// then no '<' remains and " there" becomes the last run. Empty input gives one run
			// with empty text.
			index = html.IndexOf('<');
			if (index == 0)
			{
				position = ParseTag(ref html, index, position, font);
				continue;
			}
			HtmlRun run = new HtmlRun();
			SetTagType(run, PdfNamedAction.b("", 11));
			run.llh(font);
			ApplyTagFont(run);
			// When no tag is left, the rest of the string becomes the run and the loop ends.
			if (index > 0)
			{
				run.llh(html.Substring(0, index));
			}
			else
			{
				run.llh(html);
			}
			position = PlaceRun(run, position);
			runs.Add(run);
			if (index > 0)
			{
				// A trailing space before a tag advances X by the width of the PdfNamedAction
				// string measured in this run's font.
				if (run.lli() != null && run.lli().Length > 0 && run.lli()[run.lli().Length - 1] == ' ')
				{
					position.X += run.llj().MeasureString(PdfNamedAction.b("", 11)).Width;
				}
				html = html.Substring(index, html.Length - index);
			}
		}
		while (index >= 0);
		return runs;
	}

	private static PointF ParseTag(ref string html, int start, PointF position, PdfFontBase font)
	{
		bool nested = false;
		HtmlRun run = new HtmlRun();
		// The method is called with start 0, so end is also the tag's length including its
		// brackets.
		int end = html.IndexOf('>') + 1;
		string tag = html.Substring(start, end);
		SetTagType(run, tag);
		html = html.Substring(end, html.Length - end);
		start = html.IndexOf('<');
		// No closing tag follows, so the remaining text stays in html for ParseHtml to emit as a
		// plain run.
		if (start < 0)
		{
			return position;
		}
		// For back-to-back tags the run takes the inner tag's type, and it becomes bold-italic
		// when both type names joined equal the PdfNamedAction string.
		if (start == 0)
		{
			nested = true;
			Tags_Type outerType = run.llh();
			end = html.IndexOf('>') + 1;
			tag = html.Substring(start, end);
			SetTagType(run, tag);
			html = html.Substring(end, html.Length - end);
			start = html.IndexOf('<');
			string combined = outerType.ToString() + run.llh().ToString();
			if (combined == PdfNamedAction.b("", 16) || combined == PdfNamedAction.b("", 16))
			{
				run.llh(Tags_Type.bi);
			}
		}
		// For nested tags start is -1 when no '<' follows, and this Substring throws.
		run.llh(html.Substring(0, start));
		run.llh(font);
		ApplyTagFont(run);
		position = PlaceRun(run, position);
		end = html.IndexOf('>') + 1;
		// The first '>' ends the closing tag: for "Hi</b>", Split yields "/b" at index 1, which is
		// trimmed to "b".
		string closingTag = html.Substring(start, end - start).Split('<', '>')[1];
		closingTag = closingTag.Replace("/", "");
		// Only a single tag checks its closing name. A mismatch leaves the text in html, resets
		// position to PointF.Empty and drops the run.
		if (closingTag != run.llh().ToString() && !nested)
		{
			end = 0;
		}
		// Nested runs consume two closing tags without checking their names.
		if (nested)
		{
			html = html.Substring(end, html.Length - end);
			end = html.IndexOf('>') + 1;
		}
		if (end == 0)
		{
			position = PointF.Empty;
		}
		else
		{
			runs.Add(run);
		}
		html = html.Substring(end, html.Length - end);
		return position;
	}

	private static void SetTagType(HtmlRun run, string tag)
	{
		// Matching ignores case. Closing tags and unknown names hit no case and leave the type
		// unchanged.
		tag = tag.Trim('<', '>', ' ');
		switch (tag.ToLower())
		{
		case "text":
			run.llh(Tags_Type.text);
			break;
		case "label":
			run.llh(Tags_Type.label);
			break;
		case "a":
			run.llh(Tags_Type.a);
			break;
		case "h1":
			run.llh(Tags_Type.h1);
			break;
		case "h2":
			run.llh(Tags_Type.h2);
			break;
		case "h3":
			run.llh(Tags_Type.h3);
			break;
		case "h4":
			run.llh(Tags_Type.h4);
			break;
		case "h5":
			run.llh(Tags_Type.h5);
			break;
		case "h6":
			run.llh(Tags_Type.h6);
			break;
		case "p":
			run.llh(Tags_Type.p);
			break;
		case "b":
			run.llh(Tags_Type.b);
			break;
		case "u":
			run.llh(Tags_Type.b);
			break;
		case "big":
			run.llh(Tags_Type.em);
			break;
		case "em":
			run.llh(Tags_Type.i);
			break;
		case "i":
			run.llh(Tags_Type.small);
			break;
		case "strong":
			run.llh(Tags_Type.strong);
			break;
		}
	}

	private static void ApplyTagFont(HtmlRun run)
	{
		// A size of 0 keeps the current size, and text and label keep the font as it is.
		switch (run.llh())
		{
		case Tags_Type.text:
		case Tags_Type.label:
			break;
		case Tags_Type.a:
			SetFont(run, 0f, FontStyle.Underline);
			break;
		case Tags_Type.h1:
			SetFont(run, 32f, FontStyle.Bold);
			break;
		case Tags_Type.h2:
			SetFont(run, 23f, FontStyle.Bold);
			break;
		case Tags_Type.h3:
			SetFont(run, 19f, FontStyle.Bold);
			break;
		case Tags_Type.h4:
			SetFont(run, 15f, FontStyle.Bold);
			break;
		case Tags_Type.h5:
			SetFont(run, 13f, FontStyle.Bold);
			break;
		case Tags_Type.h6:
			SetFont(run, 11f, FontStyle.Bold);
			break;
		case Tags_Type.p:
			SetFont(run, 0f, FontStyle.Regular);
			break;
		case Tags_Type.b:
			SetFont(run, 0f, FontStyle.Bold);
			break;
		case Tags_Type.u:
			SetFont(run, 0f, FontStyle.Underline);
			break;
		case Tags_Type.big:
			SetFont(run, 17f, FontStyle.Bold);
			break;
		case Tags_Type.em:
			SetFont(run, 16f, FontStyle.Regular);
			break;
		case Tags_Type.i:
			SetFont(run, 0f, FontStyle.Italic);
			break;
		case Tags_Type.small:
			SetFont(run, 12f, FontStyle.Regular);
			break;
		case Tags_Type.strong:
			SetFont(run, 16f, FontStyle.Bold);
			break;
		case Tags_Type.bi:
			SetFont(run, 0f, FontStyle.Bold | FontStyle.Italic);
			break;
		}
	}

	private static void SetFont(HtmlRun run, float size, FontStyle style)
	{
		if (run.llj() is PdfTrueTypeFont)
		{
			PdfTrueTypeFont trueTypeFont = run.llj() as PdfTrueTypeFont;
			if (size == 0f)
			{
				size = trueTypeFont.Size;
			}
			if (string.IsNullOrEmpty(trueTypeFont.FontFile))
			{
				run.llh(new PdfTrueTypeFont(new Font(trueTypeFont.Name, size, style), true));
			}
			else
			{
				run.llh(new PdfTrueTypeFont(new Font(trueTypeFont.FontFile, size, style), true));
			}
		}
		if (run.llj() is PdfFont)
		{
			PdfFont standardFont = run.llj() as PdfFont;
			if (size == 0f)
			{
				size = standardFont.Size;
			}
			// Only these three styles build a new font, so Regular or Bold | Italic keep the old
			// font and its size.
			switch (style)
			{
			case FontStyle.Bold:
				run.llh(new PdfFont(standardFont.FontFamily, size, PdfFontStyle.Bold));
				break;
			case FontStyle.Italic:
				run.llh(new PdfFont(standardFont.FontFamily, size, PdfFontStyle.Italic));
				break;
			case FontStyle.Underline:
				run.llh(new PdfFont(standardFont.FontFamily, size, PdfFontStyle.Underline));
				break;
			}
		}
		if (run.llj() is PdfCjkStandardFont)
		{
			PdfCjkStandardFont cjkFont = run.llj() as PdfCjkStandardFont;
			if (size == 0f)
			{
				size = cjkFont.Size;
			}
			switch (style)
			{
			case FontStyle.Bold:
				run.llh(new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Bold));
				break;
			case FontStyle.Italic:
				run.llh(new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Italic));
				break;
			case FontStyle.Underline:
				run.llh(new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Underline));
				break;
			}
		}
	}

	private static PointF PlaceRun(HtmlRun run, PointF position)
	{
		// Y never changes, so every run lands on one line, and the returned point is where the
		// next run starts.
		run.llh(position);
		SizeF sizeF = run.llj().MeasureString(run.lli());
		position = new PointF(position.X + sizeF.Width, position.Y);
		return position;
	}
}
