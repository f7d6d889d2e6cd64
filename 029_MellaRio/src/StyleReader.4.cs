/*
 * Reads XML elements into the object reached through parseContext.alms and objects returned by its
 * fml() method. ParseSheetFlags walks an element's children and hands them to ParseMargins or
 * ParseItemList; ParseItemList in turn passes one kind of child to ParseCellFormat and turns every
 * other child into an entry of the acjn list. ParseChildElements is a separate path that passes
 * matching children to ParseStyleElement, which copies attributes into alms and into an optional
 * LabelSet3, and resolves a reference through ObjectCache to a Cell5. Element and attribute names
 * are compared against strings returned by CellsColor.b for a key that is fixed in each method,
 * and child nodes that are not elements, such as text or comments, are skipped.
 */
#pragma warning disable

internal partial class StyleReader
{
    /// <summary>
    /// Only direct children are examined. The third name match clears enabled. Because fla is
    /// written only while enabled is still true, a match leaves fla at whatever value it already
    /// had instead of setting it to false.
    /// </summary>
    private void ParseSheetFlags(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 2;
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        bool enabled = true;
        for (int index = 0; index < nodes.Count; index++)
        {
            // The as-cast yields null for any node that is not an element, so whitespace, text and
            // comment nodes fall through to continue.
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }
            string name = child.LocalName;
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                ParseMargins(child, parseContext);
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                ParseItemList(child, parseContext);
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                enabled = false;
            }
        }
        if (enabled)
        {
            parseContext.alms.fla = enabled;
        }
    }

    private void ParseMargins(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 13;
        PageMargins margins = parseContext.alms.fml();
        // adrv returns null when the value is absent, and in that case the corresponding margin
        // setter is not called, so the margin keeps its previous value.
        string text = ValueConverter4.adrv(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        double value = 0.0;
        if (text != null)
        {
            value = ValueConverter4.adtk(text);
            // The parsed number is scaled down by 100000, so a text value of 50000 is passed on as
            // 0.5.
            margins.acjo(value / 100000.0);
        }
        text = ValueConverter4.adrv(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        if (text != null)
        {
            value = ValueConverter4.adtk(text);
            margins.acjq(value / 100000.0);
        }
        text = ValueConverter4.adrv(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        if (text != null)
        {
            value = ValueConverter4.adtk(text);
            margins.acjs(value / 100000.0);
        }
        text = ValueConverter4.adrv(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        if (text != null)
        {
            value = ValueConverter4.adtk(text);
            margins.acjp(value / 100000.0);
        }
    }

    private void ParseItemList(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 3;
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }
            string name = child.LocalName;
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                ParseCellFormat(child, parseContext);
            }
            else
            {
                // The list is created only when acjn is still null, so entries from several
                // ParseItemList calls accumulate instead of replacing one another.
                if (parseContext.alms.fml().acjn == null)
                {
                    parseContext.alms.fml().acjn = new System.Collections.ArrayList();
                }
                // Every element child that does not match the name is converted and appended, so
                // the list keeps the document order of these children.
                parseContext.alms.fml().acjn.Add(ColorParser.aywd(child));
            }
        }
    }

    private void ParseCellFormat(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 10;
        // The style is stored at the end only if both colours were found; if a name occurs twice,
        // the later child overwrites the earlier colour and alpha.
        CellStyleInfo2 style = new CellStyleInfo2();
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }
            string name = child.LocalName;
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                System.Xml.XmlTextReader reader = CreateReader(child);
                EntryCollection entries = new EntryCollection();
                style.BackColor = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(aywr);
                style.BackColor.bant = ColorFactory.axab(reader, entries);
                // The alpha entry is filled in by axab while it reads the colour. The cast below
                // needs a boxed int and throws if the entry holds another type.
                object alpha = entries.aktp(PropertyKey.Alpha);
                if (alpha != null)
                {
                    style.amoa = (int)alpha;
                }
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                System.Xml.XmlTextReader reader = CreateReader(child);
                EntryCollection entries = new EntryCollection();
                style.amob = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(aywr);
                style.amob.bant = ColorFactory.axab(reader, entries);
                object alpha = entries.aktp(PropertyKey.Alpha);
                if (alpha != null)
                {
                    style.amoc = (int)alpha;
                }
            }
        }
        // A style with only one of the two colours is dropped, and acjm keeps its previous value.
        if (style.BackColor != null && style.amob != null)
        {
            parseContext.alms.fml().acjm = style;
        }
    }

    /// <summary>
    /// Children with any other name are ignored.
    /// </summary>
    private void ParseChildElements(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 19;
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }
            string name = child.LocalName;
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                ParseStyleElement(child, parseContext);
            }
        }
    }

    private void ParseStyleElement(System.Xml.XmlElement element, ParseContext2 parseContext)
    {
        int key = 11;
        // settings refers to the same object as parseContext.alms, so every write through settings
        // lands there.
        BorderSettings settings = parseContext.alms;
        LabelSet3 labels = null;
        // The chain requires fks and lxu to be non-null. When aiyk is null, labels stays null and
        // only the label writes are skipped; the writes to settings still happen.
        if (parseContext.alms.fks.lxu.aiyk != null)
        {
            labels = parseContext.alms.fks.lxu.aiyk.iyi.iym;
        }
        // Attributes are matched by Name, which includes any prefix, while children below are
        // matched by LocalName.
        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string attributeName = attribute.Name;
            string attributeValue = attribute.Value;
            if (attributeName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                settings.flz(ValueConverter4.adrz(attributeValue));
            }
            else if (attributeName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                if (labels != null)
                {
                    labels.agmy = attributeValue;
                }
            }
            else if (attributeName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                settings.fmb(attributeValue);
            }
            else if (attributeName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                settings.fmd(attributeValue);
            }
            else if (attributeName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)
                && attributeValue == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                settings.fmq(true);
            }
        }
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }
            string name = child.LocalName;
            if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                if (labels != null)
                {
                    labels.SecondLabel = ColorParser.aywd(child);
                }
                // SecondLabel has already been set at this point, so it is assigned even when the
                // reference attribute is missing or cannot be resolved.
                string reference = ValueConverter4.adrv(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
                if (reference == null)
                {
                    continue;
                }
                // A missing cache entry skips this child silently, and a cached object that is not
                // a Cell5 makes the cast throw.
                object cached = ObjectCache[reference];
                if (cached == null)
                {
                    continue;
                }
                Cell5 cell = (Cell5)cached;
                string text = cell.lwu;
                // Reading text[0] requires lwu to be non-null and non-empty. Only one leading '#'
                // is removed, so "#A1" becomes "A1" and "##A1" becomes "#A1".
                if (text[0] == '#')
                {
                    text = text.Substring(1);
                }
                settings.fmt(text);
            }
            else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
            {
                if (labels != null)
                {
                    labels.agna = ColorParser.aywd(child);
                }
            }
        }
    }
}
