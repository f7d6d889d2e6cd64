/*
 * Writes a sheet's rows and their items as nested XML elements, pulling each row and then that
 * row's items from one enumerator. WriteSheetData2 drives the work and calls WriteRowBlock for row
 * attributes, BuildCellKey for item keys and WriteCellElement for full formula elements. Shared
 * state is the style table in aizi, the column-name cache, and aizl, where group master items are
 * registered before later members look up their index.
 */
using System.Globalization;
using System.Xml;

internal partial class SheetXmlWriter3
{
	/// <summary>
	/// Adds row-level attributes to the open row element. The caller passes -1 for both columns
	/// when there is no span, which skips the span attribute because -1 is not greater than -1.
	/// </summary>
	private void WriteRowBlock(Row2 row, int styleIndex, int firstColumn, int lastColumn, XmlTextWriter writer)
	{
		if (lastColumn > firstColumn)
		{
			// Both ends are zero-based, so the span is written one-based: columns 0 to 4 give the
			// values 1 and 5.
			writer.WriteAttributeString("", string.Concat(firstColumn + 1, "", lastColumn + 1));
		}
		if (styleIndex > -1 && aizi.asne.Contains(styleIndex))
		{
			string text = (string)aizi.asne[styleIndex];
			writer.WriteAttributeString("", text);
			writer.WriteAttributeString("", "");
		}
		// Height is written for every row; the remaining attributes appear only when their flag or
		// value applies.
		double height = row.arkl();
		writer.WriteAttributeString("", ValueConverter4.adru(height));
		if (!row.arkp())
		{
			writer.WriteAttributeString("", "");
		}
		if (row.arjv())
		{
			writer.WriteAttributeString("", "");
		}
		if (row.arkg() != 0)
		{
			writer.WriteAttributeString("", ValueConverter4.adru(row.arkg()));
		}
		if (row.arkf())
		{
			writer.WriteAttributeString("", "");
		}
	}

