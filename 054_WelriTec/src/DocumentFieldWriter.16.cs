/*
 * Writes table-related and paragraph markup in the "w" namespace through the shared writer: the
 * table style reference for a row format, the table look flags, the column grid, and paragraphs
 * with their items. The methods share writer state such as isStyled, keepTogether, comment,
 * currentRange, itemNames, fieldMark and currentObject. WriteParagraph closes the paragraph before
 * it flushes pending text lines and handles a column break. WriteParagraphItems depends on
 * ExportObject setting fieldMark or currentObject so it can jump its loop index.
 */
using System;
using System.Xml.XPath;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;
using System.Collections.Generic;

internal partial class DocumentFieldWriter : IDisposable
	{
		private void WriteRowFormat(RowFormat format)
		{
			string styleName = null;
			Table table = null;

			if (format.OwnerBase != null && format.OwnerBase is Table)
			{
				table = format.OwnerBase as Table;

				// A table with non-default formatting and an empty or missing property 4006 gets
				// no tblStyle element at all.
				if (!table.TableFormat.IsDefault && string.IsNullOrEmpty((string)format.GetPropertyValue(4006)))
				{
					return;
				}
			}

			styleName = string.Empty;

			if (table != null)
			{
				// In styled mode only property 4006 counts, and the table's own style is ignored.
				if (isStyled)
				{
					if (format.HasKey(4006))
					{
						styleName = (string)format.GetPropertyValue(4006);
					}
					else
					{
						styleName = string.Empty;
					}
				}
				else
				{
					// The order of preference is the TableStyle id, then property 4006, then the
					// id resolved from TableStyleName.
					if (table.TableStyle != null)
					{
						styleName = table.TableStyle.StyleId;
					}

					if (string.IsNullOrEmpty(styleName) && format.HasKey(4006))
					{
						styleName = (string)format.GetPropertyValue(4006);
					}

					if (string.IsNullOrEmpty(styleName) && table.TableStyleName != null)
					{
						styleName = ResolveStyleId(table.TableStyleName);
					}
				}
			}
			else if (format.OwnerBase is TableRow && (format.OwnerBase as TableRow).OwnerTable != null)
			{
				table = (format.OwnerBase as TableRow).OwnerTable;

				if (table.TableStyle != null)
				{
					styleName = table.TableStyle.StyleId;
				}

				if (string.IsNullOrEmpty(styleName) && table.TableFormat.HasKey(4006))
				{
					styleName = (string)table.TableFormat.GetPropertyValue(4006);
				}

				if (string.IsNullOrEmpty(styleName) && table.TableStyleName != null)
				{
					styleName = ResolveStyleId(table.TableStyleName);
				}
			}

			// This also covers owners that are neither a table nor a row with a table.
			if (string.IsNullOrEmpty(styleName))
			{
				styleName = "TableNormal";
			}

			writer.StartElementInNamespace("tblStyle", namespaceMap["w"]);
			writer.WriteFullAttribute("w", "val", namespaceMap["w"], styleName);
			writer.EndElement();
		}

		/// <summary>
		/// StyleNameIds maps ids to names, so this is a reverse lookup that returns the first key
		/// whose value matches. A name that isn't there comes back with its spaces removed, for
		/// example "Light Grid" becomes "LightGrid".
		/// </summary>
		private string ResolveStyleId(string styleName)
		{
			string styleId = "";

			if (!document.StyleNameIds.ContainsValue(styleName))
			{
				return styleName.Replace(" ", string.Empty);
			}

			foreach (KeyValuePair<string, string> entry in document.StyleNameIds)
			{
				if (entry.Value == styleName)
				{
					styleId = entry.Key;
					break;
				}
			}

			return styleId;
		}

		private void WriteTableOptions(Table table)
		{
			string firstRow = "0";
			string lastRow = "0";
			string firstColumn = "0";
			string lastColumn = "0";
			string noHBandFlag = "0";
			string noVandFlag = "0";
			RowFormat format = table.TableFormat;

			// In styled mode the flags come from the format returned by the revision, not from the
			// current TableFormat.
			if (isStyled)
			{
				format = table.TableFormat.FormatRevision.GetFormat() as RowFormat;
			}

			if ((format.TableOption & TextEffects.ConditionalFormatFirstRow) != 0)
			{
				firstRow = "1";
			}

			if ((format.TableOption & TextEffects.ConditionalFormatLastRow) != 0)
			{
				lastRow = "1";
			}

			if ((format.TableOption & TextEffects.ConditionalFormatFirstColumn) != 0)
			{
				firstColumn = "1";
			}

			if ((format.TableOption & TextEffects.ConditionalFormatLastColumn) != 0)
			{
				lastColumn = "1";
			}

			// The band flags are inverted: they are "1" when the band option bit is absent.
			if ((format.TableOption & TextEffects.ConditionalFormatHorizonBands) == 0)
			{
				noHBandFlag = "1";
			}

			if ((format.TableOption & TextEffects.ConditionalFormatVerticalBands) == 0)
			{
				noVandFlag = "1";
			}

			// Builds an 11-bit string: noVBand, noHBand, lastColumn, firstColumn, lastRow,
			// firstRow, then five zeros. For example, with only firstRow set plus both bands, the
			// string is "00000100000", which is 32 and is written as "0020".
			string[] cnfstyleStrings = new string[]
			{
				noVandFlag,
				noHBandFlag,
				lastColumn,
				firstColumn,
				lastRow,
				firstRow,
				"00000"
			};

			string cnfstyleString = String.Concat(cnfstyleStrings);
			// The X4 format already gives at least four hex digits.
			cnfstyleString = String.Format("{0:X4}", Convert.ToInt64(cnfstyleString, 2)).PadLeft(4, '0');

			writer.StartElementInNamespace("tblLook", namespaceMap["w"]);
			writer.WriteFullAttribute("w", "val", namespaceMap["w"], cnfstyleString);
			writer.WriteFullAttribute("w", "firstRow", namespaceMap["w"], firstRow);
			writer.WriteFullAttribute("w", "lastRow", namespaceMap["w"], lastRow);
			writer.WriteFullAttribute("w", "firstColumn", namespaceMap["w"], firstColumn);
			writer.WriteFullAttribute("w", "lastColumn", namespaceMap["w"], lastColumn);
			writer.WriteFullAttribute("w", "noHBand", namespaceMap["w"], noHBandFlag);
			writer.WriteFullAttribute("w", "noVBand", namespaceMap["w"], noVandFlag);
			writer.EndElement();
		}

		private void WriteTable2(Table table)
		{
			writer.StartElementInNamespace("tblGrid", namespaceMap["w"]);

			// Explicit column widths take priority over TableGrid. If both are empty, an empty
			// tblGrid is written.
			if (table._ColumnWidths.Count != 0)
			{
				WriteItems(table._ColumnWidths);
			}
			else if (table.TableGrid.Count != 0)
			{
				FormatAdjustments(table.TableGrid);
			}

			// The tracked grid change is written only when a revision exists and the tracked grid
			// has entries, and it gets a fresh id from NextId2.
			if (table.TableGridRevision != null && table.TrackTableGrid.Count != 0)
			{
				writer.StartElementInNamespace("tblGridChange", namespaceMap["w"]);
				writer.WriteEncodedAttribute("id", namespaceMap["w"], NextId2());
				writer.StartElementInNamespace("tblGrid", namespaceMap["w"]);
				FormatAdjustments(table.TrackTableGrid);
				writer.EndElement();
				writer.EndElement();
			}

			writer.EndElement();
		}

		/// <summary>
		/// The grid holds cumulative positions, so n positions yield n-1 column widths. For
		/// example, [0, 1440, 3600] writes 1440 and 2160. Callers pass only non-empty lists,
		/// because grid[0] is read without a check.
		/// </summary>
		private void FormatAdjustments(List<float> grid)
		{
			float last = grid[0];
			float gridCol;

			for (int i = 1; i < grid.Count; i++)
			{
				gridCol = grid[i];
				WriteWidth(gridCol - last);
				last = gridCol;
			}
		}

		private void WriteItems(ArrayList tableRows)
		{
			foreach (var item in tableRows)
			{
				// Convert.ToInt32 rounds a fractional value to the nearest integer before it is
				// widened back to float.
				float tblPrWidth = Convert.ToInt32(item);
				WriteWidth(tblPrWidth);
			}
		}

		private void WriteWidth(float gridWidth)
		{
			// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
			int width = (int)Math.Round(gridWidth);
			writer.StartElementInNamespace("gridCol", namespaceMap["w"]);
			writer.WriteEncodedAttribute("w", namespaceMap["w"], width.ToString());
			writer.EndElement();
		}

		private void WriteParagraph(Paragraph p, bool skipEmptyParagraph)
		{
			if (p == null)
			{
				throw new ArgumentException(nameof(p));
			}

			// Paragraphs flagged RemoveEmpty are dropped only when their text is null or empty.
			if (string.IsNullOrEmpty(p.Text) && p.RemoveEmpty)
			{
				return;
			}

			if (p.Format.PageBreakAfter && !IsInsideFloatingContent(p))
			{
				IsPageNumberField(p);
			}

			writer.StartFullElement("w", "p", namespaceMap["w"]);

			// In this mode each paragraph gets random rsid attributes. The paragraph id is stored
			// against the current comment and replaces any earlier entry, so the last paragraph
			// written for a comment wins.
			if (keepTogether)
			{
				string id = CreateParagraphId();
				string textId = CreateBookmarkId();
				writer.WriteFullAttribute("w", "rsidR", namespaceMap["w"], id);
				writer.WriteFullAttribute("w", "rsidRDefault", namespaceMap["w"], textId);

				if (comment != null)
				{
					if (CommentParagraphIds().ContainsKey(comment))
					{
						CommentParagraphIds()[comment] = id;
					}
					else
					{
						CommentParagraphIds().Add(comment, id);
					}
				}
			}

			writer.StartElementInNamespace("pPr", namespaceMap["w"]);
			WriteParagraphFormat(p.Format, p);
			writer.EndElement();
			WriteParagraphItems(p.Items);
			writer.EndElement();

			// Pending text lines are flushed after the paragraph closes and then cleared, so they
			// are written only once.
			if (currentRange != null || (itemNames != null && itemNames.Length > 0))
			{
				WriteTextLines();
				currentRange = null;
				itemNames = null;
			}

			InsertColumnBreak(p);
		}

		private string CreateParagraphId()
		{
			// The values range up to 0x7FFFFFFE, so they never exceed eight hex digits, and
			// padding gives exactly eight.
			int value = random.Next(0, int.MaxValue);
			return value.ToString("X").ToUpper().PadLeft(8, '0');
		}

		private string CreateBookmarkId()
		{
			int value = random.Next(0, int.MaxValue);
			return value.ToString("X").ToUpper().PadLeft(8, '0');
		}

		private void InsertColumnBreak(IDocumentObject item)
		{
			if (!(item is Paragraph) || !(item as Paragraph).Format.IsColumnBreakAfter)
			{
				return;
			}

			// When the next sibling is a paragraph, the break is inserted at the start of its
			// items, which changes the document model. Otherwise a separate run with the break is
			// written after the closed paragraph.
			if (item.NextSibling is Paragraph)
			{
				Paragraph nextParagraph = item.NextSibling as Paragraph;
				nextParagraph.Items.Insert(0, new Break(nextParagraph.Document, BreakType.ColumnBreak));
				return;
			}

			writer.StartElementInNamespace("r", namespaceMap["w"]);
			WriteBreak(BreakType.ColumnBreak);
			writer.EndElement();
		}

		private void WriteParagraphItems(ParagraphItemCollection paraItems)
		{
			if (paraItems == null || paraItems.Count <= 0)
			{
				return;
			}

			for (int index = 0; index < paraItems.Count; index++)
			{
				ExportObject(paraItems[index]);

				// After ExportObject has consumed items up to a field mark, the index jumps to
				// that mark, and the loop increment then moves past it. Only forward jumps are
				// taken.
				if (fieldMark != null)
				{
					int markIndex = paraItems.IndexOf(fieldMark);

					if (markIndex >= index)
					{
						index = markIndex;
					}

					fieldMark = null;
				}

				if (currentObject != null)
				{
					int objectIndex = paraItems.IndexOf(currentObject);

					// Setting the index one before currentObject makes that object the next one
					// exported.
					if (objectIndex >= index)
					{
						index = objectIndex - 1;
					}

					currentObject = null;
				}
			}
		}
	}
