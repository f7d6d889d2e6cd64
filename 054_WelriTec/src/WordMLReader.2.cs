/*
 * Reads drop-cap and text-frame settings from the attributes of the XmlReader's current element
 * and copies them onto a ParagraphFormat. Each method fetches attributes one at a time with
 * GetAttribute, passing a local name and a namespace URI looked up in the shared attributeNames
 * table under that same name. GetAttribute does not move the reader, so these methods leave the
 * caller's position unchanged. Text values are matched against a fixed set of strings and turned
 * into enum or integer settings, while measurements go through ParseTwips2 and are cast to short.
 * A missing attribute leaves the matching ParagraphFormat property as it was.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;

internal partial class WordMLReader : IDisposable
{
	#region Methods

	/// <summary>
	/// Performes reading of paragraph drop cap settings in Reader Format.
	/// </summary>
	/// <param name="reader">XML Reader</param>
	/// <param name="paraFormat">Input paragraph format.</param>
	private void ReadDropCap(XmlReader reader, ParagraphFormat paraFormat)
	{
		string dropCapPosition;
		string linesToDrop;
		int stringKey = 17;
		// GetAttribute returns null when the attribute is absent, so the IsNullOrEmpty check below
		// skips both missing and empty values and keeps the existing DropCapPosition.
		dropCapPosition = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(dropCapPosition))
		{
			if (dropCapPosition == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.DropCapPosition = DropCapPosition.Normal;
			}
			else if (dropCapPosition == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.DropCapPosition = DropCapPosition.Margin;
			}
			else
			{
				// Any other non-empty value resets the drop cap to None rather than keeping the
				// previous position, unlike the frame readers, which ignore unknown values.
				paraFormat.DropCapPosition = DropCapPosition.None;
			}
		}
		linesToDrop = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(linesToDrop))
		{
			// int.Parse throws FormatException for text that is not a whole number and
			// OverflowException beyond Int32 range; NumberStyles.Integer allows surrounding
			// whitespace and a leading sign, so " 3 " gives 3.
			paraFormat.DropCapLinesToDrop = int.Parse(linesToDrop, NumberStyles.Integer);
		}
	}

	/// <summary>
	/// Performes reading of paragraph frame size in Reader Format.
	/// </summary>
	/// <param name="reader">XML Reader</param>
	/// <param name="paraFormat">Input paragraph format.</param>
	private void ReadFrameSize(XmlReader reader, ParagraphFormat paraFormat)
	{
		string frameHSize;
		// hSize holds the parsed height until the rule attribute is read, because the rule decides
		// how the height is stored.
		short hSize = 0;
		string vSize, hRule;
		FrameSizeRule rule = FrameSizeRule.Auto;
		string anchorLock;
		int stringKey = 4;
		// The width is written as soon as it is read, independent of the height rule.
		frameHSize = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (frameHSize != null && frameHSize != string.Empty)
		{
			paraFormat.FrameWidth = (short)ParseTwips2(frameHSize);
		}
		vSize = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (vSize != null && vSize != string.Empty)
		{
			// A missing height leaves hSize at 0, which later stops the flagged height from being
			// written.
			hSize = (short)ParseTwips2(vSize);
		}
		hRule = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		// The height is stored as-is only when the rule attribute equals one specific value and a
		// height was given. Otherwise a non-zero height is stored with bit 15 set: a parsed height
		// of 720 becomes 720 | 0x8000 = 33488, which as a short is -32048. A zero height in the
		// else case leaves FrameHeight untouched.
		if (hRule != null && hRule == BookmarkStart.b(string.Empty, stringKey) && !string.IsNullOrEmpty(vSize))
		{
			paraFormat.FrameHeight = hSize;
		}
		else if (hSize != 0)
		{
			paraFormat.FrameHeight = (short)(hSize | 0x8000);
		}
		// The rule starts at Auto, so a present but unrecognized rule value is still written as
		// Auto below, while a missing or empty one leaves FrameHeightRule as it was.
		rule = FrameSizeRule.Auto;
		if (hRule != null)
		{
			if (hRule == BookmarkStart.b(string.Empty, stringKey))
			{
				rule = FrameSizeRule.Exact;
			}
			else if (hRule == BookmarkStart.b(string.Empty, stringKey))
			{
				rule = FrameSizeRule.AtLeast;
			}
		}
		if (!string.IsNullOrEmpty(hRule))
		{
			paraFormat.FrameHeightRule = rule;
		}
		anchorLock = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(anchorLock))
		{
			// The lock flag is whatever IsKnownTableAttribute returns for the raw attribute text.
			paraFormat.FrameAnchorLock = IsKnownTableAttribute(anchorLock);
		}
	}

	/// <summary>
	/// Performes reading of paragraph frame position in Reader Format.
	/// </summary>
	/// <param name="reader">XML Reader.</param>
	/// <param name="paraFormat">Input paragraph format.</param>
	private void ReadFramePosition(XmlReader reader, ParagraphFormat paraFormat)
	{
		string vPos, hPos;
		int stringKey = 13;
		// Recognized horizontal values map to the integers 1, 2 or 0, with two different strings
		// both giving 0; any other non-empty value leaves FrameHorizontalPos unchanged.
		hPos = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(hPos))
		{
			if (hPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPos = 1;
			}
			else if (hPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPos = 2;
			}
			else if (hPos == BookmarkStart.b(string.Empty, stringKey) || hPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPos = 0;
			}
		}
		// The vertical anchor maps three strings to 0, 1 and 2 in the same way, and any other
		// value leaves FrameVerticalPos as it was.
		vPos = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(vPos))
		{
			if (vPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPos = 0;
			}
			else if (vPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPos = 1;
			}
			else if (vPos == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPos = 2;
			}
		}
	}

	/// <summary>
	/// Performes reading of paragraph frame placement and wrapping in Reader Format.
	/// </summary>
	/// <param name="reader">XML Reader.</param>
	/// <param name="paraFormat">Input paragraph format.</param>
	private void ReadFrameProperties(XmlReader reader, ParagraphFormat paraFormat)
	{
		string hAlign, frameXPos, vAlign, frameYPos, wrap, frameHSpace, frameVSpace;
		int stringKey = 16;
		// An unrecognized alignment leaves FrameHorizontalPosition as it was instead of resetting
		// it; the vertical alignment and wrap readers below follow the same rule.
		hAlign = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(hAlign))
		{
			if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.Right;
			}
			else if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.Center;
			}
			else if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.Inside;
			}
			else if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.Outside;
			}
			else if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.Left;
			}
			else if (hAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameHorizontalPosition = HorizontalPosition.None;
			}
		}
		// The X offset is read separately from the alignment, so a frame can receive both an
		// alignment and an explicit offset.
		frameXPos = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(frameXPos))
		{
			// The X offset goes through ParseTwips2 and is cast to short; the same conversion is
			// used for the Y offset and for both distances from text.
			paraFormat.FrameX = (short)ParseTwips2(frameXPos);
		}
		// Vertical alignment has seven recognized strings, each mapped to one VerticalPosition
		// member, including Inline and None.
		vAlign = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(vAlign))
		{
			if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Top;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Bottom;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Center;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Inside;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Outside;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.Inline;
			}
			else if (vAlign == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameVerticalPosition = VerticalPosition.None;
			}
		}
		frameYPos = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(frameYPos))
		{
			paraFormat.FrameY = (short)ParseTwips2(frameYPos);
		}
		// The wrap value is tested only against null, so an empty attribute still runs through the
		// comparisons and changes FrameWrapType only if it matches one of them.
		wrap = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (wrap != null)
		{
			if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.Around;
			}
			else if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.None;
			}
			else if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.NotBeside;
			}
			else if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.Through;
			}
			else if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.Tight;
			}
			else if (wrap == BookmarkStart.b(string.Empty, stringKey))
			{
				paraFormat.FrameWrapType = FrameTextWrap.Auto;
			}
		}
		// Horizontal and vertical distances from text are read independently, so either may be set
		// without the other.
		frameHSpace = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(frameHSpace))
		{
			paraFormat.FrameHorizontalDistanceFromText = (short)ParseTwips2(frameHSpace);
		}
		frameVSpace = reader.GetAttribute(BookmarkStart.b(string.Empty, stringKey), attributeNames[BookmarkStart.b(string.Empty, stringKey)]);
		if (!string.IsNullOrEmpty(frameVSpace))
		{
			paraFormat.FrameVerticalDistanceFromText = (short)ParseTwips2(frameVSpace);
		}
	}

	#endregion
}
