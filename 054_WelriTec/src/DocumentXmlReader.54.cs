/*
 * Reads attributes of the element at the XmlReader's current position and maps their string values
 * onto a section's PageSetup, or onto the document's or last section's footnote and endnote
 * options. Each method fetches an attribute by local name and namespace, compares it against a
 * fixed set of strings in order, and assigns the matching enum or number. Length attributes go
 * through ReadLengthAttribute, whose float.MaxValue result is treated as "absent".
 * ReadFootnoteEndnoteRestart with isSection set writes to document.LastSection, so the section
 * being read must already be the document's last one.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Globalization;
using System.Xml;

internal partial class DocumentXmlReader : IDisposable
{
	/// <summary>
	/// isSection picks the last section's options over the document-wide ones, and isFootnote picks
	/// footnote over endnote options in the second and third branches; the first matched value sets
	/// the footnote options whatever isFootnote is.
	/// </summary>
	private void ReadFootnoteEndnoteRestart(XmlReader reader, bool isFootnote, bool isSection)
	{
		int key = 2;
		string value = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// A missing or empty attribute leaves both rules untouched, and so does any value that
		// matches none of the three comparisons.
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		if (value == ClipboardData.b("\0", key))
		{
			if (isSection)
			{
				document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
			}
			else
			{
				document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
			}
		}
		else if (value == ClipboardData.b("\0", key))
		{
			if (isFootnote)
			{
				if (isSection)
				{
					document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
				}
				else
				{
					document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
				}
			}
			else if (isSection)
			{
				document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
			}
			else
			{
				document.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
			}
		}
		else if (value == ClipboardData.b("\0", key))
		{
			if (isFootnote)
			{
				if (isSection)
				{
					document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
				}
				else
				{
					document.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
				}
			}
			else if (isSection)
			{
				document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
			}
			else
			{
				document.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
			}
		}
	}

	private void ReadPageNumbering(XmlReader reader, Section section)
	{
		int key = 8;
		string format = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// A format matching none of the five strings leaves the existing PageNumberStyle in place.
		if (!string.IsNullOrEmpty(format))
		{
			if (format == ClipboardData.b("\0", key))
			{
				section.PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
			}
			else if (format == ClipboardData.b("\0", key))
			{
				section.PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
			}
			else if (format == ClipboardData.b("\0", key))
			{
				section.PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
			}
			else if (format == ClipboardData.b("\0", key))
			{
				section.PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
			}
			else if (format == ClipboardData.b("\0", key))
			{
				section.PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
			}
		}
		string start = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// The presence of a start value is what turns on RestartPageNumbering. int.Parse here uses
		// the current culture and throws on a non-integer value.
		if (!string.IsNullOrEmpty(start))
		{
			section.PageSetup.RestartPageNumbering = true;
			section.PageSetup.PageStartingNumber = int.Parse(start);
		}
	}

	private void ReadTextDirection(XmlReader reader, IDocumentObject owner)
	{
		int key = 16;
		string value = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// Only a missing attribute returns early. An empty or unrecognised value falls through to
		// the final else and becomes LeftToRight.
		if (value == null)
		{
			return;
		}
		// owner must be a Section: the as cast yields null otherwise, and the first assignment
		// below would throw a NullReferenceException.
		Section section = owner as Section;
		if (value == ClipboardData.b("\0", key))
		{
			section.TextDirection = TextDirection.LeftToRightRotated;
		}
		else if (value == ClipboardData.b("\0", key))
		{
			section.TextDirection = TextDirection.TopToBottom;
		}
		else if (value == ClipboardData.b("\0", key))
		{
			section.TextDirection = TextDirection.TopToBottomRotated;
		}
		else if (value == ClipboardData.b("\0", key))
		{
			section.TextDirection = TextDirection.RightToLeft;
		}
		else if (value == ClipboardData.b("\0", key))
		{
			section.TextDirection = TextDirection.RightToLeftRotated;
		}
		else
		{
			section.TextDirection = TextDirection.LeftToRight;
		}
	}

	private void ReadLineNumbering(XmlReader reader, Section section)
	{
		int key = 5;
		PageSetup pageSetup = section.PageSetup;
		// Line numbering is switched on as soon as this runs, even when none of the attributes
		// below is present.
		pageSetup.HasLineNumbering = true;
		string attribute = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		if (attribute != null)
		{
			pageSetup.LineNumberingStep = int.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
		attribute = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		if (attribute != null)
		{
			// The stored start value is one more than the attribute, so an attribute of 0 gives a
			// LineNumberingStartValue of 1 and 4 gives 5.
			pageSetup.LineNumberingStartValue = int.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1;
		}
		float distance = ReadLengthAttribute(reader, ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// float.MaxValue is the "attribute absent" result, so an absent distance keeps the
		// previous setting.
		if (distance != float.MaxValue)
		{
			pageSetup.LineNumberingDistanceFromText = distance;
		}
		attribute = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// Without a restart attribute the existing LineNumberingRestartMode stays, and an
		// unrecognised value likewise changes nothing.
		if (attribute == null)
		{
			return;
		}
		if (attribute == ClipboardData.b("\0", key))
		{
			pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
		}
		else if (attribute == ClipboardData.b("\0", key))
		{
			pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartSection;
		}
		else if (attribute == ClipboardData.b("\0", key))
		{
			pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
		}
	}

	private void ReadVerticalAlignment(XmlReader reader, Section section)
	{
		int key = 6;
		string attribute = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// A missing attribute or one matching none of the four strings leaves VerticalAlignment
		// unchanged.
		if (attribute == null)
		{
			return;
		}
		if (attribute == ClipboardData.b("\0", key))
		{
			section.PageSetup.VerticalAlignment = PageAlignment.Top;
		}
		else if (attribute == ClipboardData.b("\0", key))
		{
			section.PageSetup.VerticalAlignment = PageAlignment.Middle;
		}
		else if (attribute == ClipboardData.b("\0", key))
		{
			section.PageSetup.VerticalAlignment = PageAlignment.Justified;
		}
		else if (attribute == ClipboardData.b("\0", key))
		{
			section.PageSetup.VerticalAlignment = PageAlignment.Bottom;
		}
	}

	private void ReadGridPitch(XmlReader reader, Section section)
	{
		int key = 3;
		float linePitch = ReadLengthAttribute(reader, ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// When the pitch is absent the method returns before the type is read, so a type attribute
		// on its own is ignored.
		if (linePitch == float.MaxValue)
		{
			return;
		}
		section.PageSetup.LinePitch = linePitch;
		string type = reader.GetAttribute(ClipboardData.b("\0", key), ClipboardData.b("\0", key));
		// A present but unrecognised type keeps the previous PitchType while the new LinePitch is
		// still applied.
		if (type == null)
		{
			return;
		}
		if (type == ClipboardData.b("\0", key))
		{
			section.PageSetup.PitchType = GridPitchType.LinesOnly;
		}
		else if (type == ClipboardData.b("\0", key))
		{
			section.PageSetup.PitchType = GridPitchType.CharsAndLine;
		}
		else if (type == ClipboardData.b("\0", key))
		{
			section.PageSetup.PitchType = GridPitchType.SnapToChars;
		}
	}
}
