/*
 * Writes chart and sheet formatting as XML through the shared writer and records the generated ids
 * for later reference. Most element writers take the next value of the shared idCounter, write it
 * behind the DefaultTexts.Text prefix as an id attribute, emit nested properties, close the
 * element, and then store the same prefixed id in attributeValues under a caller-supplied key.
 * Because every writer advances the one counter, ids follow the order in which elements are
 * written, so reordering calls changes which id each key receives. ParseReferenceList turns an
 * editor's reference text into FormulaParser2 objects, which WriteEntryTree then writes as nested
 * elements.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter10
{
    /// <summary>
    /// Writes nothing and records no key when pvi() returns null.
    /// </summary>
    private void WriteSheetPart()
    {
        if (this.sheet.pvi() != null)
        {
            this.writer.WriteStartElement("item");
            XmlTextWriter xmlWriter = this.writer;
            string localName = "item";
            string ns = "";
            string idPrefix = DefaultTexts.Text;
            // The counter is advanced before use, so the id written here and the one stored at the
            // end of the block are the same number.
            this.idCounter++;
            xmlWriter.WriteAttributeString(localName, ns, null, idPrefix + this.idCounter);
            this.writer.WriteAttributeString("item", "item", null, "item");
            this.WriteTextProperties(this.sheet.pvi().mxe(), this.sheet.pvi().mxq(), this.sheet.pvi().mxi());
            this.writer.WriteEndElement();
            // The id is recorded only after the element is closed, and only in the non-null
            // branch, so FooterKey is absent when nothing was written.
            this.attributeValues.Add(this.FooterKey, DefaultTexts.Text + this.idCounter);
        }
    }

    /// <summary>
    /// Handles five formats in a fixed order, each with the same shape: a container element, up to
    /// two line records, then the text format. Every written element takes a new id, so which keys
    /// get ids, and their values, depend on which formats are filled.
    /// </summary>
    private void WriteSheetItems()
    {
        ChartElementFormat firstPart = this.sheet.pun();
        ChartElementFormat secondPart = this.sheet.puo();
        ChartElementFormat thirdPart = this.sheet.pur();
        ChartElementFormat fourthPart = this.sheet.puq();
        ChartElementFormat fifthPart = this.sheet.pup();
        // An unfilled format is skipped entirely, including its lines and text format, and none of
        // its keys are recorded.
        if (firstPart.IsFilled())
        {
            this.WriteRangeEntry(firstPart, this.definedNameKey);
            // A line record is written, and its key recorded, only when aoll() differs from mnm.
            if (firstPart.SecondLine().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(firstPart.SecondLine(), this.shapeKey, true);
            }
            if (firstPart.LineOrCreate().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(firstPart.LineOrCreate(), this.referenceKey, true);
            }
            this.WriteSheetItem(firstPart.TextFormat(), this.firstKey);
        }
        // Unlike the other four, this format is also written when currentChar is in the helper's
        // blank category, even if it is not filled.
        if (secondPart.IsFilled() || SpreadsheetHelpers.IsBlankCategory(this.currentChar))
        {
            this.WriteRangeNode(secondPart, this.footerKey);
            if (secondPart.SecondLine().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(secondPart.SecondLine(), this.CountKey, true);
            }
            if (secondPart.LineOrCreate().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(secondPart.LineOrCreate(), this.PageKey, true);
            }
            this.WriteSheetItem(secondPart.TextFormat(), this.rowKey);
        }
        if (thirdPart.IsFilled())
        {
            this.WriteRangeNode(thirdPart, this.labelKey);
            if (thirdPart.SecondLine().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(thirdPart.SecondLine(), this.CountKey, true);
            }
            if (thirdPart.LineOrCreate().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(thirdPart.LineOrCreate(), this.PageKey, true);
            }
            this.WriteSheetItem(thirdPart.TextFormat(), this.fifthKey);
        }
        if (fourthPart.IsFilled())
        {
            this.WriteRangeEntry(fourthPart, this.footerKey2);
            if (fourthPart.SecondLine().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(fourthPart.SecondLine(), this.commentKey, true);
            }
            if (fourthPart.LineOrCreate().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(fourthPart.LineOrCreate(), this.linkKey, true);
            }
            this.WriteSheetItem(fourthPart.TextFormat(), this.columnKey);
        }
        if (fifthPart.IsFilled())
        {
            this.WriteRangeNode(fifthPart, this.altTextKey);
            if (fifthPart.SecondLine().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(fifthPart.SecondLine(), this.chartKey, true);
            }
            if (fifthPart.LineOrCreate().aoll() != FillPatternMode.mnm)
            {
                this.WriteTypedNode(fifthPart.LineOrCreate(), this.imageKey, true);
            }
            this.WriteSheetItem(fifthPart.TextFormat(), this.formulaKey);
        }
    }

    /// <summary>
    /// Differs from WriteRangeNode only in the element name, the second type attribute value
    /// (nodeTypeNameA instead of mergeKey) and the options writer (WritePrintOptions instead of
    /// WriteSheetOptions).
    /// </summary>
    private void WriteRangeEntry(ChartElementFormat format, string key)
    {
        this.writer.WriteStartElement("c");
        XmlTextWriter xmlWriter = this.writer;
        string localName = "r";
        string ns = "";
        string idPrefix = DefaultTexts.Text;
        // Incremented before writing, so for example a counter at 4 produces id 5 both in the
        // attribute and in attributeValues.
        this.idCounter++;
        xmlWriter.WriteAttributeString(localName, ns, null, idPrefix + this.idCounter);
        this.writer.WriteAttributeString("t", "t", null, "t");
        this.writer.WriteAttributeString("t", "t", null, this.nodeTypeNameA);
        this.WritePrintOptions(format);
        this.WriteTextProperties(format.Fill().mxe(), format.Border(), format.Fill().mxi());
        this.WriteFontElement(format.Glow().BuildRecords());
        this.writer.WriteEndElement();
        this.attributeValues.Add(key, DefaultTexts.Text + this.idCounter);
    }

    private void WriteRangeNode(ChartElementFormat format, string key)
    {
        this.writer.WriteStartElement("v");
        XmlTextWriter xmlWriter = this.writer;
        string localName = "r";
        string ns = "";
        string idPrefix = DefaultTexts.Text;
        this.idCounter++;
        xmlWriter.WriteAttributeString(localName, ns, null, idPrefix + this.idCounter);
        this.writer.WriteAttributeString("t", "t", null, "t");
        this.writer.WriteAttributeString("t", "t", null, this.mergeKey);
        this.WriteSheetOptions(format);
        this.WriteTextProperties(format.Fill().mxe(), format.Border(), format.Fill().mxi());
        this.WriteFontElement(format.Glow().BuildRecords());
        this.writer.WriteEndElement();
        this.attributeValues.Add(key, DefaultTexts.Text + this.idCounter);
    }

    /// <summary>
    /// Writes one line record with its own id; null is passed as the third text property and the
    /// flag is forwarded unchanged.
    /// </summary>
    private void WriteTypedNode(ElementRecord record, string key, bool flag)
    {
        this.writer.WriteStartElement("t");
        XmlTextWriter xmlWriter = this.writer;
        string localName = "r";
        string ns = "";
        string idPrefix = DefaultTexts.Text;
        this.idCounter++;
        xmlWriter.WriteAttributeString(localName, ns, null, idPrefix + this.idCounter);
        this.writer.WriteAttributeString("t", "t", null, "t");
        this.WriteTextProperties(record.GetColor(), record, null, flag);
        this.writer.WriteEndElement();
        this.attributeValues.Add(key, DefaultTexts.Text + this.idCounter);
    }

    private void WriteEmptyEntry(CellEditor editor)
    {
        this.writer.WriteStartElement("t");
        this.writer.WriteAttributeString("t", "t", null, this.nodeTypeNameA);
        this.WriteDimension(2, 1);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the Source of the first parsed reference, or null when aicc() returns null or
    /// parsing yields no entries.
    /// </summary>
    private string WriteEntryTree(CellEditor editor)
    {
        string str = editor.aicc();
        if (str != null)
        {
            ArrayList list = this.ParseReferenceList(editor.RawFormatIndex(), str);
            // str is reused as the return value, so it is cleared here so that it can capture only
            // the first parser's Source.
            str = null;
            foreach (FormulaParser2 parser in list)
            {
                this.writer.WriteStartElement("e" + FormulaReferenceHelper.ErrorClassToText(parser.State) + "");
                this.writer.WriteAttributeString("t", "t", null, parser.Source);
                if (str == null)
                {
                    str = parser.Source;
                }
                foreach (ItemGroup group in parser.Tokens)
                {
                    string text = group.Text2;
                    this.writer.WriteStartElement("v" + FormulaReferenceHelper.OperatorKindToText(group.Kind));
                    // Each part is a pair whose first item is the attribute's local name and whose
                    // second is its value.
                    foreach (string[] strArray in group.Parts)
                    {
                        this.writer.WriteAttributeString("t", strArray[0], null, strArray[1]);
                    }
                    if (text != null)
                    {
                        this.writer.WriteString(text);
                    }
                    this.writer.WriteEndElement();
                }
                this.writer.WriteEndElement();
            }
        }
        return str;
    }

    /// <summary>
    /// Expects the culture name to have at least one hyphen; for example en-US gives en and US. A
    /// name with no hyphen leaves a single part, and reading strArray[1] then throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void WriteNameParts(CellEditor editor)
    {
        this.writer.WriteStartElement("a");
        char[] separator = new char[] { '-' };
        string[] strArray = this.sheetProvider.GetSheetLayout().jvg().adat().Culture().Name.Split(separator);
        this.writer.WriteAttributeString("a", "a", null, this.selectionKey);
        this.writer.WriteAttributeString("a", "a", null, strArray[0]);
        this.writer.WriteAttributeString("a", "a", null, strArray[1]);
        this.WriteDimension(2, 1);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each attribute only for a positive value; zero or negative arguments leave the
    /// element without that attribute.
    /// </summary>
    private void WriteDimension(int first, int second)
    {
        this.writer.WriteStartElement("m");
        if (first > 0)
        {
            this.writer.WriteAttributeString("m", "m", null, first.ToString());
        }
        if (second > 0)
        {
            this.writer.WriteAttributeString("m", "m", null, second.ToString());
        }
        this.writer.WriteEndElement();
    }

    private void WriteText(string text)
    {
        this.writer.WriteStartElement("f");
        this.writer.WriteString(text);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// A null or empty value omits the value attribute, and the fixed attribute is added only when
    /// flag is true.
    /// </summary>
    private void WriteOptionalElement(string name, string value, bool flag)
    {
        this.writer.WriteStartElement("i" + name);
        if ((value != null) && (value != ""))
        {
            this.writer.WriteAttributeString("i", "i", null, value);
        }
        if (flag)
        {
            this.writer.WriteAttributeString("i", "i", null, "i");
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses one of several cases from the text and the index; an empty text with an index of
    /// zero or less returns an empty list.
    /// </summary>
    private ArrayList ParseReferenceList(int index, string text)
    {
        ArrayList list = new ArrayList();
        // An empty text is first replaced by the label text for a positive index before the
        // remaining cases are tested.
        if (SpreadsheetHelpers.IsEmpty(text) && (index > 0))
        {
            text = StyleBuilders.GetLabelText(index);
        }
        // If the text is still empty, a positive index yields a single parser built from the code
        // alone.
        if (SpreadsheetHelpers.IsEmpty(text))
        {
            if (index > 0)
            {
                FormulaParser2 reference = new FormulaParser2();
                reference.InitializeFromCode(index);
                list.Add(reference);
            }
            return list;
        }
        // Any occurrence of "a" sends the whole text to AddNumberedEntry and skips quoted-list
        // splitting.
        if (text.IndexOf("a") != -1)
        {
            this.AddNumberedEntry(index, list);
            return list;
        }
        string[] strArray = SpreadsheetHelpers.SplitQuotedList(text);
        // One part or none becomes a single parser named "a" plus the index.
        if (strArray.Length <= 1)
        {
            FormulaParser2 item = new FormulaParser2();
            item.ParseExpression("a" + index, index, text);
            list.Add(item);
            return list;
        }
        FormulaParser2 current = null;
        // For index 5 and three parts, the parsers are named "50", "51" and "a5"; only the last
        // takes the "a" form.
        for (int i = 0; i < strArray.Length; i++)
        {
            string name;
            if (i == (strArray.Length - 1))
            {
                name = "a" + index;
            }
            else
            {
                name = "" + index + "" + i;
            }
            current = new FormulaParser2();
            current.ParseExpression(name, index, strArray[i]);
            if (i != (strArray.Length - 1))
            {
                // Every parser except the last gets an extra pair, which marks that another part
                // follows.
                current.Items.Add(new string[] { "a", "a" });
            }
            list.Add(current);
        }
        // current is the last parser here, and it is non-null because this point is reached only
        // with more than one part; it receives the total part count.
        current.AddAddressRows(strArray.Length);
        return list;
    }
}
