/*
 * Writes a section document's footnote and endnote numbering options as XML through the shared
 * xmlWriter, and files header/footer objects by type and string key. Each options writer opens a
 * wrapper element, writes the number format, writes a restart element when the restart rule calls
 * for one, writes the start number, then closes the wrapper. The footnote path also calls
 * WriteFootnoteProperties between the format and the restart step. Every inner value goes out as
 * an empty element with one attribute, built by WriteValueElement.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class sprọ : IDisposable
	{
		private void WriteEndnoteOptions(Section A_0)
		{
			xmlWriter.WriteStartElement("w:endnoteNumberingStart", "endnoteStart");
			// Passing false makes WriteNoteNumberFormat read the endnote options instead of the
			// footnote options.
			WriteNoteNumberFormat(A_0, false);
			if (A_0.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				WriteValueElement("w:endnoteNumberingStart", "endnoteStart");
			}
			string localName = "w:endnoteNumberingStart";
			int startNumber = A_0.Document.EndnoteOptions.StartNumber;
			// For example, a StartNumber of 3 is written as the attribute value "3".
			WriteValueElement(localName, startNumber.ToString());
			xmlWriter.WriteEndElement();
		}

		private void WriteFootnoteOptions(Section A_0)
		{
			xmlWriter.WriteStartElement("w:footnoteNumberingStart", "footnoteStart");
			WriteNoteNumberFormat(A_0, true);
			WriteFootnoteProperties();
			// Both restart rules write the same element, and any other rule writes nothing here.
			if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
			{
				WriteValueElement("w:footnoteNumberingStart", "footnoteStart");
			}
			else if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				WriteValueElement("w:footnoteNumberingStart", "footnoteStart");
			}
			string localName = "w:footnoteNumberingStart";
			int startNumber = A_0.Document.FootnoteOptions.StartNumber;
			WriteValueElement(localName, startNumber.ToString());
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element named A_0 with a single attribute whose value is A_1.
		/// </summary>
		private void WriteValueElement(string A_0, string A_1)
		{
			xmlWriter.WriteStartElement(A_0, "Type");
			xmlWriter.WriteAttributeString("Type", "Type", "Type", A_1);
			xmlWriter.WriteEndElement();
		}

		private void WriteNoteNumberFormat(Section A_0, bool A_1)
		{
			FootEndnoteNumberFormat numberFormat;
			if (A_1)
			{
				numberFormat = A_0.Document.FootnoteOptions.NumberFormat;
			}
			else
			{
				numberFormat = A_0.Document.EndnoteOptions.NumberFormat;
			}
			FootEndnoteNumberFormat footEndnoteNumberFormat = numberFormat;
			// Any format outside these five cases writes no numFmt element at all.
			switch (footEndnoteNumberFormat)
			{
			case FootEndnoteNumberFormat.LowerCaseRoman:
				WriteValueElement("w:numFmt", "lowerRoman");
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				WriteValueElement("w:numFmt", "upperLetter");
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				WriteValueElement("w:numFmt", "lowerLetter");
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				WriteValueElement("w:numFmt", "upperRoman");
				break;
			case FootEndnoteNumberFormat.Arabic:
				WriteValueElement("w:numFmt", "decimal");
				break;
			}
		}

		private void RegisterHeaderFooter(HeaderFooter A_0, HeaderFooterType A_1, string A_2)
		{
			// The inner dictionary for a header/footer type is created the first time that type is
			// registered.
			if (!ᝌ().ContainsKey(A_1))
			{
				Dictionary<string, HeaderFooter> dictionary = new Dictionary<string, HeaderFooter>();
				ᝌ().Add(A_1, dictionary);
			}
			// Dictionary.Add throws ArgumentException if A_2 is already registered under this
			// type.
			ᝌ()[A_1].Add(A_2, A_0);
		}
	}
}
