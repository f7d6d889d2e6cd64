/*
 * Parses the table-level property children of a Word XML table or row element into the importer's
 * table model, using a forward-only XmlReader. ReadTableContent walks the children until it
 * reaches the matching end element. It maps each local name to a numeric case through a lazily
 * built shared dictionary, then hands each case to a reader helper or sets a RowFormat or Table
 * property directly. Revision elements re-enter ReadTableContent through ReadRowFormatRevision
 * while the IsInTable flag is set, so the option and unknown-element paths write into the
 * revision's format instead of the live one. ReadBinaryFlagAttribute and ReadCellPaddings decode
 * single attributes and padding sub-elements for these helpers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlImporter : IDisposable
{
   /// <summary>
   /// Reads children of the current element until it reaches a node whose local name equals the
   /// starting element's, or EOF; an empty element has no children and returns at once. Each
   /// iteration must leave the reader on the next element, which the trailing SkipToElement call
   /// ensures.
   /// </summary>
   private void ReadTableContent(XmlReader reader, IDocumentObject container)
   {
      if (reader.IsEmptyElement)
         return;

      // Captured before reading so the loop can recognise the closing tag.
      string elementName = reader.LocalName;
      RowFormat format = this.GetRowFormat(container);
      reader.Read();
      this.SkipToElement(reader);

      // A row container contributes its owning table, so table-wide settings such as style,
      // revision marks and title land on the table whether the properties came from the table or
      // from a row.
      Table table = container as Table;
      if (container is TableRow)
      {
         table = (container as TableRow).OwnerTable;
      }

      while (reader.LocalName != elementName && !reader.EOF)
      {
         bool handled = false;
         // Text, whitespace and end nodes are stepped over without being dispatched.
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            this.SkipToElement(reader);
            continue;
         }

         int id = -1;
         string localName = reader.LocalName;
         if (localName != null)
         {
            // The name-to-case map is created on first use and kept in a static field, so later
            // tables reuse it; the case numbers in the switch depend on the values assigned here.
            if (LookupTables.attributeIds == null)
            {
               Dictionary<string, int> ids = new Dictionary<string, int>(19);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 0);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 1);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 2);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 3);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 4);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 5);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 6);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 7);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 8);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 9);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 10);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 11);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 12);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 13);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 14);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 15);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 16);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 17);
               ids.Add(WelriTec.BookmarkStart.b("", 8), 18);
               LookupTables.attributeIds = ids;
            }
            // Names not in the map fall to the default case with id -1.
            if (!LookupTables.attributeIds.TryGetValue(localName, out id))
            {
               id = -1;
            }
         }

         switch (id)
         {
            case 0:
               {
                  // An element with attributes is read as a boolean value; a bare element with no
                  // attributes counts as on.
                  if (reader.AttributeCount > 0)
                  {
                     format.Bidi = this.ReadBooleanProperty(reader);
                  }
                  else
                  {
                     format.Bidi = true;
                  }
                  break;
               }

            case 1:
               this.ReadTableStyle(reader, table);
               break;

            case 2:
               {
                  // Keeps the width object already stored under property key 4230 and changes its
                  // type and value in place. A width type matching none of the three branches
                  // leaves it as it was.
                  PreferredWidth2 width = format.GetPropertyValue(4230) as PreferredWidth2;
                  string widthType = reader.GetAttribute(WelriTec.BookmarkStart.b("", 8), this.attributeNames[WelriTec.BookmarkStart.b("", 8)]);
                  if (widthType == WelriTec.BookmarkStart.b("", 8))
                  {
                     width.SetWidthType(WidthUnit2.Auto);
                     width.SetWidthValue(0f);
                  }
                  else if (widthType == WelriTec.BookmarkStart.b("", 8))
                  {
                     float percent = float.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 8), this.attributeNames[WelriTec.BookmarkStart.b("", 8)]), System.Globalization.CultureInfo.InvariantCulture);
                     width.SetWidthType(WidthUnit2.Percentage);
                     // The raw percentage attribute is divided by 50, so 2500 is stored as 50.
                     width.SetWidthValue(percent / 50f);
                  }
                  else if (widthType == WelriTec.BookmarkStart.b("", 8))
                  {
                     // The twips value is routed through decimal, so Convert.ToInt32 rounds to the
                     // nearest integer and sends halves to the even neighbour; for example, 2.5
                     // becomes 2.
                     int twips = Convert.ToInt32(Convert.ToDecimal(this.ParseTwips(reader.GetAttribute(WelriTec.BookmarkStart.b("", 8), this.attributeNames[WelriTec.BookmarkStart.b("", 8)]))));
                     width.SetWidthValue((float)twips);
                     width.SetWidthType(WidthUnit2.Twip);
                  }
                  break;
               }

            case 3:
               this.ReadBorders(reader, container);
               break;

            case 4:
               {
                  // Marked as present even when the attribute is missing. ReadFloatAttribute
                  // signals a missing value with float.MaxValue, which leaves the earlier spacing
                  // untouched.
                  format.HasCellSpacing = true;
                  float spacing = this.ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("", 8), this.attributeNames[WelriTec.BookmarkStart.b("", 8)]);
                  if (spacing != float.MaxValue)
                  {
                     format.CellSpacingEx = spacing;
                  }
                  break;
               }

            case 5:
               format.HorizontalAlignment = this.ReadRowAlignment(reader);
               break;

            case 6:
               this.ReadPaddingsElement(reader, container);
               break;

            case 7:
               {
                  string indent = reader.GetAttribute(WelriTec.BookmarkStart.b("", 8), this.attributeNames[WelriTec.BookmarkStart.b("", 8)]);
                  // A missing or empty indent attribute keeps the current RowIndent.
                  if (!string.IsNullOrEmpty(indent))
                  {
                     format.RowIndent = this.ParseMeasure(indent);
                  }
                  break;
               }

            case 8:
               this.ReadLayoutType(reader, format);
               break;

            case 9:
            // Both revision element names share one handler, which recursively reads the
            // revision's own property children.
            case 10:
               this.ReadRowFormatRevision(reader, format, container);
               break;

            case 11:
               table.SetDeleteRev(true);
               break;

            case 12:
               table.SetInsertRev(true);
               break;

            case 13:
               this.ReadTablePositioning(reader, table);
               break;

            case 14:
               this.ReadTableFormat(reader, table);
               break;

            case 15:
               this.ReadRowBackground(reader, format);
               break;

            case 16:
               this.ReadTableOptions(reader, table);
               break;

            case 17:
               this.ReadTableTitle(reader, table);
               break;

            case 18:
               this.ReadTableDescription(reader, table);
               break;

            default:
               {
                  // Unrecognised, non-empty elements under a table (not a row) are kept as
                  // serialized node copies. Inside a revision they go to the tracked format's list
                  // instead of the live one. Marking them handled stops ReadNestedElement from
                  // also stepping over them.
                  if (reader.LocalName != string.Empty && !(container is TableRow))
                  {
                     if (!this.IsInTable)
                     {
                        table.DocxTableFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
                     }
                     else
                     {
                        table.TrackTblFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
                     }
                     handled = true;
                  }
                  break;
               }
         }

         if (!handled)
         {
            // Steps past a known element whose handler did not move beyond it.
            this.ReadNestedElement(reader);
         }
         this.SkipToElement(reader);
      }
   }

   /// <summary>
   /// Records a table-property revision. It reads the revision author and date, attaches a fresh
   /// RowFormat with the same owner as the live format, and marks the live format as changed.
   /// IsInTable is set for the duration of the nested ReadTableContent call, so helpers such as
   /// ReadTableOptions target the revision; it is cleared afterwards.
   /// </summary>
   private void ReadRowFormatRevision(XmlReader reader, RowFormat currentElementWithTableFormat, IDocumentObject container)
   {
      this.IsInTable = true;
      string revAuthor = reader.GetAttribute(WelriTec.BookmarkStart.b("ʀskϒш҂dтddxՂ", 17), this.attributeNames[WelriTec.BookmarkStart.b("ʀskϒш҂dтddxՂ", 17)]);
      DateTime revDate = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.b("ʀskϒш҂dтddxՂ", 17), this.attributeNames[WelriTec.BookmarkStart.b("ʀskϒш҂dтddxՂ", 17)]));
      RowFormat format = new RowFormat(this.document);
      format.SetOwner(currentElementWithTableFormat.OwnerBase);
      currentElementWithTableFormat.FormatRevision = new FormatRevision2(format, revAuthor, revDate);
      currentElementWithTableFormat.IsChangedFormat = true;
      // Moves inside the revision element so the recursive call starts on its first child property
      // rather than on the revision itself.
      reader.Read();
      this.SkipToElement(reader);
      this.ReadTableContent(reader, container);
      this.IsInTable = false;
   }

   /// <summary>
   /// Moves one node forward, then on to the next element or end tag. If that node is the closing
   /// tag of the same element, it is consumed too, so the caller resumes at the following sibling.
   /// </summary>
   private void ReadNestedElement(XmlReader reader)
   {
      string startName = reader.LocalName;
      reader.Read();
      this.SkipToElement(reader);
      string currentName = reader.LocalName;
      if (reader.NodeType == XmlNodeType.EndElement && startName == currentName)
      {
         reader.Read();
      }
   }

   private void ReadTableTitle(XmlReader reader, Table container)
   {
      string HeadingRow = reader.GetAttribute(WelriTec.BookmarkStart.b("ѿեӳȵϗ", 15), this.attributeNames[WelriTec.BookmarkStart.b("ѿեӳȵϗ", 15)]);
      // Only an attribute that is present overwrites the title; an absent one leaves any earlier
      // title in place.
      if (HeadingRow != null)
      {
         container.Title = HeadingRow;
      }
   }

   private void ReadTableDescription(XmlReader reader, Table container)
   {
      string HeadingRow = reader.GetAttribute(WelriTec.BookmarkStart.b("ѿհ͈Ϙå", 18), this.attributeNames[WelriTec.BookmarkStart.b("ѿհ͈Ϙå", 18)]);
      if (HeadingRow != null)
      {
         container.TableDescription = HeadingRow;
      }
   }

   /// <summary>
   /// The flags come either from a direct attribute or from a hex mask; null means neither was
   /// present, and nothing changes.
   /// </summary>
   private void ReadTableOptions(XmlReader reader, Table container)
   {
      string gridBefore = this.ReadBinaryFlagAttribute(reader, WelriTec.BookmarkStart.b("ĖŗђƂʕтՂ", 13));
      if (gridBefore == null)
         return;

      // The hex string is parsed and XORed with 1536 before the cast; for example, "04A0" is 1184,
      // and 1184 ^ 1536 gives 672. IsInTable selects whether the live table format or the pending
      // revision's format receives the value.
      TableOptionFlags optionValue = (TableOptionFlags)(int.Parse(gridBefore, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture) ^ 1536);
      if (!this.IsInTable)
      {
         container.TableFormat.TableOption = optionValue;
      }
      else
      {
         (container.TableFormat.FormatRevision.Attributes() as RowFormat).TableOption = optionValue;
      }
   }

   /// <summary>
   /// Returns true only for an exact, case-sensitive match to one of the four listed names.
   /// </summary>
   private bool IsKnownAttributeName(string val)
   {
      if (val == WelriTec.BookmarkStart.b("ÀÉÔćĮÂÒ", 3)
         || val == WelriTec.BookmarkStart.b("ÀÉÔćĮÂÒ", 3)
         || val == WelriTec.BookmarkStart.b("ÀÉÔćĮÂÒ", 3)
         || val == WelriTec.BookmarkStart.b("", 3))
      {
         return true;
      }

      return false;
   }

   /// <summary>
   /// Returns the named attribute's raw text when it exists. Otherwise it extracts one binary
   /// digit, "0" or "1", for that attribute from a hex mask attribute, or returns null when neither
   /// attribute is present.
   /// </summary>
   private string ReadBinaryFlagAttribute(XmlReader reader, string attribute)
   {
      String val = reader.GetAttribute(attribute, this.attributeNames[WelriTec.BookmarkStart.b("", 16)]);
      if (val != null)
         return val;

      String maskValue = reader.GetAttribute(WelriTec.BookmarkStart.b("Ē ÿ抯缳图ϧϦϜ窆丼洸纼ù", 16), this.attributeNames[WelriTec.BookmarkStart.b("Ē ÿ抯缳图ϧϦϜ窆丼洸纼ù", 16)]);
      if (maskValue == null)
         return val;

      // Expand the hex-encoded mask into its binary digits
      String binaryValue = Convert.ToString(Convert.ToInt32(maskValue, 16), 2).PadLeft(11, '0');
      if (attribute == null)
         return val;

      // Pick the bit that belongs to the requested attribute
      if (attribute == WelriTec.BookmarkStart.b("ÀÉÔćĮÂÒ", 16))
         val = binaryValue.Substring(5, 1);
      else if (attribute == WelriTec.BookmarkStart.b("", 16))
         val = binaryValue.Substring(4, 1);
      else if (attribute == WelriTec.BookmarkStart.b("", 16))
         val = binaryValue.Substring(3, 1);
      else if (attribute == WelriTec.BookmarkStart.b("", 16))
         val = binaryValue.Substring(2, 1);
      else if (attribute == WelriTec.BookmarkStart.b("", 16))
         val = binaryValue.Substring(1, 1);
      else if (attribute == WelriTec.BookmarkStart.b("", 16))
         val = binaryValue.Substring(0, 1);
      // An attribute name not listed above returns null. Index i of the padded string holds bit 10
      // - i: mask "0420" is 1056, giving "10000100000", where index 5 (bit 5) is "1". A mask above
      // 0x7FF produces more than 11 digits and shifts which bit each index reads.
      return val;
   }

   /// <summary>
   /// Reads side padding values from the child elements of the current element into the given
   /// Paddings. The reader must sit on one of two accepted element names; otherwise an XmlException
   /// is thrown before anything is read.
   /// </summary>
   private void ReadCellPaddings(XmlReader reader, Paddings padding)
   {
      Single result = Single.MaxValue;
      if (reader.LocalName != WelriTec.BookmarkStart.b("̇˴ʈзЊҚԃŰ", 7) && reader.LocalName != WelriTec.BookmarkStart.b("", 7))
      {
         throw new XmlException(WelriTec.BookmarkStart.b("ǿͳĊʨӖȘȎԖ", 7));
      }

      string elementName = reader.LocalName;
      // An empty element carries no sides, so the paddings stay as they are.
      if (reader.IsEmptyElement)
         return;

      reader.Read();
      this.SkipToElement(reader);
      string localName = null;
      while (reader.LocalName != elementName && !reader.EOF)
      {
         // Non-element nodes are stepped over one at a time. Unlike ReadTableContent, this loop
         // advances with a single Read per node rather than with SkipToElement.
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }

         localName = reader.LocalName;
         if (localName != null)
         {
            if (localName == WelriTec.BookmarkStart.b("ǿͳĊʨӖȘȎԖ", 7))
            {
               result = this.ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("ǿͳĊʨӖȘȎԖ", 7), this.attributeNames[WelriTec.BookmarkStart.b("ǿͳĊʨӖȘȎԖ", 7)]);
               // float.MaxValue from ReadFloatAttribute means no usable value, so that side keeps
               // its previous padding.
               if (result != Single.MaxValue)
               {
                  padding.Top = result;
               }
            }
            else if (localName == WelriTec.BookmarkStart.b("ǿ̿μͨϢʶηܜࢸաݲ", 7))
            {
               result = this.ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("ǿ̿μͨϢʶηܜࢸաݲ", 7), this.attributeNames[WelriTec.BookmarkStart.b("ǿ̿μͨϢʶηܜࢸաݲ", 7)]);
               if (result != Single.MaxValue)
               {
                  padding.Left = result;
               }
            }
            else if (localName == WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7))
            {
               result = this.ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7), this.attributeNames[WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7)]);
               if (result != Single.MaxValue)
               {
                  padding.Bottom = result;
               }
            }
            else if (localName == WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7))
            {
               result = this.ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7), this.attributeNames[WelriTec.BookmarkStart.b("ÜͧĐʲΜȦȌԐᱜླྀй", 7)]);
               if (result != Single.MaxValue)
               {
                  padding.Right = result;
               }
            }
         }
         // Advances past the processed child; the loop ends at the closing tag that carries the
         // starting name.
         reader.Read();
      }
   }
}
