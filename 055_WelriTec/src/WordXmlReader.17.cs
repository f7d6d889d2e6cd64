/*
 * Copies drop-cap and text-frame settings from the attributes of the element the XmlReader is on
 * into a ParagraphFormat. Each method looks up attributes by name and falls back to the value
 * stored under the same key in attributeDefaults. A property is set only when its attribute yields
 * a non-empty string, so existing values survive absent input. Lengths pass through
 * ParseLengthToTwips and are narrowed to short. The X and Y attributes are read both as keyword
 * positions and, in ParseFrameWrapAndOffsets, as numeric offsets.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Any type value that matches neither keyword sets DropCapPosition to None, but a missing or
	/// empty type leaves the position unchanged.
	/// </summary>
	private void ParseDropCap(XmlReader reader, ParagraphFormat format)
	{
		string dropCapType = reader.GetAttribute("type", this.attributeDefaults["type"]);
		if (!string.IsNullOrEmpty(dropCapType))
		{
			if (dropCapType == "")
			{
				format.DropCapPosition = DropCapPosition.Normal;
			}
			else
			{
				if (dropCapType == "")
				{
					format.DropCapPosition = DropCapPosition.Margin;
				}
				else
				{
					format.DropCapPosition = DropCapPosition.None;
				}
			}
		}
		string linesToDrop = reader.GetAttribute("AboveParagraph", this.attributeDefaults["AboveParagraph"]);
		if (!string.IsNullOrEmpty(linesToDrop))
		{
			// int.Parse throws FormatException or OverflowException on text that is not a plain
			// integer in the current culture, so bad input stops the whole parse rather than being
			// skipped.
			format.DropCapLinesToDrop = int.Parse(linesToDrop, System.Globalization.NumberStyles.Integer);
		}
	}

	private void ParseFrameSize(XmlReader reader, ParagraphFormat format)
	{
		string width = reader.GetAttribute("W", this.attributeDefaults["W"]);
		if (!string.IsNullOrEmpty(width))
		{
			format.FrameWidth = (short)this.ParseLengthToTwips(width);
		}
		string height = reader.GetAttribute("Height", this.attributeDefaults["Height"]);
		// heightValue stays 0 when Height is missing or empty, so the else-if below then leaves
		// FrameHeight untouched.
		short heightValue = 0;
		if (!string.IsNullOrEmpty(height))
		{
			heightValue = (short)this.ParseLengthToTwips(height);
		}
		string heightRule = reader.GetAttribute("HeightRule", this.attributeDefaults["HeightRule"]);
		if (heightRule == "" && !string.IsNullOrEmpty(height))
		{
			format.FrameHeight = heightValue;
		}
		else if (heightValue != 0)
		{
			// ORing with short.MinValue sets the sign bit, so 360 becomes 360 | -32768 = -32408;
			// this stores a flagged height, unlike the plain copy above.
			format.FrameHeight = (short)((int)heightValue | short.MinValue);
		}
		// The rule defaults to Auto, but FrameHeightRule is assigned only when HeightRule was
		// given, so a missing rule never overwrites an existing one.
		FrameSizeRule frameSizeRule = FrameSizeRule.Auto;
		if (heightRule == "")
		{
			frameSizeRule = FrameSizeRule.Exact;
		}
		else if (heightRule == "")
		{
			frameSizeRule = FrameSizeRule.AtLeast;
		}
		if (!string.IsNullOrEmpty(heightRule))
		{
			format.FrameHeightRule = frameSizeRule;
		}
		string anchorLock = reader.GetAttribute("AnchorLock", this.attributeDefaults["AnchorLock"]);
		if (!string.IsNullOrEmpty(anchorLock))
		{
			format.FrameAnchorLock = this.IsKnownAttribute(anchorLock);
		}
	}

	private void ParseFramePosition(XmlReader reader, ParagraphFormat format)
	{
		// A value that matches no keyword falls through every branch and leaves FrameHorizontalPos
		// as it was; the vertical chain below behaves the same.
		string horizontal = reader.GetAttribute("X", this.attributeDefaults["X"]);
		if (!string.IsNullOrEmpty(horizontal))
		{
			if (horizontal == "")
			{
				format.FrameHorizontalPos = 1;
			}
			else if (horizontal == "")
			{
				format.FrameHorizontalPos = 2;
			}
			else if (horizontal == "" || horizontal == "")
			{
				format.FrameHorizontalPos = 0;
			}
		}
		string vertical = reader.GetAttribute("Y", this.attributeDefaults["Y"]);
		if (!string.IsNullOrEmpty(vertical))
		{
			if (vertical == "")
			{
				format.FrameVerticalPos = 0;
			}
			else if (vertical == "")
			{
				format.FrameVerticalPos = 1;
			}
			else if (vertical == "")
			{
				format.FrameVerticalPos = 2;
			}
		}
	}

	private void ParseFrameWrapAndOffsets(XmlReader reader, ParagraphFormat format)
	{
		// An alignment keyword stores a small negative constant in FrameX instead of a length, and
		// it takes precedence: the numeric X offset is read only when HorzAdjust is absent or
		// empty.
		string horizontalAlign = reader.GetAttribute("HorzAdjust", this.attributeDefaults["HorzAdjust"]);
		if (!string.IsNullOrEmpty(horizontalAlign))
		{
			if (horizontalAlign == "")
			{
				format.FrameX = -8;
			}
			else if (horizontalAlign == "")
			{
				format.FrameX = -4;
			}
			else if (horizontalAlign == "")
			{
				format.FrameX = -12;
			}
			else if (horizontalAlign == "")
			{
				format.FrameX = -16;
			}
			else if (horizontalAlign == "")
			{
				format.FrameX = 0;
			}
		}
		else
		{
			string horizontalOffset = reader.GetAttribute("X", this.attributeDefaults["X"]);
			if (!string.IsNullOrEmpty(horizontalOffset))
			{
				format.FrameX = (short)this.ParseLengthToTwips(horizontalOffset);
			}
		}
		string verticalAlign = reader.GetAttribute("VertAdjust", this.attributeDefaults["VertAdjust"]);
		if (!string.IsNullOrEmpty(verticalAlign))
		{
			if (verticalAlign == "")
			{
				format.FrameY = -4;
			}
			else if (verticalAlign == "")
			{
				format.FrameY = -12;
			}
			else if (verticalAlign == "")
			{
				format.FrameY = -8;
			}
			else if (verticalAlign == "")
			{
				format.FrameY = -16;
			}
			else if (verticalAlign == "")
			{
				format.FrameY = -20;
			}
			else if (verticalAlign == "")
			{
				format.FrameY = 0;
			}
		}
		else
		{
			// As with X, the Y length is used only when VertAdjust supplied nothing, so FrameY
			// never holds both an alignment code and an offset.
			string verticalOffset = reader.GetAttribute("Y", this.attributeDefaults["Y"]);
			if (!string.IsNullOrEmpty(verticalOffset))
			{
				format.FrameY = (short)this.ParseLengthToTwips(verticalOffset);
			}
		}
		string wrap = reader.GetAttribute("Wrap", this.attributeDefaults["Wrap"]);
		// Only a missing attribute skips this block; an unmatched value leaves FrameWrapType
		// unchanged.
		if (wrap != null)
		{
			if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.Around;
			}
			else if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.None;
			}
			else if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.NotBeside;
			}
			else if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.Through;
			}
			else if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.Tight;
			}
			else if (wrap == "")
			{
				format.FrameWrapType = FrameTextWrap.Auto;
			}
		}
		string horizontalSpace = reader.GetAttribute("HSpace", this.attributeDefaults["HSpace"]);
		if (!string.IsNullOrEmpty(horizontalSpace))
		{
			// Out-of-range twip values are narrowed by the short cast, like every other length in
			// these methods.
			format.FrameHorizontalDistanceFromText = (short)this.ParseLengthToTwips(horizontalSpace);
		}
		string verticalSpace = reader.GetAttribute("VSpace", this.attributeDefaults["VSpace"]);
		if (!string.IsNullOrEmpty(verticalSpace))
		{
			format.FrameVerticalDistanceFromText = (short)this.ParseLengthToTwips(verticalSpace);
		}
	}
}
