// DocxReader members its pieces call, taken from its WordXmlReader rendering and its out-of-build copies (source file named per member).
using Spire.Layouting;
using System.Collections.Generic;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;
using System;
using WelriTec.Collections;
using WelriTec.Documents.Converters;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using WelriTec.Interface;
using WelriTec;

internal partial class DocxReader
{
	// The reading state its pieces use stands in DocxReader.Fields: the w:sectPrChange flag is inHeaderFooter (set by
	// DocxReader.ReadHeadersFooters; a gap inHeading here was set by nothing), the relationship targets found and the external
	// relationship flags are NameList and FieldFlags (as this file's rels reader fills them).

	// from WordXmlReader.16.cs
	private void ReadToElement(XmlReader reader, string localName, Stack<string> elementStack)
	{
		if (reader == null || string.IsNullOrEmpty(localName) || elementStack == null)
		{
			return;
		}
		while (reader.LocalName == localName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				elementStack.Push(reader.LocalName);
				AdvancePastWhitespace(reader);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && elementStack.Count > 0)
			{
				elementStack.Pop();
				if (elementStack.Count == 0)
				{
					return;
				}
				AdvancePastWhitespace(reader);
			}
		}
	}

	// from WordXmlReader.16.cs
	private float GetTwipsAttribute(XmlReader reader, string name, string namespaceUri)
	{
		if (name == null || name.Length == 0)
		{
			throw new ArgumentException("\b");
		}
		string value = namespaceUri != null ? reader.GetAttribute(name, namespaceUri) : reader.GetAttribute(name);
		if (string.IsNullOrEmpty(value) && reader.AttributeCount > 0)
		{
			value = reader.GetAttribute(name);
		}
		if (string.IsNullOrEmpty(value))
		{
			return float.MaxValue;
		}
		if (value.EndsWith("\b"))
		{
			return float.Parse(value.Replace("\b", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
	}

	// from WordXmlReader.16.cs
	private void AdvancePastWhitespace(XmlReader reader)
	{
		reader.Read();
		SkipWhitespace(reader);
	}

	// from WordXmlReader.2.cs
    private bool IsTableElementName(string name)
    {
        int key = 7;
        return name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key);
    }

	// from WordXmlReader.9.3.cs
    private TextBoxWrapMode ParseWrapMode(string A_0)
    {
        if (A_0 == "none")
        {
            return TextBoxWrapMode.None;
        }
        return TextBoxWrapMode.Square;
    }

	// from WordXmlReader.17.cs
	private void ApplySpanWidth(TableCell A_0, int A_1, int A_2)
	{
		if (A_0.OwnerRow != null)
		{
			if (A_0.OwnerRow.OwnerTable == null)
			{
				return;
			}
			List<float> tableGrid = A_0.OwnerRow.OwnerTable.TableGrid;
			if (tableGrid != null && tableGrid.Count != 0)
			{
				if (A_1 + A_2 >= tableGrid.Count)
				{
					return;
				}
				float num = tableGrid[A_1 + A_2] - tableGrid[A_1];
				if (!this.cellRevisionEnabled)
				{
					A_0.CellFormat.CellWidth = num / 20f;
					return;
				}
				(A_0.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat).CellWidth = num / 20f;
				return;
			}
		}
	}

	// from WordXmlReader.17.cs
	private void ReadCellWidth(XmlReader A_0, TableCell A_1)
	{
		CellFormat cellFormat;
		if (this.cellRevisionEnabled)
		{
			cellFormat = (A_1.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat);
		}
		else
		{
			cellFormat = A_1.CellFormat;
		}
		CellFormat cellFormat2 = cellFormat;
		string widthType = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (widthType == null)
		{
			return;
		}
		if (widthType == BookmarkStart.b("", 3))
		{
			cellFormat2.IsAutoResized = true;
			return;
		}
		if (widthType == BookmarkStart.b("", 3))
		{
			string attribute = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
			Regex regex = new Regex(BookmarkStart.b("", 3));
			if (regex.IsMatch(attribute))
			{
				float num2 = float.Parse(attribute.Replace(BookmarkStart.b("", 3), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
				cellFormat2.WidthUnit = FtsWidth.Percentage;
				cellFormat2.CellWidth = num2;
				return;
			}
			float num = int.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
			cellFormat2.WidthUnit = FtsWidth.Percentage;
			cellFormat2.CellWidth = num;
			return;
		}
		string valueString = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		int units = this.ParseTwips2(valueString);
		float cellWidth = units / 20f;
		cellFormat2.WidthUnit = FtsWidth.Point;
		cellFormat2.CellWidth = cellWidth;
	}

	// from WordXmlReader.17.cs
	private void ReadRowProperties(XmlReader A_0, TableRow A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		if (A_0.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException(BookmarkStart.b("", 19));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		string left = A_0.LocalName;
		bool flag = false;
		A_0.Read();
		this.SkipWhitespace(A_0);
		RowFormat rowFormat = A_1.RowFormat;
		if (this.rowRevisionEnabled)
		{
			rowFormat = (A_1.RowFormat.FormatRevision.GetRevisedFormat() as RowFormat);
		}
		rowFormat.GridBeforeWidth = rowFormat.GridBeforeWidth;
		rowFormat.GridAfterWidth = rowFormat.GridAfterWidth;
		while (A_0.LocalName != left && !A_0.EOF)
		{
			flag = false;
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
				continue;
			}
			string name = A_0.LocalName;
			bool known = false;
			int index;
			if (name != null)
			{
				if (ElementIndexTable.RowPropertyMap == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
					dictionary.Add(BookmarkStart.b("", 19), 0);
					dictionary.Add(BookmarkStart.b("", 19), 1);
					dictionary.Add(BookmarkStart.b("", 19), 2);
					dictionary.Add(BookmarkStart.b("", 19), 3);
					dictionary.Add(BookmarkStart.b("", 19), 4);
					dictionary.Add(BookmarkStart.b("", 19), 5);
					dictionary.Add(BookmarkStart.b("", 19), 6);
					dictionary.Add(BookmarkStart.b("", 19), 7);
					dictionary.Add(BookmarkStart.b("", 19), 8);
					dictionary.Add(BookmarkStart.b("", 19), 9);
					dictionary.Add(BookmarkStart.b("", 19), 10);
					dictionary.Add(BookmarkStart.b("", 19), 11);
					ElementIndexTable.RowPropertyMap = dictionary;
				}
				if (ElementIndexTable.RowPropertyMap.TryGetValue(name, out index))
				{
					known = true;
					switch (index)
					{
					case 0:
						this.ReadRowHeight(A_0, A_1);
						break;
					case 1:
					{
						rowFormat.HasCellSpacing = true;
						float value = this.GetTwipsAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						if (value != float.MaxValue)
						{
							rowFormat.CellSpacingEx = value;
						}
						break;
					}
					case 2:
						rowFormat.IsHeader = true;
						break;
					case 3:
					{
						rowFormat.IsDeleteRevision = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						DateTime date = XmlDateConverter.ToDateTime(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						rowFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion, author, date);
						break;
					}
					case 4:
					{
						rowFormat.IsInsertRevision = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						DateTime date = XmlDateConverter.ToDateTime(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						rowFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion, author, date);
						break;
					}
					case 5:
						rowFormat.IsBreakAcrossPages = false;
						break;
					case 6:
						break;
					case 7:
						rowFormat.GridBefore = Convert.ToInt32(this.GetOptionalAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						break;
					case 8:
						rowFormat.GridAfter = Convert.ToInt32(this.GetOptionalAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						break;
					case 9:
					{
						string beforeType = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						if (beforeType == BookmarkStart.b("", 19))
						{
							rowFormat.GridBeforeWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
							rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Percentage);
						}
						else if (beforeType == BookmarkStart.b("", 19))
						{
							rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Point);
							rowFormat.GridBeforeWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
						}
						break;
					}
					case 10:
					{
						string afterType = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						if (afterType == BookmarkStart.b("", 19))
						{
							rowFormat.GridAfterWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
							rowFormat.GridAfterWidth.SetUnit(FtsWidth.Percentage);
						}
						else if (afterType == BookmarkStart.b("", 19))
						{
							rowFormat.GridAfterWidth.SetUnit(FtsWidth.Point);
							rowFormat.GridAfterWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
						}
						break;
					}
					case 11:
					{
						this.rowRevisionEnabled = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						DateTime date = XmlDateConverter.ToDateTime(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						A_0.Read();
						this.SkipWhitespace(A_0);
						if (!rowFormat.IsChangedFormat)
						{
							rowFormat.IsChangedFormat = true;
							RowFormat revisionFormat = new RowFormat(this.document);
							rowFormat.FormatRevision = new FormatRevisionInfo(revisionFormat, author, date);
							revisionFormat.SetOwner(rowFormat.OwnerBase);
						}
						this.ReadRowProperties(A_0, A_1);
						this.rowRevisionEnabled = false;
						break;
					}
					default:
						known = false;
						break;
					}
				}
			}
			if (!known && A_0.LocalName != string.Empty)
			{
				rowFormat.XmlProps2010.Add(this.CaptureNode(A_0));
				flag = true;
			}
			if (!flag)
			{
				A_0.Read();
			}
		}
	}

	// from WordXmlReader.13.2.cs
	private void ReadObjectBorders(XmlReader reader, IDocumentObject owner)
	{
		Borders borders = null;
		if (owner is Table)
		{
			if (!formatRevisionEnabled)
			{
				borders = (owner as Table).TableFormat.Borders;
			}
			else
			{
				borders = ((owner as Table).TableFormat.FormatRevision.ᜀ() as RowFormat).Borders;
			}
		}
		else if (owner is TableRow)
		{
			if (rowRevisionEnabled || formatRevisionEnabled)
			{
				borders = ((owner as TableRow).RowFormat.FormatRevision.ᜀ() as RowFormat).Borders;
			}
			else
			{
				borders = (owner as TableRow).RowFormat.Borders;
			}
		}
		else if (owner is TableCell)
		{
			if (!cellRevisionEnabled)
			{
				borders = (owner as TableCell).CellFormat.Borders;
			}
			else
			{
				borders = ((owner as TableCell).CellFormat.FormatRevision.ᜀ() as CellFormat).Borders;
			}
		}
		else if (owner is Section)
		{
			if (!inHeaderFooter)
			{
				borders = (owner as Section).PageSetup.Borders;
			}
			else
			{
				borders = ((owner as Section).SectPr.FormatRevision.ᜀ() as SectionFormat).GetPageBorders();
			}
		}
		else if (owner is Paragraph)
		{
			if (!(owner as Paragraph).Format.IsChangedFormat)
			{
				borders = (owner as Paragraph).Format.Borders;
			}
			else
			{
				borders = ((owner as Paragraph).Format.FormatRevision.ᜀ() as ParagraphFormat).Borders;
			}
		}
		if (borders != null)
		{
			ReadBorders(reader, borders, owner);
		}
	}

	// from WordXmlReader.13.2.cs
	private void ReadBorderElements(XmlReader reader, Borders borders)
	{
		int id = 17;
		if (borders == null)
		{
			throw new ArgumentException(BookmarkStart.b("", id));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (ElementIndexTable.ហ == null)
				{
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
					table.Add(BookmarkStart.b("", id), 0);
					table.Add(BookmarkStart.b("", id), 1);
					table.Add(BookmarkStart.b("", id), 2);
					table.Add(BookmarkStart.b("", id), 3);
					table.Add(BookmarkStart.b("", id), 4);
					table.Add(BookmarkStart.b("", id), 5);
					table.Add(BookmarkStart.b("", id), 6);
					table.Add(BookmarkStart.b("", id), 7);
					table.Add(BookmarkStart.b("", id), 8);
					table.Add(BookmarkStart.b("", id), 9);
					ElementIndexTable.ហ = table;
				}
				int index;
				if (ElementIndexTable.ហ.TryGetValue(localName, out index))
				{
					switch (index)
					{
					case 0:
						ReadBorder(reader, borders.Top);
						break;
					case 1:
						ReadBorder(reader, borders.Left);
						break;
					case 2:
						ReadBorder(reader, borders.Bottom);
						break;
					case 3:
						ReadBorder(reader, borders.Right);
						break;
					case 4:
					case 5:
						ReadBorder(reader, borders.Horizontal);
						break;
					case 6:
					case 7:
						ReadBorder(reader, borders.Vertical);
						break;
					case 8:
						ReadBorder(reader, borders.DiagonalDown);
						break;
					case 9:
						ReadBorder(reader, borders.DiagonalUp);
						break;
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	// from WordXmlReader.13.3.cs
    private XmlReader CopyToReader(XmlReader reader)
    {
        MemoryStream memoryStream = CaptureNodeToStream(reader);
        memoryStream.Position = 0L;
        return XmlReaderFactory.Create(memoryStream);
    }

	// from WordXmlReader.3.3.cs
    private void HexToBytesForward(string hex, byte[] buffer, int offset)
    {
        int num = 0;
        while (num < hex.Length)
        {
            buffer[offset++] = (byte)this.ParseHexByte(hex.Substring(num, 2));
            num += 2;
        }
    }

	// from WordXmlReader.3.3.cs
    private bool ReadCompatibilityFlag(XmlReader reader)
    {
        int key = 8;
        if (!this.attributeNames.ContainsKey(BookmarkStart.b("宆漬", key)))
        {
            this.attributeNames.Add(BookmarkStart.b("唆唊", key), BookmarkStart.b("宆漬", key));
        }
        string attribute = reader.GetAttribute(BookmarkStart.b("宆漬", key), this.attributeNames[BookmarkStart.b("宆漬", key)]);
        if (string.IsNullOrEmpty(attribute))
        {
            return true;
        }
        return (attribute != BookmarkStart.b("漆慜", key));
    }

	// from WordXmlReader.19.cs
	private void LoadPictureImage(DocPicture docPicture, string fileName, bool usePrefixEntries, bool useDefaultEntries)
	{
		byte[] bytes = null;
		string key = ResolveImageName(fileName, usePrefixEntries, useDefaultEntries);
		if (Counters.ContainsKey(key))
		{
			docPicture.SetImageRecord(document.Images.ᜀ(Counters[key]));
			ImageData imageRecord = docPicture.ImageRecord;
			imageRecord.SetRevision(imageRecord.GetRevision() + 1);
			return;
		}
		bytes = ReadImageData(key);
		if (bytes != null && bytes.Length > 0)
		{
			docPicture.LoadImage(bytes);
			Counters.Add(key, docPicture.ImageRecord.GetImageIndex());
		}
		bytes = null;
	}

	// from WordXmlReader.11.2.cs
    private BorderStyle ParseBorderStyleName(string styleName)
    {
        if (styleName == null)
        {
            return BorderStyle.None;
        }

        if (ElementIndexTable.BorderStyleNames == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(35);
            dictionary.Add("single", 0);
            dictionary.Add("thick", 1);
            dictionary.Add("double", 2);
            dictionary.Add("dotted", 3);
            dictionary.Add("dashed", 4);
            dictionary.Add("dotDash", 5);
            dictionary.Add("dotDotDash", 6);
            dictionary.Add("tripleDotDash", 7);
            dictionary.Add("triple", 8);
            dictionary.Add("thinThickSmallGap", 9);
            dictionary.Add("thickThinSmallGap", 10);
            dictionary.Add("thinThickMediumGap", 11);
            dictionary.Add("thickThinMediumGap", 12);
            dictionary.Add("thinThickLargeGap", 13);
            dictionary.Add("thickThinLargeGap", 14);
            dictionary.Add("thickThinSmallGap", 15);
            dictionary.Add("thinThickSmallGap", 16);
            dictionary.Add("thinThickMediumGap", 17);
            dictionary.Add("thickThinMediumGap", 18);
            dictionary.Add("wave", 19);
            dictionary.Add("doubleWave", 20);
            dictionary.Add("dashSmallGap", 21);
            dictionary.Add("dashDotStroked", 22);
            dictionary.Add("threeDEmboss", 23);
            dictionary.Add("threeDEngrave", 24);
            dictionary.Add("outset", 25);
            dictionary.Add("inset", 26);
            dictionary.Add("trBl1", 27);
            dictionary.Add("trBl2", 28);
            dictionary.Add("none", 29);
            dictionary.Add("cleared", 30);
            dictionary.Add("dashed2", 31);
            dictionary.Add("thinThickThinSmallGap", 32);
            dictionary.Add("thinThickThinMediumGap", 33);
            dictionary.Add("thinThickThinLargeGap", 34);
            ElementIndexTable.BorderStyleNames = dictionary;
        }

        BorderStyle result;
        int num;
        if (!ElementIndexTable.BorderStyleNames.TryGetValue(styleName, out num))
        {
            result = BorderStyle.None;
        }
        else
        {
            switch (num)
            {
                case 0:
                    result = BorderStyle.TwistedLines1;
                    break;
                case 1:
                    result = BorderStyle.Triple;
                    break;
                case 2:
                    result = BorderStyle.Triple;
                    break;
                case 3:
                    result = BorderStyle.DashSmallGap;
                    break;
                case 4:
                    result = BorderStyle.Single;
                    break;
                case 5:
                    result = BorderStyle.Single;
                    break;
                case 6:
                    result = BorderStyle.Dot;
                    break;
                case 7:
                    result = BorderStyle.DotDash;
                    break;
                case 8:
                    result = BorderStyle.DotDotDash;
                    break;
                case 9:
                    result = BorderStyle.DashLargeGap;
                    break;
                case 10:
                    result = BorderStyle.Double;
                    break;
                case 11:
                    result = BorderStyle.Double;
                    break;
                case 12:
                    result = BorderStyle.ThickThinSmallGap;
                    break;
                case 13:
                    result = BorderStyle.ThickThinSmallGap;
                    break;
                case 14:
                    result = BorderStyle.ThinThickSmallGap;
                    break;
                case 15:
                    result = BorderStyle.ThinThickThinSmallGap;
                    break;
                case 16:
                    result = BorderStyle.ThinThickThinMediumGap;
                    break;
                case 17:
                    result = BorderStyle.ThinThickThinMediumGap;
                    break;
                case 18:
                    result = BorderStyle.ThickThinMediumGap;
                    break;
                case 19:
                    result = BorderStyle.ThickThinMediumGap;
                    break;
                case 20:
                    result = BorderStyle.ThinThickMediumGap;
                    break;
                case 21:
                    result = BorderStyle.ThinThickMediumGap;
                    break;
                case 22:
                    result = BorderStyle.ThickThinLargeGap;
                    break;
                case 23:
                    result = BorderStyle.ThinThickLargeGap;
                    break;
                case 24:
                    result = BorderStyle.ThinThickThinLargeGap;
                    break;
                case 25:
                    result = BorderStyle.Thick;
                    break;
                case 26:
                    result = BorderStyle.Wave;
                    break;
                case 27:
                    result = BorderStyle.DoubleWave;
                    break;
                case 28:
                    result = BorderStyle.DashDotStroker;
                    break;
                case 29:
                    result = BorderStyle.Engrave3D;
                    break;
                case 30:
                    result = BorderStyle.Emboss3D;
                    break;
                case 31:
                    result = BorderStyle.Outset;
                    break;
                case 32:
                    result = BorderStyle.Inset;
                    break;
                case 33:
                    result = BorderStyle.Cleared;
                    break;
                case 34:
                    result = BorderStyle.None;
                    break;
                default:
                    result = BorderStyle.None;
                    break;
            }
        }
        return result;
    }

	// from WordXmlReader.5.2.cs
    private int ParseTwips2(string strSize)
    {
        float num;
        int stringKey = 13;

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            return (int)(float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Millimeter, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Pixel, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Inch, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        if (strSize.EndsWith(BookmarkStart.b("", stringKey)))
        {
            strSize = strSize.Replace(BookmarkStart.b("", stringKey), string.Empty);
            num = float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
            return (int)(((float)UnitConverter.GetInstance().ConvertUnits(num, global::Spire.Layouting.PrintUnits.Centimeter, global::Spire.Layouting.PrintUnits.Point)) * 20f);
        }

        return (int)float.Parse(strSize, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
    }

	// from WordXmlReader.14.cs
	private void ReadDocumentGrid(XmlReader reader, Section section)
	{
		float linePitch = ReadTwipsAttribute(reader, "w:linePitch", namespaceUris["w:linePitch"]);
		if (linePitch == float.MaxValue)
		{
			return;
		}
		SectionFormat sectionFormat;
		if (inHeaderFooter)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		sectionFormat.SetGridLinePitch(linePitch);
		string type = reader.GetAttribute("w:type", namespaceUris["w:type"]);
		if (type == "w:lines")
		{
			sectionFormat.SetGridType(GridPitchType.LinesOnly);
		}
		else if (type == "w:linesAndChars")
		{
			sectionFormat.SetGridType(GridPitchType.CharsAndLine);
		}
		else if (type == "w:snapToChars")
		{
			sectionFormat.SetGridType(GridPitchType.SnapToChars);
		}
		float spacing = ReadTwipsAttribute(reader, "w:linePitch", namespaceUris["w:linePitch"]);
		if (spacing != float.MaxValue)
		{
			sectionFormat.SetGridCharSpace((int)Math.Round(spacing * 20f));
		}
	}

	// from WordXmlReader.14.cs
	private void ReadPageNumbering(XmlReader reader, Section section)
	{
		SectionFormat sectionFormat;
		if (inHeaderFooter)
		{
			sectionFormat = section.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
		}
		else
		{
			sectionFormat = section.SectPr;
		}
		string format = reader.GetAttribute("w:start", namespaceUris["w:start"]);
		if (format != null && format != string.Empty)
		{
			if (format == "")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.Arabic);
			}
			else if (format == "w:lowerRoman")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.RomanLower);
			}
			else if (format == "w:upperRoman")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.RomanUpper);
			}
			else if (format == "")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.LetterLower);
			}
			else if (format == "w:numLetter")
			{
				sectionFormat.SetPageNumberStyle(PageNumberStyle.LetterUpper);
			}
		}
		string start = reader.GetAttribute("w:val", namespaceUris["w:val"]);
		if (start != null && start != string.Empty)
		{
			sectionFormat.SetRestartPageNumbering(true);
			sectionFormat.SetPageStartingNumber(int.Parse(start));
		}
	}

	// from WordXmlReader.2.2.cs
	private EditingGroup ReadEditingGroup(XmlReader reader)
	{
		string text = reader.GetAttribute(BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊銱谹", 1), attributeNames[BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊銱谹", 1)]);
		if (text == null || text == string.Empty)
		{
			return EditingGroup.None;
		}
		if (ElementIndexTable.EditingGroupIndex == null)
		{
			ElementIndexTable.EditingGroupIndex = new Dictionary<string, int>(6)
			{
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设设豹豵谶谶讲贵谮讷", 1),
					0
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹設设讲讲讲", 1),
					1
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设货谴讲讲", 1),
					2
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貉豵讶谸讲讲", 1),
					3
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貇誇設讲讲", 1),
					4
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貇讼貾", 1),
					5
				}
			};
		}
		int value;
		if (ElementIndexTable.EditingGroupIndex.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return EditingGroup.Administrators;
			case 1:
				return EditingGroup.Contributors;
			case 2:
				return EditingGroup.Current;
			case 3:
				return EditingGroup.Editors;
			case 4:
				return EditingGroup.Everyone;
			case 5:
				return EditingGroup.Owners;
			}
		}
		return EditingGroup.None;
	}

	// from WordXmlReader.13.cs
    private void ReadLocaleTarget(System.Xml.XmlReader reader, LocaleIds locales)
    {
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(value))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.SetFallbackLocale((short)localeId);
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(value))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.SetAlternateLocale((short)localeId);
            }
        }
        string bidiValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(bidiValue);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.SetDefaultLocale((short)localeId);
            }
        }
    }

	// from WordXmlReader.8.3.cs
    private void ReadPictureProperties(XmlReader reader, IDocumentObject documentObject)
    {
        string[] array;
        string[] strArray2;
        int index;

        DocPicture shape = documentObject as DocPicture;

        string id = reader.GetAttribute("id");
        if (id != null)
        {
            id = id.Trim();
            array = id.Split(new char[] { ';' });
            for (index = 0; index < array.Length; index++)
            {
                strArray2 = SplitColonPair(array[index]);
                if (strArray2 != null)
                {
                    ApplyPictureProperty(shape, strArray2[0], strArray2[1]);
                }
            }
        }

        shape.AlternativeText = reader.GetAttribute("o:title");

        id = reader.GetAttribute(BookmarkStart.b("", 1));
        if (!string.IsNullOrEmpty(id) && id == BookmarkStart.b("", 1))
        {
            shape.Borders.BorderType = BorderStyle.Single;
            shape.Borders.LineWidth = 0.5f;
            shape.Borders.Color = Color.Black;
            id = reader.GetAttribute("stroke");
            if (!string.IsNullOrEmpty(id))
            {
                string[] xt = id.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (xt.Length > 0)
                {
                    shape.Borders.Color = ColorTranslator.FromHtml(xt[0]);
                }
            }
            id = reader.GetAttribute("strokeWeight");
            if (!string.IsNullOrEmpty(id))
            {
                shape.Borders.LineWidth = ParseLengthToPoints(id);
            }
        }

        id = reader.GetAttribute(BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
        if (!string.IsNullOrEmpty(id))
        {
            shape.LayoutInCell = id != BookmarkStart.b("", 1);
        }

        id = reader.GetAttribute("wrapType");
        if (!string.IsNullOrEmpty(id))
        {
            shape.WrapPolygon = ParsePairs(id);
        }

        id = reader.GetAttribute(BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
        if (!string.IsNullOrEmpty(id))
        {
            shape.AllowOverlap = !(id == BookmarkStart.b("", 1) || id == BookmarkStart.b("", 1));
        }
    }

#if WELRITEC_GAP_READTABLEWRAP // repeat of DocxReader.ReadTablePositioning ReadTextWrapping(XmlReader, Table), which DocxReader.ReadTableElement names
	// from WordXmlReader.5.3.cs
    private void ReadTableWrap( XmlReader reader, Table table )
    {
        RowFormat format;
        if ( !hasContent )
            format = table.TableFormat;
        else
            format = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
        if ( !format.WrapTextAround )
            return;
        String value = reader.GetAttribute( BookmarkStart.b( "val", 16 ), attributeNames[ BookmarkStart.b( "val", 16 ) ] );
        if ( String.IsNullOrEmpty( value ) )
            return;

        if ( value == BookmarkStart.b( "around", 16 ) )
            format.Positioning.TableOverlap = false;
    }
#endif


	// from spr_.22.cs (class sprἭ, another rendering of this reader)
	private bool IsKnownTableAttribute(string A_0)
	{
		return A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9);
	}

	// from (out-of-build copy) DocxReader.11.3.cs
	internal string ExtractValue(string ID)
	{
		string value = Entries[ID].Value.ToString();
		Regex r_ID = new Regex("\uee2b", RegexOptions.IgnoreCase);
		if (value == null)
		{
			return null;
		}
		if (!value.Contains("\uee2b"))
		{
			return r_ID.Replace(value, string.Empty);
		}
		else
		{
			return value.Replace("\uee2b", string.Empty);
		}
	}

	// from (out-of-build copy) DocxReader.11.3.cs
	internal AltChunkPart ResolveField(string ID)
	{
		bool isPrefixed = ValuePrefix.StartsWith("ᝩ") || ValuePrefix.StartsWith("Ꝭ");
		string content = null;
		if (isPrefixed)
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries(ValuePrefix);
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee15"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("fontTable.xml");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee29"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("docProps/app.xml");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee2a"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("\uee2c");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else
		{
			DictionaryEntry d = Entries[ID];
			content = d.Value.ToString();
		}

		if (content == null)
		{
			return null;
		}
		content = content.Replace("\uee2b", null);
		return FindPart("\uee2d", content);
	}

	// from (out-of-build copy) DocxReader.15.3.cs
    private void ReadEntries(XmlReader reader, Dictionary<string, System.Collections.DictionaryEntry> tags)
    {
        string id = null;
        string content = null;
        string tag = null;
        string val = null;
        bool isFlagged = false;

        this.PushNamespace(reader, BookmarkStart.DecodeString("", 19));
        if (reader.LocalName != BookmarkStart.DecodeString("", 19))
        {
            reader.ReadInnerXml();
            return;
        }

        if (reader.IsEmptyElement)
            return;

        do
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
            id = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            content = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            tag = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
            if (id != null && content != null && tag != null)
            {
                if (content.StartsWith(BookmarkStart.DecodeString("", 19)))
                {
                    content = content.Remove(0, 1);
                }

                DictionaryEntry de = new DictionaryEntry(tag, content);
                tags.Add(id, de);

                if (tag.Equals(BookmarkStart.DecodeString("", 19)) && !this.NameList.Contains(content))
                {
                    this.NameList.Add(content);
                }

                val = reader.GetAttribute(BookmarkStart.DecodeString("", 19));
                isFlagged = val == BookmarkStart.DecodeString("", 19);
                if (isFlagged && !this.FieldFlags.ContainsKey(id))
                {
                    this.FieldFlags.Add(id, isFlagged);
                }
            }
        }
        while (reader.LocalName != BookmarkStart.DecodeString("", 19));

        this.PopNamespace();
    }

	// from (out-of-build copy) DocxReader.25.cs
    internal byte[] LoadBytes(string content)
    {
        return LoadResourceBytes(content, "DOCVARIABLE");
    }

	// from (out-of-build copy) DocxReader.25.cs
    private Dictionary<string, DictionaryEntry> LoadRelationships(string uri)
    {
        if (NestedEntries.ContainsKey(uri))
        {
            return NestedEntries[uri];
        }
        DocxPart packagePart = document.DocxPackage.GetPart("/docProps");
        if (!packagePart.GetItems().ContainsKey("/docProps" + uri))
            return null;
        if (packagePart.GetItems()["/docProps" + uri].GetStream() == null)
            return null;
        BookmarkItem part = packagePart.GetItems()["/docProps" + uri];
        part.GetStream().Position = 0;
        XmlReader xmlReader = XmlReaderFactory.Create(part.GetStream());
        Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
        ReadCustomProperties(xmlReader, dictionary);
        NestedEntries.Add(uri, dictionary);
        return NestedEntries[uri];
    }

	// from WordXmlReader.6.3.cs
	private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection items) {
		string text = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		string text2 = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		if (text == null && text2 == null) {
			return;
		}
		Field field = new Field(document);
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		FieldStack.Push(field);
		if (text != null) {
			DictionaryEntry item = FindFieldEntry(text);
			if (item.Key == null || item.Key.ToString() != BookmarkStart.b("", 5)) {
				return;
			}
			AddParagraphItem(field, items);
			string value = (string)item.Value;
			if (value.StartsWith(BookmarkStart.b("", 5))) {
				hyperlink.Type = HyperlinkType.Bookmark;
				hyperlink.BookmarkName = value.Replace(BookmarkStart.b("", 5), string.Empty);
			} else {
				field.m_fieldValue = BookmarkStart.b("", 5) + value.Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
				field.Code = BookmarkStart.b("", 5) + field.m_fieldValue;
				if (fieldFlags != null && Entries.ContainsKey(text) && !FieldFlags[text]) {
					field.IsLocal = true;
				}
			}
		} else {
			hyperlink.Type = HyperlinkType.Bookmark;
			hyperlink.BookmarkName = text2;
			AddParagraphItem(field, items);
		}
		FieldMark item3 = new FieldMark(document, FieldMarkType.FieldSeparator);
		AddParagraphItem(item3, items);
		field.Separator = item3;
		if (reader.LocalName.ToLower() == BookmarkStart.b("", 5)) {
			ReadParagraphItems2(reader, items);
			FieldMark item2 = new FieldMark(document, FieldMarkType.FieldEnd);
			AddParagraphItem(item2, items);
			field.End = item2;
			FieldStack.Pop();
		}
	}

	// from (out-of-build copy) DocxReader.10.cs
    private void ReadComboBoxItems(XmlReader reader, SdtComboBox combo)
    {
        int key = 4;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string startTagName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (!reader.EOF && reader.LocalName != startTagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case ("listItem"):
                        string value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        string displayText = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);

                        SdtListItem listItem = new SdtListItem(value, displayText);
                        combo.ListItems.Add(listItem);
                        break;
                    default:
                        break;
                }
                reader.Read();
                SkipToElement(reader);
            }
            else
            {
                reader.Read(); // move to next element
                SkipToElement(reader);
            }
        }
    }

	// from (out-of-build copy) DocxReader.10.cs
    private void ReadDropDownItems(XmlReader reader, SdtDropDownList ddl)
    {
        int key = 2;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string startTagName = reader.LocalName;
        reader.Read(); // stepping to next element
        SkipToElement(reader);
        while (!reader.EOF && reader.LocalName != startTagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case ("listItem"):
                        string value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        string displayText = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);

                        SdtListItem listItem = new SdtListItem(value, displayText);
                        ddl.ListItems.Add(listItem);
                        break;
                    default:
                        break;
                }
                reader.Read();
                SkipToElement(reader);
            }
            else
            {
                reader.Read(); // move to next element
                SkipToElement(reader);
            }
        }
    }

	// from (out-of-build copy) DocxReader.11.3.cs
	private ParagraphBase ParseShapeWithFormat(XmlReader reader, ParagraphItemCollection items, MemoryStream stream, PictureParagraph parser, CharacterFormat charFormat)
	{
		if (reader.LocalName != "\uee30")
			throw new XmlException("\uee31");

		MemoryStream shapeStream = CaptureNodeToStream(reader);
		shapeStream.Position = 0;
		WelriTec.Fields.Shape.ShapeBase shapeBase = ParseShape(shapeStream);
		if (shapeBase == null)
			return null;

		shapeBase.SetShapeAttr(189, parser == null || !parser.IsHidden);
		if (parser != null)
		{
			ShapeObject shapeObject = shapeBase as ShapeObject;
			shapeObject.Fill.Stretch = parser.ShapeOptions;
			shapeObject.Fill.Tiled = parser.IsBehindText;
			shapeObject.Fill.Tile = parser.LayoutFormat;
			if (!string.IsNullOrEmpty(parser.Title))
				shapeObject.AlternativeText = parser.Title;
			if (!string.IsNullOrEmpty(parser.Description))
				shapeObject.SetShapeAttr(4103, parser.Description);
		}

		ShapeObject shape = shapeBase as ShapeObject;
		if (shapeBase.ShapeType == ShapeType.OleObject)
			return shape.OleFormat;

		if (shape != null && shapeBase.ShapeType == ShapeType.TextBox && shape.HasInternalTextbox)
		{
			TextBox textBox = shape.InternerTextbox;
			if (stream != null)
			{
				stream.Position = 0;
				reader = XmlReaderFactory.ᜀ(stream);
				ReadTextBoxFormat(reader, textBox);
			}
			return textBox;
		}

		HeaderFooter headerFooter = items.GetOwnerHeaderFooter();
		if (headerFooter != null
			&& (headerFooter.Type == HeaderFooterType.HeaderOdd
				|| headerFooter.Type == HeaderFooterType.HeaderFirstPage
				|| headerFooter.Type == HeaderFooterType.HeaderEven)
			&& shapeBase.ShapePr.HasValue(192)
			&& shapeBase.Name.StartsWith("\uee32"))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = shape.CreateTextWatermark();
			return null;
		}

		if (shapeBase.ShapeType != ShapeType.Image
			&& shapeBase.ShapeType != ShapeType.NonPrimitive
			&& shapeBase.ShapeType != ShapeType.CustomShape)
			return shapeBase;

		if (!shape.HasImage)
			return shapeBase;

		if (headerFooter != null
			&& shapeBase.Name.StartsWith("\uee33")
			&& (headerFooter.Type == HeaderFooterType.HeaderEven
				|| headerFooter.Type == HeaderFooterType.HeaderOdd
				|| headerFooter.Type == HeaderFooterType.HeaderFirstPage))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = shape.CreatePictureWatermark();
			return null;
		}

		DocPicture picture = shape.ImageData;
		picture.IsShape = true;
		if (charFormat != null)
			picture.ApplyCharacterFormat(charFormat);
		return picture;
	}

	// from WordXmlReader.17.cs
	private string GetOptionalAttribute(XmlReader A_0, string A_1, string A_2)
	{
		while (A_0.AttributeCount != 0)
		{
			if (A_2 != null)
			{
				return A_0.GetAttribute(A_1, A_2);
			}
			return A_0.GetAttribute(A_1);
		}
		return null;
	}

	// from WordXmlReader.9.3.cs
    private string[] SplitColonPair(string A_0)
    {
        A_0 = A_0.Replace(BookmarkStart.b("28498", 13), string.Empty);
        char[] chArray = new char[1];
        chArray[0] = ':';
        char[] separator = chArray;
        string[] strArray = A_0.Split(separator);
        if (strArray.Length == 2)
        {
            return strArray;
        }
        return null;
    }

	// from WordXmlReader.19.cs
	internal string ResolveImageName(string key, bool usePrefixEntries, bool useDefaultEntries)
	{
		int seed = 15;
		string name = string.Empty;
		Dictionary<string, DictionaryEntry> entries;
		if (usePrefixEntries)
		{
			entries = LoadEntries(ValuePrefix);
			if (entries != null)
			{
				DictionaryEntry dicEntry = entries[key];
				name = (string)dicEntry.Value;
			}
		}
		else if (useDefaultEntries)
		{
			entries = LoadEntries(BookmarkStart.b("", seed));
			if (entries != null)
			{
				DictionaryEntry dicEntry = entries[key];
				name = dicEntry.Value.ToString();
			}
		}
		else if (ValuePrefix.StartsWith(BookmarkStart.b("", seed)))
		{
			entries = LoadEntries(BookmarkStart.b("", seed));
			DictionaryEntry dicEntry = entries[key];
			name = dicEntry.Value.ToString();
		}
		else if (!string.IsNullOrEmpty(ValuePrefix))
		{
			entries = LoadEntries(ValuePrefix);
			if (entries != null)
			{
				DictionaryEntry dicEntry = entries[key];
				name = dicEntry.Value.ToString();
			}
		}
		else if (Entries != null)
		{
			DictionaryEntry dicEntry = Entries[key];
			name = dicEntry.Value.ToString();
		}
		return name;
	}

	// from TextBoxParser.11.cs (another rendering of this reader; out of the build)
	private void ReadRowHeight(XmlReader reader, TableRow row)
	{
		int key = 14;
		float height = ReadTwipsAttribute(reader, BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		RowFormat format = row.RowFormat;
		if (rowRevisionEnabled)
		{
			format = row.RowFormat.FormatRevision.GetAttributes() as RowFormat;
		}
		if (height != float.MaxValue)
		{
			format.Height = height;
		}
		string heightRule = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (heightRule != null && heightRule == BookmarkStart.b("", key))
		{
			format.HeightType = TableRowHeightType.Exactly;
		}
	}

	// The paragraph-items reader under the name DocxReader.ReadBackground and .ReadField call it by: DocxReader.ReadParagraphContent(reader,
	// items) is the same member (the WordXmlReader rendering, 055 WordXmlReader.3, names it ReadParagraphItems).
	private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
	{
		this.ReadParagraphContent(reader, items);
	}
	// The wrap-text side of a wp:wrapSquare/wrapTight/wrapThrough (DocxReader.ParseTextBoxElement) under its name in DocxReader.ReadWidthPercent.
	private WelriTec.Documents.TextWrappingType ReadWrapTextType(XmlReader reader)
	{
		return this.ParseTextWrappingType(reader);
	}
}
