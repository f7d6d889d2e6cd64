internal partial class WorksheetXmlReader
	{
		/// <summary>
		/// Copies the current element's attributes into pageSetup. Each attribute is found by name
		/// with MoveToAttribute, so the order of attributes in the XML does not matter. An absent
		/// attribute leaves its property unchanged, except paper size and zoom, which get defaults.
		/// The reader must be on an element with the expected local name, otherwise an XmlException
		/// is thrown.
		/// </summary>
		internal static void ReadPageSetup(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (pageSetup == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				// XmlConvert.ToInt32 throws on text that is not an integer or does not fit in an
				// int. The enum cast accepts any integer, even one with no named member.
				pageSetup.PaperSize = (MellaRio.PaperSizeType)System.Xml.XmlConvert.ToInt32(reader.Value);
			}
			else
			{
				// With no paper-size attribute, the size is reset to PaperLetter rather than left
				// as it was.
				pageSetup.PaperSize = MellaRio.PaperSizeType.PaperLetter;
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				// The value is clamped to 10..400. For example, 500 becomes 400, 5 becomes 10 and
				// 75 is kept.
				int zoom = System.Xml.XmlConvert.ToInt32(reader.Value);
				if (zoom > 400)
				{
					zoom = 400;
				}
				if (zoom < 10)
				{
					zoom = 10;
				}
				pageSetup.Zoom = zoom;
			}
			else
			{
				// With no zoom attribute, the zoom is reset to 100.
				pageSetup.Zoom = 100;
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				// The flag is stored inverted: an attribute value of "true" or "1" sets
				// AutoFirstPageNumber to false.
				pageSetup.AutoFirstPageNumber = !System.Xml.XmlConvert.ToBoolean(reader.Value);
			}
			// The first page number is read only when automatic numbering is off. If the previous
			// attribute was absent, this depends on whatever AutoFirstPageNumber already held.
			if (!pageSetup.AutoFirstPageNumber && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.FirstPageNumber = System.Xml.XmlConvert.ToInt32(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.FitToPagesWide = System.Xml.XmlConvert.ToInt32(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.FitToPagesTall = System.Xml.XmlConvert.ToInt32(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				// Enum.Parse ignores case and also accepts numeric text. A name with no matching
				// member throws ArgumentException.
				pageSetup.Order = (MellaRio.OrderType)System.Enum.Parse(typeof(MellaRio.OrderType), reader.Value, true);
			}
			// When the lower-cased value equals one particular string, parsing is skipped and
			// Orientation keeps its previous value.
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) && reader.Value.ToLower() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				pageSetup.Orientation = (MellaRio.PageOrientationType)System.Enum.Parse(typeof(MellaRio.PageOrientationType), reader.Value, true);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.BlackAndWhite = System.Xml.XmlConvert.ToBoolean(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.Draft = System.Xml.XmlConvert.ToBoolean(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				// ParsePrintComments and ParsePrintErrors throw ArgumentOutOfRangeException for
				// text they do not recognise, so one unexpected value aborts the whole read.
				pageSetup.PrintComments = ParsePrintComments(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.PrintErrors = ParsePrintErrors(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.HResolution = ParseIntegerValue(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.VResolution = ParseIntegerValue(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				pageSetup.Copies = System.Xml.XmlConvert.ToInt32(reader.Value);
			}
			// The relation id is read only when pageSetup is the XlsPageSetup subtype. This
			// two-argument MoveToAttribute matches on both local name and namespace URI.
			MellaRio.Core.Spreadsheet.XlsPageSetup xlsPageSetup = pageSetup as MellaRio.Core.Spreadsheet.XlsPageSetup;
			if (xlsPageSetup != null && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
			{
				xlsPageSetup.RelationId = reader.Value;
			}
			// MoveToElement returns from the last attribute to the element, so that Skip then
			// advances past the whole element and any children.
			reader.MoveToElement();
			reader.Skip();
		}

		/// <summary>
		/// Reads four byte flags from the element's attributes, then fills header and footer
		/// strings from its child elements. The reader must be on an element with the expected
		/// local name. On return, the reader is past that element's end tag.
		/// </summary>
		internal static void ReadHeaderFooter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsPageSetupBase pageSetup)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			if (pageSetup == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
			// An empty element is consumed with a single Read. Its attributes are not examined, so
			// all four flags keep their earlier values.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			while (reader.MoveToNextAttribute())
			{
				string attributeName = reader.LocalName;
				if (attributeName == null)
				{
					continue;
				}
				byte value;
				if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					// byte.TryParse silently ignores values that are not digits or lie outside
					// 0..255, such as "true" or "300", and leaves the flag unchanged.
					if (byte.TryParse(reader.Value, out value))
					{
						pageSetup.AlignWithMargins = value;
					}
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					if (byte.TryParse(reader.Value, out value))
					{
						pageSetup.DifferentFirst = value;
					}
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					if (byte.TryParse(reader.Value, out value))
					{
						pageSetup.ScaleWithDoc = value;
					}
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					if (byte.TryParse(reader.Value, out value))
					{
						pageSetup.DifferentOddEven = value;
					}
				}
			}
			// Read moves from the attribute position to the element's first child node.
			reader.Read();
			// The loop runs until this element's end tag. Text, whitespace and comment nodes are
			// skipped.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string elementName = reader.LocalName;
				int index;
				if (elementName == null)
				{
					reader.Skip();
					continue;
				}
				// The name-to-index table is built on first use, stored in a shared static field
				// and reused by later calls.
				if (LookupTables.LookupTable209 == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4);
					dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5);
					LookupTables.LookupTable209 = dictionary;
				}
				// Child elements whose names are not in the table are skipped whole.
				if (!LookupTables.LookupTable209.TryGetValue(elementName, out index))
				{
					reader.Skip();
					continue;
				}
				switch (index)
				{
				case 0:
				{
					// ReadElementContentAsString consumes the child element and leaves the reader
					// on the next node, so no Skip follows. DifferentOddEven is already set
					// because attributes are processed before children. When it is 1, the text
					// also goes into OddHeaderString.
					string header = reader.ReadElementContentAsString();
					pageSetup.FullHeaderString = header;
					if (pageSetup.DifferentOddEven == 1)
					{
						pageSetup.OddHeaderString = header;
					}
					break;
				}
				case 1:
				{
					string footer = reader.ReadElementContentAsString();
					// Like the header case, the footer is also copied to OddFooterString when
					// DifferentOddEven is 1.
					pageSetup.FullFooterString = footer;
					if (pageSetup.DifferentOddEven == 1)
					{
						pageSetup.OddFooterString = footer;
					}
					break;
				}
				case 2:
					pageSetup.FirstHeaderString = reader.ReadElementContentAsString();
					break;
				case 3:
					pageSetup.FirstFooterString = reader.ReadElementContentAsString();
					break;
				case 4:
					pageSetup.EvenHeaderString = reader.ReadElementContentAsString();
					break;
				case 5:
					pageSetup.EvenFooterString = reader.ReadElementContentAsString();
					break;
				default:
					reader.Skip();
					break;
				}
			}
			// Consumes the end tag that stopped the loop.
			reader.Read();
		}

		/// <summary>
		/// Compares case-sensitively against three fixed strings. Null or any other text throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static MellaRio.PrintCommentType ParsePrintComments(string value)
		{
			if (value != null)
			{
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
				{
					return MellaRio.PrintCommentType.InPlace;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
				{
					return MellaRio.PrintCommentType.NoComments;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
				{
					return MellaRio.PrintCommentType.SheetEnd;
				}
			}
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}

		/// <summary>
		/// Same pattern as ParsePrintComments, with four accepted strings mapped to PrintErrorsType
		/// members.
		/// </summary>
		private static MellaRio.PrintErrorsType ParsePrintErrors(string value)
		{
			if (value != null)
			{
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					return MellaRio.PrintErrorsType.Blank;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					return MellaRio.PrintErrorsType.Dash;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					return MellaRio.PrintErrorsType.Displayed;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					return MellaRio.PrintErrorsType.NA;
				}
			}
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		/// <summary>
		/// Walks the children of the current element and passes each child with one particular
		/// local name to ReadHyperlink. The hyperlink collection and the relations are fetched once
		/// before the loop and shared by every call.
		/// </summary>
		private void ReadWorksheetPageSetup(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			}
			if (worksheet == null)
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			}
			MellaRio.Core.Spreadsheet.Collections.XlsHyperLinksCollection xlsHyperLinksCollection = worksheet.InnerHyperLinks;
			MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection recordTable = worksheet.DataHolder.GetRelations();
			// Read moves from the start tag to the first child node.
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					this.ReadHyperlink(reader, worksheet, xlsHyperLinksCollection, recordTable);
				}
				// Skip runs after every child, including one handed to ReadHyperlink, so the
				// position ReadHyperlink leaves decides what gets skipped next.
				reader.Skip();
			}
			// Moves past the parent element's end tag.
			reader.Skip();
		}
	}
