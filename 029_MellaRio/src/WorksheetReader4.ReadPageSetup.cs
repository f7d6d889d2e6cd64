/*
 * Reads page setup, autofilter names, defined names and cell comments from SpreadsheetML-style XML
 * into worksheet objects. Each method expects the XmlReader on its parent element. It walks child
 * nodes until an end element, matches each child on local name plus namespace URI, and advances
 * with Skip. ReadAutoFilterName passes each Name child to ReadDefinedName, which adds the name to
 * both the name collection and PendingNames. Only after all children are read does it look up
 * "_FilterDatabase" to set the worksheet's autofilter range.
 */
using System;
using System.Xml;
using System.Resources;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader4 : MellaRio.Core.Spreadsheet.XlsObject
{
		void ReadPageSetup(XmlReader reader, XlsWorksheet sheet)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (sheet == null)
				throw new ArgumentNullException("sheet");

			XlsPageSetup pgSetup = null;
			int iBlackAndWhite = -1;
			int iPrintErrors = -1;

			// The reader may sit on an attribute, where IsEmptyElement is false, so it returns to
			// the element before testing for children.
			reader.MoveToElement();
			if (reader.IsEmptyElement)
				return;

			// Expected Element is x:PageSetup
			reader.Read();
			pgSetup = (XlsPageSetup)sheet.PageSetup;
			// Letter is set before any child is read, so it stays the paper size unless a
			// PaperSizeIndex element follows.
			pgSetup.PaperSize = PaperSizeType.PaperLetter;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == "NumberofCopies" && reader.NamespaceURI == SpreadsheetNamespace)
				{
					reader.Read();
					// XmlConvert throws FormatException when the element text is not an integer,
					// and that exception stops the whole page setup read.
					pgSetup.Copies = XmlConvert.ToInt32(reader.Value);
					reader.Read();
				}
				if (reader.LocalName == "PrintQuality" && reader.NamespaceURI == ExcelNamespace)
				{
					reader.Read();
					pgSetup.PrintQuality = XmlConvert.ToInt32(reader.Value);
					reader.Skip();
				}
				if (reader.LocalName == "PaperSizeIndex" && reader.NamespaceURI == SpreadsheetNamespace)
				{
					reader.Read();
					// The number is parsed as a 16-bit value and cast straight to PaperSizeType
					// without range checking.
					pgSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt16(reader.Value);
					reader.Skip();
				}
				if (reader.LocalName == "FitWidth" && reader.NamespaceURI == ExcelNamespace)
				{
					reader.Read();
					pgSetup.FitToPagesWide = (XmlConvert.ToInt32(reader.Value));
					reader.Skip();
				}
				if (reader.LocalName == "FitToPage" && reader.NamespaceURI == SpreadsheetNamespace)
				{
					reader.Read();
					pgSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
					reader.Skip();
				}
				if (reader.LocalName == "Scale" && reader.NamespaceURI == ExcelNamespace)
				{
					reader.Read();
					pgSetup.Zoom = XmlConvert.ToInt32(reader.Value);
					reader.Skip();
				}
				// Flag elements like this one only need to be present; their text is never read.
				// Both "gridlines" and "Gridlines" turn printing of gridlines on.
				if (reader.LocalName == "gridlines" && reader.NamespaceURI == ExcelNamespace)
				{
					pgSetup.IsPrintGridlines = true;
				}
				if (reader.LocalName == "BlackAndWhite" && reader.NamespaceURI == ExcelNamespace)
				{
					pgSetup.BlackAndWhite = true;
				}
				if (reader.LocalName == "Draft" && reader.NamespaceURI == ExcelNamespace)
				{
					pgSetup.Draft = true;
				}
				if (reader.LocalName == "Gridlines" && reader.NamespaceURI == ExcelNamespace)
				{
					pgSetup.IsPrintGridlines = true;
				}
				if (reader.LocalName == "COMMENTS" && reader.NamespaceURI == ExcelNamespace)
				{
					reader.Read();
					// The text is looked up by position in the name table and that index becomes
					// the PrintCommentType value. Text with no match leaves PrintComments
					// unchanged.
					iBlackAndWhite = Array.IndexOf<string>(BorderStyleNames.awnt, reader.Value);

					if (iBlackAndWhite != -1)
					{
						pgSetup.PrintComments = (PrintCommentType)iBlackAndWhite;
					}
					reader.Skip();
				}
				if (reader.LocalName == "PrintErrors" && reader.NamespaceURI == ExcelNamespace)
				{
					reader.Read();
					// As with comments, the table position becomes the PrintErrorsType value, and
					// an unknown name is ignored.
					iPrintErrors = Array.IndexOf<string>(BorderStyleNames.awnu, reader.Value);
					if (iPrintErrors > -1)
					{
						pgSetup.PrintErrors = (PrintErrorsType)iPrintErrors;
					}
					reader.Skip();
				}
				if (reader.LocalName == "PageOrder" && reader.NamespaceURI == ExcelNamespace)
				{
					// Presence alone selects OverThenDown; any other order comes only from what
					// PageSetup already held.
					sheet.PageSetup.Order = OrderType.OverThenDown;
				}
				// Skip moves past the current node and its whole subtree, so unknown children are
				// passed over without error.
				reader.Skip();
			}
		}


		void ReadAutoFilterName(XmlReader reader, INameRanges nameRanges, int sheetIndex)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (nameRanges == null)
				throw new ArgumentNullException("nameRanges");

			if (reader.IsEmptyElement)
				return;

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == "Name" && reader.NamespaceURI == ExcelNamespace)
				{
					ReadDefinedName(reader, nameRanges, sheetIndex);
				}
				reader.Skip();
			}

			// The lookup runs after every Name child has been added, so a "_FilterDatabase" name
			// anywhere in the list is found.
			INamedRange range = nameRanges["_FilterDatabase"];
			IWorksheet ws = nameRanges.ParentWorksheet;

			// Both a matching name and a parent worksheet are needed; otherwise the autofilter
			// range is left as it was.
			if (range != null && ws != null)
				ws.AutoFilters.Range = range.RefersToRange;
		}


		void ReadDefinedName(XmlReader reader, INameRanges nameRanges, int sheetIndex)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (nameRanges == null)
				throw new ArgumentNullException("nameRanges");
			if (sheetIndex < 0)
				throw new ArgumentNullException("sheetIndex");

			NameRecord nameRecord = (NameRecord)RecordFactory2.ltt(TBIFFRecord.Name);
			if (reader.MoveToAttribute("Hidden", ExcelNamespace))
				nameRecord.Hidden = System.Xml.XmlConvert.ToBoolean(reader.Value);
			// Unlike Hidden, the Name and Value attributes are read without checking that they
			// exist.
			reader.MoveToAttribute("Name", ExcelNamespace);
			nameRecord.Name = reader.Value;
			reader.MoveToAttribute("Value", SpreadsheetNamespace);
			// PendingNames receives the raw attribute text, including any leading '='.
			PendingNames.Add(reader.Value);
			// The sheet index is stored in the record's DataLength field, and the cast limits it
			// to 0–65535.
			nameRecord.DataLength = (ushort)sheetIndex;
			XlsName range = new XlsName(ReservedHandle, nameRanges, nameRecord);
			string formula = reader.Value;
			// The parser gets the formula without its leading '=', so "=R1C1" becomes "R1C1".
			if (formula[0] == '=')
				formula = reader.Value.Substring(1);
			range.SetFormulaTokens(formulaUtil.ParseFormula(formula, null, null, 0, 0, true));
			nameRanges.Add(range);
			// Returning to the element lets the caller's Skip step past the whole Name element.
			reader.MoveToElement();
		}


		void ReadComment(XmlReader reader, XlsComment comment, int col)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (comment == null)
				throw new ArgumentNullException("comment");

			if (reader.MoveToAttribute("Author", ExcelNamespace))
				comment.Author = reader.Value;
			if (reader.MoveToAttribute("Visible", ExcelNamespace))
				comment.IsVisible = XmlConvert.ToBoolean(reader.Value); ;

			comment.ShapeType = ExcelShapeType.Comment;
			// The reader is moved back from the attributes because IsEmptyElement reports false on
			// an attribute node.
			reader.MoveToElement();

			if (reader.IsEmptyElement)
				return;

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == "Data" && reader.NamespaceURI == ExcelNamespace)
				{
					// Each Data child is passed to ReadElementContent with the same text object of
					// the comment's rich text.
					RichTextString2 textObject = ((RichTextString)comment.RichText).TextObject;
					ReadElementContent(reader, col, textObject);
				}
				reader.Skip();
			}
		}
	}