	private void WriteSheetData2(XmlTextWriter writer)
	{
		aizh.rne.awuv.asrf(aizg);
		writer.WriteStartElement("");
		// The source yields a row, then that row's items through NextItem until it returns null,
		// then the next row.
		IBlockSource source = new NestedItemEnumerator(aizg);
		Row2 row;
		while ((row = source.__n5feceb66ffc86f38d952786c()) != null)
		{
			// Starts at -2 so the first item is never treated as adjacent: column 0 compared with
			// -2 + 1 = -1 differs, so it always gets a key.
			int previousColumn = -2;
			string rowName = ValueConverter4.adtj(row.arjn + 1);
			writer.WriteStartElement("");
			writer.WriteAttributeString("", rowName);
			bool hasRowStyle = row.arkr();
			int rowStyle = row.arkh();
			if (row.arju())
			{
				this.WriteRowBlock(row, hasRowStyle ? rowStyle : -1, row.arjz(), row.arks(), writer);
			}
			else
			{
				this.WriteRowBlock(row, hasRowStyle ? rowStyle : -1, -1, -1, writer);
			}
			EvaluationContext2 cell;
			while ((cell = source.NextItem()) != null)
			{
				int styleIndex = cell.lmt();
				if (cell.llo())
				{
					if (styleIndex == -1)
					{
						continue;
					}
					// Skips an item when style 15 adds nothing: no row style and its column style
					// is also 15. Skipped items leave previousColumn unchanged, so the next
					// written item gets a key.
					if (styleIndex == 15 && !hasRowStyle && aizh.rne.awuv.asrf(cell.GetColumn()) == 15)
					{
						continue;
					}
				}
				if (styleIndex == -1)
				{
					// An unstyled item inherits the row style if the row has one, else its
					// column's style.
					styleIndex = hasRowStyle ? rowStyle : aizh.rne.awuv.asrf(cell.GetColumn());
				}
				writer.WriteStartElement("");
				// With aizk set every item gets a key; otherwise only items after a gap do, so
				// columns 0, 1, 3 write keys for 0 and 3.
				if (aizk || cell.GetColumn() != previousColumn + 1)
				{
					writer.WriteAttributeString("", this.BuildCellKey(rowName, cell));
				}
				if (styleIndex != -1 && styleIndex != 15)
				{
					object style = aizi.asne[styleIndex];
					if (style != null)
					{
						string styleName = (string)style;
						if (styleName != "")
						{
							writer.WriteAttributeString("", styleName);
						}
					}
				}
				string s = null;
				string text = null;
				bool hasFormula = cell.llv();
				switch (cell.llx())
				{
				case CellKind6.Boolean:
					s = "";
					text = cell.lmm() ? "" : "";
					break;
				case CellKind6.Number:
				case CellKind6.DateTime:
				{
					s = "";
					double number = cell.lmk();
					// Numbers and date-times are both written as doubles in invariant culture, so
					// 1234.5 stays 1234.5 under any locale.
					text = number.ToString(CultureInfo.InvariantCulture);
					break;
				}
				case CellKind6.Error:
					s = "";
					if (cell.lnp() != null && "" != cell.lnp().ToString())
					{
						text = cell.lnp().ToString();
					}
					else
					{
						text = "";
					}
					break;
				case CellKind6.String:
				{
					object value = cell.lnj();
					if (value is Token)
					{
						s = "";
						// A Token value is written by its length field as the index; a plain
						// string goes through adrw instead.
						int sharedStringIndex = ((Token)value).length;
						text = ValueConverter4.adtj(sharedStringIndex);
					}
					else if (value is string)
					{
						s = "";
						text = ValueConverter4.adrw((string)value);
					}
					break;
				}
				}
				if (s != null && s != "")
				{
					writer.WriteAttributeString("", s);
				}
				if (hasFormula)
				{
					if (cell.lnf())
					{
						if (cell.lnc())
						{
							this.WriteCellElement(writer, cell, false, -1);
						}
					}
					else if (cell.llu())
					{
						if (cell.lne())
						{
							// The first member of a group is added to aizl, and the returned
							// position becomes its index that later members find through IndexOf.
							int sharedIndex = aizl.Add(cell);
							this.WriteCellElement(writer, cell, true, sharedIndex);
						}
						else
						{
							EvaluationContext2 master = cell.llk();
							int masterIndex = aizl.IndexOf(master);
							// If the master was never registered, no formula element is written
							// for this member.
							if (masterIndex != -1)
							{
								writer.WriteStartElement("");
								if (cell.llq(master))
								{
									writer.WriteAttributeString("", "");
								}
								writer.WriteAttributeString("", "");
								writer.WriteAttributeString("", ValueConverter4.adtj(masterIndex));
								writer.WriteEndElement();
							}
						}
					}
					else if (cell.lng())
					{
						SharedFormulaInfo formulaInfo = cell.llq();
						if (formulaInfo != null)
						{
							writer.WriteStartElement("");
							string rangeText = ValueConverter4.adrv(formulaInfo.amxp);
							writer.WriteAttributeString("", "");
							writer.WriteAttributeString("", rangeText);
							writer.WriteAttributeString("", formulaInfo.amyb() ? "" : "");
							writer.WriteAttributeString("", formulaInfo.amxy() ? "" : "");
							// Which attributes follow depends on amyb first, then amxy, with amya
							// alone as the fallback.
							if (formulaInfo.amyb())
							{
								writer.WriteAttributeString("", formulaInfo.amyd());
								writer.WriteAttributeString("", formulaInfo.amya());
							}
							else if (formulaInfo.amxy())
							{
								writer.WriteAttributeString("", formulaInfo.amyd());
							}
							else
							{
								writer.WriteAttributeString("", formulaInfo.amya());
							}
							if (formulaInfo.amxz())
							{
								writer.WriteAttributeString("", "");
							}
							if (formulaInfo.amxw())
							{
								writer.WriteAttributeString("", "");
							}
							writer.WriteEndElement();
						}
					}
					else
					{
						string formulaText = cell.lmw();
						if (formulaText != null && formulaText.Length > 0)
						{
							writer.WriteStartElement("");
							if (cell.llq((EvaluationContext2)null))
							{
								writer.WriteAttributeString("", "");
							}
							string escaped = ValueConverter4.adtq(formulaText);
							writer.WriteString(escaped);
							writer.WriteEndElement();
						}
					}
				}
				// Null text writes no value element; empty text writes an element with no content.
				if (text != null)
				{
					if (text.Length > 0)
					{
						writer.WriteStartElement("");
						writer.WriteString(text);
						writer.WriteEndElement();
					}
					else
					{
						writer.WriteElementString("", (string)null);
					}
				}
				writer.WriteEndElement();
				previousColumn = cell.GetColumn();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a full formula element: a shared flag with its index, or the other marker, then the
	/// range from lni().awms() and the escaped formula text.
	/// </summary>
	private void WriteCellElement(XmlTextWriter writer, EvaluationContext2 cell, bool isShared, int sharedIndex)
	{
		string s = cell.lmw();
		writer.WriteStartElement("");
		if (cell.llq((EvaluationContext2)null))
		{
			writer.WriteAttributeString("", "");
		}
		if (isShared)
		{
			writer.WriteAttributeString("", "");
			writer.WriteAttributeString("", ValueConverter4.adtj(sharedIndex));
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		string text = ValueConverter4.adrv(cell.lni().awms());
		writer.WriteAttributeString("", text);
		string s2 = ValueConverter4.adtq(s);
		writer.WriteString(s2);
		writer.WriteEndElement();
	}

	/// <summary>
	/// With no previous item, the cell counts as not adjacent.
	/// </summary>
	private bool IsNotAdjacentCell(EvaluationContext2 cell, EvaluationContext2 previous)
	{
		if (previous != null)
		{
			return cell.GetColumn() != previous.GetColumn() + 1;
		}
		return true;
	}

	/// <summary>
	/// Column names are computed once per column index and cached; the key is the column name
	/// followed by the one-based row name.
	/// </summary>
	private string BuildCellKey(string rowName, EvaluationContext2 cell)
	{
		string text;
		object obj = columnNameCache[cell.GetColumn()];
		if (obj == null)
		{
			text = DateConverter.anff(cell.GetColumn());
			columnNameCache[cell.GetColumn()] = text;
		}
		else
		{
			text = (string)obj;
		}
		return text + rowName;
	}
}
