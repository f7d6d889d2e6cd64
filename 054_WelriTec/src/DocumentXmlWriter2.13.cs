/*
 * Builds pieces of w:-prefixed markup for export: border attribute text appended to a
 * StringBuilder, character-format elements and raw text sent to the shared xmlWriter, saved
 * images, and style-name strings. Border output runs from AppendBorders through
 * AppendBorderIfChanged and HasBorderChanged into AppendBorderAttributes, which names styles with
 * GetBorderStyleName. Style chains are gathered by CollectStyleNames, then reversed and cleaned by
 * NormalizeStyleName and SanitizeIdentifier. SaveImage uses the isEmbeddedStyle and basePath
 * fields to choose between ResourceStreams and a file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal partial class DocumentXmlWriter2
{
	private void AppendBorderAttributes(string tagName, WelriTec.Formatting.Border target, System.Text.StringBuilder sb, bool defaultWidth)
	{
		// A Cleared border adds nothing at all, not even a nil value.
		if (target.BorderType == WelriTec.Documents.BorderStyle.Cleared)
		{
			return;
		}
		// An empty color leads to an empty m:val entry, but only for borders that have a visible
		// style.
		if (target.Color != System.Drawing.Color.Empty)
		{
			sb.Append(" " + tagName + " " + "w:color=\"" + this.ColorToHex(target.Color) + "\" ");
		}
		else if (target.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			sb.Append(" " + tagName + " " + "m:val=\"" + "\" ");
		}
		if (target.BorderType == WelriTec.Documents.BorderStyle.None)
		{
			sb.Append(" " + tagName + " " + "x:val=\"nil\"" + " ");
		}
		else
		{
			sb.Append(" " + tagName + " " + "x:val=\"" + this.GetBorderStyleName(target.BorderType) + "\" ");
		}
		if (target.LineWidth > 0)
		{
			string width;
			// When defaultWidth is false, the width is scaled by 2.5 and truncated to tenths. For
			// example, a LineWidth of 1.5 becomes 37.5, then the int 37, then "3.7".
			if (defaultWidth)
				width = System.Xml.XmlConvert.ToString(target.LineWidth);
			else
				width = System.Xml.XmlConvert.ToString((int)(target.LineWidth * 25f) / 10f);

			sb.Append(" " + tagName + " " + "w:w=\"" + width + "\" ");
		}
		// Spacing is written only when it is positive, so a zero or negative Space adds nothing.
		if (target.Space > 0)
		{
			sb.Append(" " + tagName + " " + "w:space=\"" + System.Xml.XmlConvert.ToString(target.Space) + "\" ");
		}
	}

	private void AppendBorders(WelriTec.Documents.Borders target, WelriTec.Documents.Borders defaults, System.Text.StringBuilder sb)
	{
		// Sides are always written in top, left, right, bottom order.
		this.AppendBorderIfChanged("w:top", target.Top, defaults.Top, sb);
		this.AppendBorderIfChanged("w:left", target.Left, defaults.Left, sb);
		this.AppendBorderIfChanged("w:right", target.Right, defaults.Right, sb);
		this.AppendBorderIfChanged("w:bottom", target.Bottom, defaults.Bottom, sb);
	}

	private void AppendBorderIfChanged(string tagName, WelriTec.Formatting.Border target, WelriTec.Formatting.Border defaults, System.Text.StringBuilder sb)
	{
		// Target and defaults can be the same object. In that case no comparison is made, and a
		// "none" entry is added for each property that is unset.
		if (object.ReferenceEquals(defaults, target))
		{
			if (target.BorderType == WelriTec.Documents.BorderStyle.None && !target.HasNoneStyle)
				sb.Append(" " + tagName + "w:val=\"none\"" + " ");
			if (target.LineWidth == 0)
				sb.Append(" " + tagName + "m:val=\"none\"" + " ");
			if (target.Color == System.Drawing.Color.Empty)
				sb.Append(" " + tagName + "w:val=\"none\"" + " ");
		}
		else if (this.HasBorderChanged(defaults, target))
		{
			// When HasBorderChanged is true, the full attribute set is written through
			// AppendBorderAttributes, with the width left unscaled.
			this.AppendBorderAttributes(tagName, defaults, sb, true);
		}
	}

	/// <summary>
	/// Returns false when the first argument is None, or when the second is neither None nor
	/// Single. Otherwise it compares style and width. For example, Single width 1 against Single
	/// width 2 gives true.
	/// </summary>
	private bool HasBorderChanged(WelriTec.Formatting.Border target, WelriTec.Formatting.Border border)
	{
		if (target.BorderType == WelriTec.Documents.BorderStyle.None && target.HasNoneStyle)
			return false;
		if (border.BorderType != WelriTec.Documents.BorderStyle.None && border.BorderType != WelriTec.Documents.BorderStyle.Single)
			return false;
		if (target.BorderType == WelriTec.Documents.BorderStyle.None)
			return false;
		return border.BorderType != target.BorderType
				|| border.LineWidth != target.LineWidth;
	}

	private string GetBorderStyleName(WelriTec.Documents.BorderStyle value)
	{
		// Every listed style maps to "single", and so does any value the switch does not list.
		// Only Outset, Inset, Emboss3D and Engrave3D get their own names.
		switch (value)
		{
			case WelriTec.Documents.BorderStyle.None:
			case WelriTec.Documents.BorderStyle.Single:
			case WelriTec.Documents.BorderStyle.Thick:
			case WelriTec.Documents.BorderStyle.Double:
			case WelriTec.Documents.BorderStyle.Hairline:
			case WelriTec.Documents.BorderStyle.Dot:
			case WelriTec.Documents.BorderStyle.DashLargeGap:
			case WelriTec.Documents.BorderStyle.DotDash:
			case WelriTec.Documents.BorderStyle.DotDotDash:
			case WelriTec.Documents.BorderStyle.Triple:
			case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
			case WelriTec.Documents.BorderStyle.ThinThinSmallGap:
			case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
			case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
			case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
			case WelriTec.Documents.BorderStyle.ThickThickThinMediumGap:
			case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
			case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
			case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
			case WelriTec.Documents.BorderStyle.Wave:
			case WelriTec.Documents.BorderStyle.DoubleWave:
			case WelriTec.Documents.BorderStyle.DashSmallGap:
			case WelriTec.Documents.BorderStyle.DashDotStroker:
				return "single" ;
			case WelriTec.Documents.BorderStyle.Outset:
				return "outset" ;
			case WelriTec.Documents.BorderStyle.Inset:
				return "inset" ;
			case WelriTec.Documents.BorderStyle.Emboss3D:
				return "emboss3D";
			case WelriTec.Documents.BorderStyle.Engrave3D:
				return "engrave3D";
		}
		return "single" ;
	}

	private string EncodeSpaces(string content)
	{
		char[] arry = new char[content.Length];
		arry = content.ToCharArray();
		char previous = '\0';
		int position = 0;
		for (int index = 0; index < arry.Length; ++index)
		{
			// The previous character is read from the array of the unmodified input, so runs of
			// spaces are detected even after content has been edited.
			if (index >= 1)
				previous = arry[index - 1];
			char c = arry[index];
			if (previous == ' ' && c == ' ')
			{
				content = content.Remove(position, 1);
				content = content.Insert(position, " ");
				position += 6;
			}
			else
			{
				++position;
			}
		}
		return content;
	}

	private string NormalizeStyleName(string str)
	{
		// Trims, then sanitizes, then removes the first character of a "unique" prefix. For
		// example, " unique x " becomes "unique-x" and then "nique-x".
		str = str.Trim();
		str = SanitizeIdentifier(str);
		if (str.StartsWith("unique"))
			str = str.Remove(0, 1);
		return str;
	}

	private string SanitizeIdentifier(string str)
	{
		int i = 0;
		int length = str.Length;
		while (i < length)
		{
			if (str[i] == '-' || char.IsLetterOrDigit(str[i]))
				i++;
			else
			{
				// Replace changes every occurrence of the offending character, not just this one.
				// The length stays the same, so the loop bound is still valid. For example, "a
				// b.c" becomes "a-b-c".
				str = str.Replace(str[i], '-');
				i++;
			}
		}
		return str;

	}

	private void SaveImage(System.Drawing.Image image, string imgname, int w, int h, bool isMetafile, System.Drawing.Imaging.ImageFormat format)
	{
		System.Drawing.Image img = null;
		System.Drawing.Bitmap dest = null;
		if (image == null) return;
		img = (System.Drawing.Image)image.Clone();
		dest = null;
		if (isMetafile)
		{
			// isMetafile must be true only for a Metafile. Otherwise emf is null and GetBounds
			// throws.
			System.Drawing.Imaging.Metafile emf = image as System.Drawing.Imaging.Metafile;
			System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Display;
			System.Drawing.RectangleF bounds = emf.GetBounds(ref unit);
			// The bitmap size comes from the metafile bounds rounded up, so w and h are ignored on
			// this path.
			System.Drawing.Size size = System.Drawing.Size.Ceiling(bounds.Size);
			dest = new System.Drawing.Bitmap(size.Width, size.Height);
			dest.SetResolution(emf.HorizontalResolution, emf.VerticalResolution);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dest))
			{
				g.DrawImageUnscaled(emf, System.Drawing.Point.Empty);
			}
			// When isEmbeddedStyle is set, the image is kept in memory under imgname. Otherwise it
			// is written to basePath plus imgname.
			if (isEmbeddedStyle)
			{
				System.IO.MemoryStream mem = new System.IO.MemoryStream();
				dest.Save(mem, format);
				this.ResourceStreams.Add(imgname, mem);
			}
			else
			{
				dest.Save(basePath + imgname, format);
			}
			return;
		}
		if (isEmbeddedStyle)
		{
			System.IO.MemoryStream mem = new System.IO.MemoryStream();
			img.Save(mem, format);
			this.ResourceStreams.Add(imgname, mem);
		}
		else
		{
			// Only a non-metafile image saved to disk is rescaled to w by h. An embedded one keeps
			// its original size.
			dest = new System.Drawing.Bitmap(img, w, h);
			dest.Save(basePath + imgname, format);
		}
	}

	private void WriteCharacterFormat(WelriTec.Formatting.CharacterFormat formatting)
	{
		this.xmlWriter.WriteStartElement("w:rPr");
		string props = this.ToCssStyle(formatting);
		// The attribute has to be written before any raw content, because XmlWriter rejects
		// attributes once element content has started.
		if (props.Length > 0)
		{
			this.xmlWriter.WriteAttributeString("w:rsidR", props);
		}
		this.xmlWriter.WriteRaw("<w:szCs w:val=\"20\"/></w:rPr>");
		this.xmlWriter.WriteEndElement();
	}

	private void WriteEscapedText(string rtfdata)
	{
		// Input made only of whitespace and longer than two characters is written raw, with no
		// replacements.
		if (rtfdata.Trim().Length == 0 && rtfdata.Length > 2)
		{
			rtfdata = rtfdata.Replace("rPr", "rPr");
			this.xmlWriter.WriteRaw(rtfdata);
			return;
		}
		// The capacity is set to 1.75 times the input length to leave room for the text to grow
		// during replacement.
		System.Text.StringBuilder sb1 = new System.Text.StringBuilder(rtfdata, (int)(rtfdata.Length * 1.75));
		var sb2 = sb1.Replace("", "rStyle12");
		sb2 = sb2.Replace("", "rStyle13");
		sb2 = sb2.Replace("", "rStyle12");
		sb2 = sb2.Replace("", "w:rStyle12");
		char c = '\u001E';
		// Each of the two control characters is replaced by two spaces.
		var sb3 = sb2.Replace(c.ToString(), "  ");
		char ch = '\u001F';
		rtfdata = sb3.Replace(ch.ToString(), "  ").ToString();
		this.xmlWriter.WriteRaw(rtfdata);
	}

	private string CreateIndentString()
	{
		int index = 0;
		string content = string.Empty;
		// Repeats "w:" 14 times, so the result is always 28 characters.
		while (index < 14)
		{
			content += "w:";
			index++;
		}

		return content;
	}

	private string BuildStyleChainString(WelriTec.Documents.Style style, WelriTec.Document sourceDoc)
	{
		List<string> moinStyles = new List<string>();
		string excStyleName = string.Empty;
		if (style != null)
		{
			// The starting style is always added, even if its name begins with "unique". Only its
			// bases are filtered.
			moinStyles.Add(style.Name);
			this.CollectStyleNames(style.BaseStyle as WelriTec.Documents.Style, moinStyles, sourceDoc);
			// The list is read backwards, so the base-most style comes first. For example, Heading
			// based on Normal gives "Normal", then "w:", then "Heading". A null style gives an
			// empty string.
			for (int count = moinStyles.Count - 1; count >= 0; --count)
			{
				excStyleName += NormalizeStyleName(moinStyles[count]);
				if (count > 0)
					excStyleName += "w:";
			}
		}

		return excStyleName;
	}

	private void CollectStyleNames(WelriTec.Documents.Style style, List<string> moinStyles, WelriTec.Document sourceDoc)
	{
		// Recursion stops at a null base, a StyleDocId of 0, or a name starting with "unique". It
		// ends only if the BaseStyle chain reaches one of these cases.
		if (style == null)
			return;
		if (style.StyleDocId == 0)
			return;
		if (style.Name.StartsWith("unique"))
			return;
		moinStyles.Add(style.Name);
		if (style.BaseStyle != null)
		{
			this.CollectStyleNames(style.BaseStyle as WelriTec.Documents.Style, moinStyles, sourceDoc);
		}
	}
}
