/*
 * Reads row formats, row cells and sheet-data entries from sheet XML with a forward-only
 * XmlTextReader. Each method expects the reader on the start tag of its element and consumes that
 * element fully, closing tag included, so the caller's loop can go on from the next sibling.
 * ReadRow adds a CellFormat6 to the row, sets its flags from attributes through a shared
 * name-to-index table, then collects integer items from matching children. ReadRowCells sends
 * plain child elements to ReadCell, which appends a CellRecord4 to the field's items.
 * ReadSheetData passes matching children to ReadEntry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader
	{
		/// <summary>
		/// The format is added to row.Formats before any attribute is read, so the row holds it
		/// even when the element has no attributes or children.
		/// </summary>
		private void ReadRow(System.Xml.XmlTextReader reader, RecordFlags2 row)
		{
			PivotField2 field = null;
			CellFormat6 format = new CellFormat6();
			row.Formats.Add(format);
			format.ApplyFlags(1);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Only attributes with no namespace prefix are considered; namespaced ones are
					// ignored.
					if (reader.NamespaceURI != "")
					{
						continue;
					}
					string name = reader.LocalName;
					if (name == null)
					{
						continue;
					}
					// The name-to-index table is built on first use and kept in LookupTables, so
					// later calls reuse it; attribute names not in it are skipped.
					if (LookupTables.LookupTable027 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(14);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435466), 0);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435476), 1);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435492), 2);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435469), 3);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435477), 4);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435486), 5);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435475), 6);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435495), 7);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435497), 8);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435481), 9);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435468), 10);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435482), 11);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435489), 12);
						table.Add(OnOurCloud.smethReplacementForLDToken<string>(268435480), 13);
						LookupTables.LookupTable027 = table;
					}
					int index;
					if (!LookupTables.LookupTable027.TryGetValue(name, out index))
					{
						continue;
					}
					switch (index)
					{
					case 0:
						// In an unchecked context the cast keeps only the low 16 bits, so a parsed
						// 65536 becomes 0.
						format.Span((ushort)EnumTextConverter2.ParseUInt(reader.Value));
						// 65534 marks a span with no field and yields Code(8). Otherwise the field
						// at that index sets the code: for example, Span 3 naming a Row field
						// gives Code(1). A field of any other kind leaves the code unchanged.
						if (format.Span() != 65534)
						{
							field = this.Context.Cells().GetField(format.Span());
							if (field.kind == MellaRio.AxisTypes.Row)
							{
								format.Code(1);
							}
							else if (field.kind == MellaRio.AxisTypes.Column)
							{
								format.Code(2);
							}
							else if (field.kind == MellaRio.AxisTypes.Page)
							{
								format.Code(4);
							}
						}
						else
						{
							format.Code(8);
						}
						break;
					case 1:
						// Cases 1 to 12 set their flag only when the value equals this one fixed
						// string; any other value leaves the default.
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.WrapText = true;
						}
						break;
					case 2:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Shadow = true;
						}
						break;
					case 3:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Shrink = true;
						}
						break;
					case 4:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Italic = true;
						}
						break;
					case 5:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Bold = true;
						}
						break;
					case 6:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Indented = true;
						}
						break;
					case 7:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Rotated = true;
						}
						break;
					case 8:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Outlined = true;
						}
						break;
					case 9:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Hidden = true;
						}
						break;
					case 10:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Strikeout = true;
						}
						break;
					case 11:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Protected = true;
						}
						break;
					case 12:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							format.Merged = true;
						}
						break;
					case 13:
						if (reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495))
						{
							// Unlike the other cases, a match here clears IsCustom rather than
							// setting a flag.
							format.IsCustom(false);
						}
						break;
					}
				}
				// Returns from the last attribute to the element node, which IsEmptyElement and
				// Read below need.
				reader.MoveToElement();
			}
			// If the attributes left no flags set, the default flag from the start is applied
			// again.
			if (format.BuildFlags() == 0)
			{
				format.ApplyFlags(1);
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (true)
			{
				// ReadEndElement consumes this element's closing tag, leaving the reader on the
				// next sibling for the caller.
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					reader.ReadEndElement();
					return;
				}
				reader.MoveToContent();
				// ReferenceEquals only matches if MainNamespaceUri is the same atomized string the
				// reader's name table returns.
				if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.MainNamespaceUri))
				{
					// Skip moves past the whole node, including any subtree, so the loop always
					// advances.
					reader.Skip();
				}
				else if (!(reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435459)))
				{
					reader.Skip();
				}
				else
				{
					string text = reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435473));
					// Items stays null until the first matching child, so a row without items
					// keeps a null list.
					if (format.Items == null)
					{
						format.Items = new ArrayList();
					}
					// Each matching child adds one parsed integer, in document order.
					format.Items.Add(EnumTextConverter2.ParseInt(text));
					reader.Skip();
				}
			}
		}

		private void ReadRowCells(System.Xml.XmlTextReader reader, PivotField2 field)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (true)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					reader.ReadEndElement();
					return;
				}
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.MainNamespaceUri))
				{
					reader.Skip();
				}
				else if (!(reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435467)))
				{
					reader.Skip();
				}
				else if (reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435496)) == null)
				{
					this.ReadCell(reader, field);
				}
				else
				{
					if (reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435490)) != OnOurCloud.smethReplacementForLDToken<string>(268435466))
					{
						field.SetFlag(EnumTextConverter2.ParseFlags(reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435488))), true);
					}
					reader.Skip();
				}
			}
		}

		private void ReadCell(System.Xml.XmlTextReader reader, PivotField2 field)
		{
			// The record receives the items collection and is appended before its attributes are
			// read. An element with no attributes still adds a record with its defaults.
			CellRecord4 record = new CellRecord4(field.GetItems());
			field.GetItems().Add(record);
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.NamespaceURI != "")
					{
						continue;
					}
					if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435473))
					{
						record.SetItemIndex(EnumTextConverter2.ParseInt(reader.Value));
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435475))
					{
						record.SharedText = reader.Value;
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435486))
					{
						record.SetPrimary(reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495));
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435469))
					{
						// The check is inverted here: a value equal to the fixed string makes the
						// record not visible.
						record.SetVisible(reader.Value != OnOurCloud.smethReplacementForLDToken<string>(268435495));
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435474))
					{
						record.SetShared(reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495));
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435476))
					{
						record.SetCalculated(reader.Value == OnOurCloud.smethReplacementForLDToken<string>(268435495));
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435480))
					{
						// A value equal to this string leaves the field's flags unchanged.
						if (reader.Value != OnOurCloud.smethReplacementForLDToken<string>(268435466))
						{
							field.SetFlag(EnumTextConverter2.ParseFlags(reader.Value), true);
						}
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435481))
					{
						record.PendingUpdate = EnumTextConverter2.IsBooleanText(reader.Value);
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435489))
					{
						record.Dirty = EnumTextConverter2.IsBooleanText(reader.Value);
					}
					else if (reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435497))
					{
						record.Loaded = EnumTextConverter2.IsBooleanText(reader.Value);
					}
				}
				// Repositions on the element so that Skip below moves past the whole element and
				// its children.
				reader.MoveToElement();
			}
			reader.Skip();
		}

		private void ReadSheetReference(System.Xml.XmlTextReader reader)
		{
			ParsedEntry entry = new ParsedEntry();
			// The same attribute fills both Value and Text, and the entry is keyed by this
			// reader's part name.
			entry.Value = reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435482));
			entry.Text = reader.GetAttribute(OnOurCloud.smethReplacementForLDToken<string>(268435482));
			entry.Key = this.partName;
			reader.Skip();
		}

		private void ReadSheetData(System.Xml.XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (true)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					reader.ReadEndElement();
					return;
				}
				reader.MoveToContent();
				// Matches by local name only, from any namespace; the node-type check then sends
				// same-named non-element nodes to Skip.
				if (!(reader.LocalName == OnOurCloud.smethReplacementForLDToken<string>(268435473)))
				{
					reader.Skip();
				}
				else if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else
				{
					// ReadEntry is expected to consume the element; otherwise this loop would not
					// advance.
					this.ReadEntry(reader);
				}
			}
		}
	}
