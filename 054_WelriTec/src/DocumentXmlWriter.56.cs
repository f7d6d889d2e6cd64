/*
 * Serializes a document's page setup and section settings into XML through the shared xmlWriter
 * field, each method writing one element and its attributes. Lengths are multiplied by 20 and
 * rounded before they are written. WriteSection takes footnote and endnote options from the given
 * section or, when the section is null, from msg, and passes the non-default ones to
 * WriteNoteOptions. WriteNoteOptions then writes position, numbering and restart children inside a
 * note element.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WritePageMargins(PageSetup pageSetup)
	{
		int intVar;
		xmlWriter.WriteStartElement("", "");
		// Each margin is multiplied by 20 and rounded to the nearest integer, so a top margin of
		// 36.03 gives 720.6 and writes 721. The order of these writes (top, right, bottom, left,
		// the two distances, gutter) sets the attribute order.
		intVar = (int)Math.Round(pageSetup.Margins.Top * 20f);
		xmlWriter.WriteAttributeString("", "", intVar.ToString());
		intVar = (int)Math.Round(pageSetup.Margins.Right * 20f);
		xmlWriter.WriteAttributeString("", "", intVar.ToString());
		intVar = (int)Math.Round(pageSetup.Margins.Bottom * 20f);
		xmlWriter.WriteAttributeString("", "", intVar.ToString());
		intVar = (int)Math.Round(pageSetup.Margins.Left * 20f);
		xmlWriter.WriteAttributeString("", "", intVar.ToString());
		// A negative footer or header distance is skipped, so its attribute appears only for zero
		// or positive values. These distances go through FloatToRoundedString instead of an int
		// cast.
		if (pageSetup.FooterDistance >= 0f)
		{
			xmlWriter.WriteAttributeString("", "", FloatToRoundedString(pageSetup.FooterDistance * 20f));
		}
		if (pageSetup.HeaderDistance >= 0f)
		{
			xmlWriter.WriteAttributeString("", "", FloatToRoundedString(pageSetup.HeaderDistance * 20f));
		}
		intVar = (int)Math.Round(pageSetup.Margins.Gutter * 20f);
		xmlWriter.WriteAttributeString("", "", intVar.ToString());
		xmlWriter.WriteEndElement();
	}

	private void WritePageSize(PageSetup pageSetup)
	{
		xmlWriter.WriteStartElement("", "");
		// Width and height are scaled by 20 like the margins. Landscape adds one more attribute,
		// while portrait writes none.
		SizeF pageSize = pageSetup.PageSize;
		xmlWriter.WriteAttributeString("", "", FloatToRoundedString(pageSize.Width * 20f));
		pageSize = pageSetup.PageSize;
		xmlWriter.WriteAttributeString("", "", FloatToRoundedString(pageSize.Height * 20f));
		if (pageSetup.Orientation == PageOrientation.Landscape)
		{
			xmlWriter.WriteAttributeString("", "", "");
		}
		xmlWriter.WriteEndElement();
	}

	private void WritePageNumbering(PageSetup pageSetup)
	{
		xmlWriter.WriteStartElement("", "");
		string str = FormatPageNumberStyle(pageSetup.PageNumberStyle);
		xmlWriter.WriteAttributeString("", "", str);
		// The starting number is written only when numbering restarts, so a PageStartingNumber on
		// a setup without a restart is dropped.
		if (pageSetup.RestartPageNumbering)
		{
			int pageStartingNumber = pageSetup.PageStartingNumber;
			xmlWriter.WriteAttributeString("", "", pageStartingNumber.ToString());
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteLineNumbering(PageSetup pageSetup)
	{
		// The element is skipped when nothing is set. A start value counts here only together with
		// a nonzero step, so a start of 5 with a step of 0 and no other setting writes nothing.
		bool hasSettings = pageSetup.HasLineNumbering
			|| pageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None
			|| (pageSetup.LineNumberingStartValue != 0 && pageSetup.LineNumberingStep != 0)
			|| pageSetup.LineNumberingDistanceFromText != 0f;
		if (!hasSettings)
		{
			return;
		}
		xmlWriter.WriteStartElement("", "");
		int intVar;
		if (pageSetup.LineNumberingStartValue != 0)
		{
			// The stored start value is written less one, so a start of 1 writes 0.
			intVar = pageSetup.LineNumberingStartValue - 1;
			xmlWriter.WriteAttributeString("", "", intVar.ToString());
		}
		if (pageSetup.LineNumberingDistanceFromText != 0f)
		{
			xmlWriter.WriteAttributeString("", "", FloatToRoundedString(pageSetup.LineNumberingDistanceFromText * 20f));
		}
		if (pageSetup.LineNumberingStep != 0)
		{
			intVar = pageSetup.LineNumberingStep;
			xmlWriter.WriteAttributeString("", "", intVar.ToString());
		}
		// None, or any value not listed, adds no restart attribute.
		switch (pageSetup.LineNumberingRestartMode)
		{
			case LineNumberingRestartMode.RestartPage:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			case LineNumberingRestartMode.RestartSection:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			case LineNumberingRestartMode.Continuous:
				xmlWriter.WriteAttributeString("", "", "");
				break;
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteSectionBreak(SectionBreakType breakType)
	{
		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteAttributeString("", "", "", GetSectionBreakValue(breakType));
		xmlWriter.WriteEndElement();
	}

	private string GetSectionBreakValue(SectionBreakType breakType)
	{
		// Any break type not listed, including values outside the enum, falls to the default
		// value.
		switch (breakType)
		{
			case SectionBreakType.NewColumn:
				return "";
			case SectionBreakType.NewPage:
				return "";
			case SectionBreakType.EvenPage:
				return "";
			case SectionBreakType.Oddpage:
				return "";
			default:
				return "";
		}
	}

	private void WriteSection(Section section, bool isLast)
	{
		FootEndnoteOptions footEndnoteOptions = null;
		FootEndnoteOptions footEndnoteOptions2 = null;
		bool flag = false;
		// A null section means the options held on msg are used instead.
		if (section != null)
		{
			footEndnoteOptions = section.FootnoteOptions;
			footEndnoteOptions2 = section.EndnoteOptions;
			flag = true;
		}
		else
		{
			footEndnoteOptions = msg.FootnoteOptions;
			footEndnoteOptions2 = msg.EndnoteOptions;
			flag = false;
		}
		// Only the section path clears the two pending fields and returns early, while the msg
		// path leaves them unchanged.
		if (flag)
		{
			if (!footEndnoteOptions.IsDefault)
			{
				WriteNoteOptions(footEndnoteOptions);
			}
			endnotesPending = false;
			if (!footEndnoteOptions2.IsDefault)
			{
				WriteNoteOptions(footEndnoteOptions2);
			}
			footnotesPending = false;
			return;
		}
		if (!footEndnoteOptions.IsDefault)
		{
			WriteNoteOptions(footEndnoteOptions);
		}
		if (!footEndnoteOptions2.IsDefault)
		{
			WriteNoteOptions(footEndnoteOptions2);
		}
	}

	private void WriteNoteOptions(FootEndnoteOptions options)
	{
		// Null options write nothing. An OptionsType other than Footnote or Endnote also writes
		// nothing, since the switch has no default.
		if (options == null)
		{
			return;
		}
		switch (options.OptionsType)
		{
			// Both note kinds write the same three children in the same order: position,
			// numbering, then restart.
			case FootnoteType.Footnote:
				xmlWriter.WriteStartElement("", "");
				WriteFootnotePosition(options);
				WriteFootEndnoteNumbering(options);
				WriteFootnoteRestart(options);
				xmlWriter.WriteEndElement();
				break;
			case FootnoteType.Endnote:
				xmlWriter.WriteStartElement("", "");
				WriteFootnotePosition(options);
				WriteFootEndnoteNumbering(options);
				WriteFootnoteRestart(options);
				xmlWriter.WriteEndElement();
				break;
		}
	}
}
