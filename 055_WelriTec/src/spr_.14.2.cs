/*
 * Writes paragraph frame settings and borders as w-prefixed XML elements through the shared
 * xmlWriter. WriteFrameFormat opens one framePr element, adds an attribute for each frame property
 * the format explicitly holds, and closes it. WriteBorderElement writes one self-contained border
 * element whose name the caller supplies.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

partial class sprố
{
	#region Frame format
	/// <summary>
	/// An attribute is added only when its HasValue check passes, so an unset property is left out
	/// rather than written with a default. The element is always opened and closed, even when it
	/// gets no attributes.
	/// </summary>
	void WriteFrameFormat(ParagraphFormat format, bool is_PPr_RPr)
	{
		string hAnchor = null;
		string type = null;
		FrameTextWrap textWrap = FrameTextWrap.Auto;

		xmlWriter.WriteStartElement("framePr", "w");

		// Normal maps to "drop", and every other position except None maps to "margin".
		if (format.HasValue(1440) && format.DropCapPosition != DropCapPosition.None)
		{
			string dropCap;
			switch (format.DropCapPosition)
			{
				case DropCapPosition.Normal: dropCap = "drop"; break;
				default: dropCap = "margin"; break;
			}
			xmlWriter.WriteAttributeString("w", "dropCap", null, dropCap);
		}

		// The lines attribute is written only when more than one line is dropped.
		if (format.HasValue(1450) && format.DropCapLinesToDrop > 1)
		{
			xmlWriter.WriteAttributeString("w", "lines", null, format.DropCapLinesToDrop.ToString());
		}

		if (format.HasValue(72))
		{
			FrameVertAnchor anchor = (FrameVertAnchor)format.FrameVerticalPos;
			xmlWriter.WriteAttributeString("w", "vAnchor", null, anchor.ToString().ToLower());
			hAnchor = null;
			// A zero horizontal position is written as "text" instead of through the enum name.
			if (format.FrameHorizontalPos != 0)
			{
				hAnchor = ((FrameHorzAnchor)format.FrameHorizontalPos).ToString().ToLower();
			}
			else
			{
				hAnchor = "text";
			}
			xmlWriter.WriteAttributeString("w", "hAnchor", null, hAnchor);
		}

		if (format.HasValue(73))
		{
			// These listed values are cast to a named alignment and written as xAlign. Any other
			// value is a position, so FrameX 360 gives x="360" via FormatWholeNumber.
			if (format.FrameX == 0 || format.FrameX == -4 || format.FrameX == -8 || format.FrameX == -12 || format.FrameX == -16)
			{
				PageNumberAlignment xorientation = (PageNumberAlignment)format.FrameX;
				xmlWriter.WriteAttributeString("w", "xAlign", null, xorientation.ToString().ToLower());
			}
			else
			{
				xmlWriter.WriteAttributeString("w", "x", null, FormatWholeNumber(format.FrameX));
			}
		}

		if (format.HasValue(74))
		{
			if (format.FrameY == 0 || format.FrameY == -4 || format.FrameY == -8 || format.FrameY == -12 || format.FrameY == -16 || format.FrameY == -20)
			{
				FrameVerticalAlign yorientation = (FrameVerticalAlign)format.FrameY;
				xmlWriter.WriteAttributeString("w", "yAlign", null, yorientation.ToString().ToLower());
			}
			else
			{
				xmlWriter.WriteAttributeString("w", "y", null, FormatWholeNumber(format.FrameY));
			}
		}

		if (format.HasValue(76) && format.FrameWidth != 0)
		{
			xmlWriter.WriteAttributeString("w", "w", null, FormatWholeNumber(format.FrameWidth));
		}

		if (format.HasValue(77) && format.FrameHeight != 0)
		{
			// The top bit marks an at-least height and the low 15 bits hold the size. So 0x8000 |
			// 240 writes h="240" with no hRule, while plain 240 also adds hRule="exact".
			ushort frameHeight = (ushort)format.FrameHeight;
			bool atLeast = ((frameHeight & 0x8000) != 0);
			float frameHeightFloat = (frameHeight & 0x7FFF);
			xmlWriter.WriteAttributeString("w", "h", null, FormatWholeNumber(frameHeightFloat));
			if (!atLeast)
			{
				xmlWriter.WriteAttributeString("w", "hRule", null, "exact");
			}
		}

		type = string.Empty;
		textWrap = format.FrameWrapType;
		switch (textWrap)
		{
			case FrameTextWrap.Auto: type = "auto"; break;
			case FrameTextWrap.NotBeside: type = "notBeside"; break;
			case FrameTextWrap.Around: type = "around"; break;
			case FrameTextWrap.None: type = "none"; break;
			case FrameTextWrap.Tight: type = "tight"; break;
			case FrameTextWrap.Through: type = "through"; break;
		}

		// Tight is never written. A wrap value outside the listed cases leaves type empty, so no
		// wrap attribute appears.
		if (!string.IsNullOrEmpty(type) && type != "tight")
		{
			xmlWriter.WriteAttributeString("wrap", "w", type);
		}

		if (format.HasValue(83))
		{
			xmlWriter.WriteAttributeString("w", "hSpace", null, FormatWholeNumber(format.FrameHorizontalDistanceFromText));
		}
		if (format.HasValue(84))
		{
			xmlWriter.WriteAttributeString("w", "vSpace", null, FormatWholeNumber(format.FrameVerticalDistanceFromText));
		}

		if (format.HasValue(91))
		{
			xmlWriter.WriteAttributeString("w", "anchorLock", null, format.FrameAnchorLock ? "1" : "0");
		}

		xmlWriter.WriteEndElement();
	}
	#endregion

	#region Border
	void WriteBorderElement(Border border, string element, int tventhsOfAPoint)
	{
		BorderStyle bs = border.BorderType;

		// The line width is scaled by the caller's multiplier and truncated toward zero, so
		// LineWidth 0.5 with a multiplier of 8 gives sz="4".
		int sz = (int)(border.LineWidth * tventhsOfAPoint);
		float space = border.Space;

		// A cleared border is written as val="nil" alone, with no size, space or color.
		if (bs == BorderStyle.Cleared)
		{
			xmlWriter.WriteStartElement(element, "w");
			xmlWriter.WriteAttributeString("w", "val", null, "nil");
			xmlWriter.WriteEndElement();
			return;
		}

		xmlWriter.WriteStartElement(element, "w");
		xmlWriter.WriteAttributeString("w", "val", null, GetBorderStyleName(bs));
		xmlWriter.WriteAttributeString("sz", "w", sz.ToString());
		xmlWriter.WriteAttributeString("space", "w", space.ToString());
		Color color = border.Color;
		// An empty color also falls to the else branch and is written as auto.
		if (!color.IsEmpty && border.Color != Color.Black) // Black is written as auto
			xmlWriter.WriteAttributeString("color", "w", ColorToHexString(border.Color));
		else
		{
			xmlWriter.WriteAttributeString("color", "w", "auto");
		}
		if (border.Shadow)
			xmlWriter.WriteAttributeString("shadow", "w", "1");

		xmlWriter.WriteEndElement();
	}
	#endregion
}
