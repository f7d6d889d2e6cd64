/*
 * Reads drop-cap and text-frame attributes from the XML element under the reader and copies them
 * onto a ParagraphFormat. Each method looks up attributes by local name in a namespace taken from
 * the namespaceUris map and sets only the properties whose attributes are present. Lengths go
 * through ParseLengthToTwips and are cast to short before they are stored. The methods only read
 * attributes and never move the reader, so the caller must have it positioned on the element.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// The drop-cap position is set only when the dropCap attribute is non-empty, so a missing
	/// attribute leaves the existing value unchanged.
	/// </summary>
	private void ReadDropCap(XmlReader reader, ParagraphFormat paragraphFormat)
	{
		string dropCap = reader.GetAttribute("dropCap", this.namespaceUris["dropCap"]);
		// A value matching neither the BookmarkStart.b comparison string nor "sink" sets the
		// position to None rather than being ignored.
		if (!string.IsNullOrEmpty(dropCap))
		{
			if (dropCap == BookmarkStart.b("", 16))
			{
				paragraphFormat.DropCapPosition = DropCapPosition2.Normal;
			}
			else if (dropCap == "sink")
			{
				paragraphFormat.DropCapPosition = DropCapPosition2.Margin;
			}
			else
			{
				paragraphFormat.DropCapPosition = DropCapPosition2.None;
			}
		}
		string lines = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
		// The line count is applied only together with a dropCap value, and int.Parse throws
		// FormatException on text that is not an integer.
		if (!string.IsNullOrEmpty(dropCap) && !string.IsNullOrEmpty(lines))
		{
			paragraphFormat.DropCapLinesToDrop = int.Parse(lines, NumberStyles.Integer);
		}
	}

	/// <summary>
	/// Converts width and height to twips, encodes the height rule into the stored height, and sets
	/// the rule and anchor-lock flags.
	/// </summary>
	private void ReadFrameSize(XmlReader reader, ParagraphFormat paragraphFormat)
	{
		string width = reader.GetAttribute("w", this.namespaceUris["w"]);
		if (!string.IsNullOrEmpty(width))
		{
			paragraphFormat.FrameWidth = (short)this.ParseLengthToTwips(width);
		}
		string height = reader.GetAttribute("h", this.namespaceUris["h"]);
		// Zero stands for no height, so a missing height or one that parses to zero never gets the
		// flag bit in the else branch.
		short frameHeight = 0;
		if (!string.IsNullOrEmpty(height))
		{
			frameHeight = (short)this.ParseLengthToTwips(height);
		}
		string heightRule = reader.GetAttribute("hRule", this.namespaceUris["hRule"]);
		// When hRule is absent it is null, so this test fails and a non-zero height takes the
		// flagged branch.
		if (heightRule == BookmarkStart.b("", 8) && !string.IsNullOrEmpty(height))
		{
			paragraphFormat.FrameHeight = frameHeight;
		}
		else if (frameHeight != 0)
		{
			// Bit 15 is set on the height, so 720 twips becomes 720 | 32768 = 33488, which the
			// short cast stores as -32048.
			paragraphFormat.FrameHeight = (short)(frameHeight | 32768);
		}
		// Exact is the fallback for any hRule other than "auto" or "atLeast", but it is applied
		// only when hRule is present.
		FrameSizeRule rule = FrameSizeRule.Exact;
		if (heightRule == "auto")
		{
			rule = FrameSizeRule.Auto;
		}
		else if (heightRule == "atLeast")
		{
			rule = FrameSizeRule.AtLeast;
		}
		if (!string.IsNullOrEmpty(heightRule))
		{
			paragraphFormat.FrameHeightRule = rule;
		}
		string anchorLock = reader.GetAttribute("anchorLock", this.namespaceUris["anchorLock"]);
		if (!string.IsNullOrEmpty(anchorLock))
		{
			// The flag is whatever IsKnownTableElement returns for the attribute text.
			paragraphFormat.FrameAnchorLock = this.IsKnownTableElement(anchorLock);
		}
	}

	/// <summary>
	/// Reads frame alignment, offsets, wrap type and distance from text, setting each property only
	/// when its attribute is present.
	/// </summary>
	private void ReadFrameLayout(XmlReader reader, ParagraphFormat paragraphFormat)
	{
		string horizontalAlign = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
		// The first matching branch wins, and a value that matches no branch leaves
		// FrameHorizontalPosition unchanged.
		if (!string.IsNullOrEmpty(horizontalAlign))
		{
			if (horizontalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.Right;
			}
			else if (horizontalAlign == "center")
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.Center;
			}
			else if (horizontalAlign == "inside")
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.Inside;
			}
			else if (horizontalAlign == "outside")
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.Outside;
			}
			else if (horizontalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.Left;
			}
			else if (horizontalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameHorizontalPosition = HorizontalPosition.None;
			}
		}
		string x = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
		if (!string.IsNullOrEmpty(x))
		{
			paragraphFormat.FrameX = (short)this.ParseLengthToTwips(x);
		}
		string verticalAlign = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
		// As with the horizontal value, an unmatched value leaves FrameVerticalPosition as it was.
		if (!string.IsNullOrEmpty(verticalAlign))
		{
			if (verticalAlign == "top")
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Top;
			}
			else if (verticalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Bottom;
			}
			else if (verticalAlign == "center")
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Center;
			}
			else if (verticalAlign == "inside")
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Inside;
			}
			else if (verticalAlign == "outside")
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Outside;
			}
			else if (verticalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.Inline;
			}
			else if (verticalAlign == BookmarkStart.b("", 9))
			{
				paragraphFormat.FrameVerticalPosition = VerticalPosition.None;
			}
		}
		string y = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
		if (!string.IsNullOrEmpty(y))
		{
			paragraphFormat.FrameY = (short)this.ParseLengthToTwips(y);
		}
		string wrap = reader.GetAttribute("wrap", this.namespaceUris["wrap"]);
		// A missing or unrecognised wrap value falls through every branch and leaves FrameWrapType
		// unchanged.
		if (wrap == "around")
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.Around;
		}
		else if (wrap == "tight")
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.Tight;
		}
		else if (wrap == "notBeside")
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.NotBeside;
		}
		else if (wrap == "none")
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.None;
		}
		else if (wrap == "through")
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.Through;
		}
		else if (wrap == BookmarkStart.b("", 9))
		{
			paragraphFormat.FrameWrapType = FrameTextWrap.Auto;
		}
		// Spacing from surrounding text is stored in twips, like the frame offsets above.
		string horizontalSpace = reader.GetAttribute("hSpace", this.namespaceUris["hSpace"]);
		if (!string.IsNullOrEmpty(horizontalSpace))
		{
			paragraphFormat.FrameHorizontalDistanceFromText = (short)this.ParseLengthToTwips(horizontalSpace);
		}
		string verticalSpace = reader.GetAttribute("vSpace", this.namespaceUris["vSpace"]);
		if (!string.IsNullOrEmpty(verticalSpace))
		{
			paragraphFormat.FrameVerticalDistanceFromText = (short)this.ParseLengthToTwips(verticalSpace);
		}
	}
}
