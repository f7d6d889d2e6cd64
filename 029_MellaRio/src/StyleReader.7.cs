internal partial class StyleReader
{
    /// <summary>
    /// Accepts a record when the kind read from the context is Cell, FormatPart, Border or Section,
    /// which are the kinds the Read methods below assign through almu.
    /// </summary>
    private bool CanReadRecord(ParseContext2 context)
    {
        context.almt();
        NodeKind2 kind = context.almt();
        if (kind == NodeKind2.Cell)
        {
            return true;
        }
        switch (kind)
        {
            case NodeKind2.FormatPart:
            case NodeKind2.Border:
            case NodeKind2.Section:
                return true;
        }
        // A zero value from almv accepts the record before any check on almq is made.
        if ((int)context.almv() == 0)
        {
            return true;
        }
        // A non-default almq is put through a round trip, adru and then adst. A result of Unknown
        // rejects the record outright, and a round trip that returns the same ColumnInfo3 accepts
        // it.
        if (context.almq != ColumnInfo3.Default)
        {
            CommandId commandId = ValueConverter4.adru(context.almq);
            if (commandId == CommandId.Unknown)
            {
                return false;
            }
            ColumnInfo3 columnInfo = ValueConverter4.adst(commandId);
            if (columnInfo == context.almq)
            {
                return true;
            }
        }
        // When no earlier rule decides, the record is accepted only when almt yields None.
        return context.almt() == NodeKind2.None;
    }

    /// <summary>
    /// Each font element overwrites the same four context fields, so after the loop they hold the
    /// attributes of the last font in document order. The patternFill branch of ReadCellStyle
    /// writes these same fields, so whichever of the two runs later wins.
    /// </summary>
    private void ReadEntries(System.Xml.XmlElement element, ParseContext2 context)
    {
        System.Xml.XmlElement xmlElement = null;
        System.Xml.XmlNodeList xmlNodeList = XmlHelper.GetElementsByTagNameNs(element, "font", this.elementPrefix);
        for (int j = 0; j < xmlNodeList.Count; j++)
        {
            xmlElement = (System.Xml.XmlElement)xmlNodeList[j];
            if (xmlElement != null)
            {
                string name = ValueConverter4.adrv(xmlElement, "name");
                context.alml = name;
                context.almn = ValueConverter4.adrv(xmlElement, "size");
                context.almm = ValueConverter4.adrv(xmlElement, "color");
                context.almo = ValueConverter4.adrv(xmlElement, "charset");
            }
        }
    }

    private void ReadChildren(System.Xml.XmlElement element, ParseContext2 context)
    {
        // When almj is set, the element itself is dispatched and the child loop is skipped.
        if (context.almj)
        {
            this.ReadElement(element, context);
            return;
        }
        foreach (object current in element)
        {
            if (!(current is System.Xml.XmlElement))
            {
                continue;
            }
            // Children are tried in order and the first one ReadElement recognises ends the loop;
            // unrecognised children return false and are passed over.
            if (this.ReadElement((System.Xml.XmlElement)current, context))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Routes by local name and returns true for any recognised name, even if the handler sets
    /// nothing. Both numFmt and border go through ReadFormat, and font only resets the kind to
    /// None.
    /// </summary>
    private bool ReadElement(System.Xml.XmlElement element, ParseContext2 context)
    {
        string localName = element.LocalName;
        if (localName == "alignment")
        {
            this.ReadValueAttribute(element, context);
            return true;
        }
        if (localName == "fill")
        {
            this.ReadCellStyle(element, context);
            return true;
        }
        if (localName == "numFmt")
        {
            this.ReadFormat(element, context);
            return true;
        }
        if (localName == "font")
        {
            context.almu(NodeKind2.None);
            return true;
        }
        if (localName == "border")
        {
            this.ReadFormat(element, context);
            return true;
        }
        return false;
    }

    private void ReadFormat(System.Xml.XmlElement element, ParseContext2 context)
    {
        System.Xml.XmlElement xmlElement = ValueConverter4.adru(element, "trivial");
        if (xmlElement != null)
        {
            System.Xml.XmlElement xmlElement2 = ValueConverter4.adru(xmlElement, "left");
            if (xmlElement2 != null && ValueConverter4.adrv(xmlElement2, "style") == "")
            {
                context.almu(NodeKind2.Border);
                return;
            }
        }
        // Without a start element the method stops here, leaving almq and the kind exactly as they
        // were.
        System.Xml.XmlElement xmlElement3 = ValueConverter4.adru(element, "start");
        if (xmlElement3 == null)
        {
            return;
        }
        System.Xml.XmlElement xmlElement4 = ValueConverter4.adru(xmlElement3, "left");
        if (xmlElement4 != null)
        {
            string value = ValueConverter4.adrv(xmlElement4, "style");
            if (value != null)
            {
                // almq is overwritten before the Thin check, so a non-Thin style still replaces
                // the earlier value; CanReadRecord later tests that value.
                context.almq = ValueConverter4.adti(value);
                if (context.almq == ColumnInfo3.Thin)
                {
                    context.almu(NodeKind2.Cell);
                }
            }
        }
        // An end element under start sets CommandId.None, whether or not the left style was read.
        if (ValueConverter4.adru(xmlElement3, "end") != null)
        {
            context.almu(CommandId.None);
        }
    }

    private void ReadCellStyle(System.Xml.XmlElement element, ParseContext2 context)
    {
        // Only the first gradientFill child is handled, and the method returns right after it, so
        // any patternFill that comes later in the same element is ignored.
        foreach (object current in element)
        {
            if (!(current is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement child = (System.Xml.XmlElement)current;
            if (child.LocalName == "gradientFill")
            {
                // Only the first stop child is processed; the return after its inner loop ends the
                // whole method.
                foreach (object current2 in child)
                {
                    if (!(current2 is System.Xml.XmlElement))
                    {
                        continue;
                    }
                    System.Xml.XmlNode xmlNode = (System.Xml.XmlNode)current2;
                    if (xmlNode.LocalName != "stop")
                    {
                        continue;
                    }
                    foreach (object current3 in xmlNode)
                    {
                        if (!(current3 is System.Xml.XmlElement))
                        {
                            continue;
                        }
                        System.Xml.XmlNode xmlNode2 = (System.Xml.XmlNode)current3;
                        if (xmlNode2.LocalName == "fgColor")
                        {
                            context.almh = ValueConverter4.adrv(xmlNode2, "rgb");
                            // The rgb value is kept in almh even when it is not a known cache key;
                            // only a known key marks the kind as Section.
                            if (this.IsStyleKeyKnown(context.almh))
                            {
                                context.almu(NodeKind2.Section);
                            }
                        }
                        else if (xmlNode2.LocalName == "")
                        {
                            context.alms = this.ayws.atez(NodeKind2.Fill, 0, 0, 0, 0, 0, 0);
                            context.almu();
                            string positionKey = ValueConverter4.adrv(xmlNode2, "position");
                            Cell5 cell = (Cell5)this.ObjectCache[positionKey];
                            // The key is the file name with color replaced by bgcolor; for
                            // example, color1.png becomes bgcolor1.png.
                            string key = PathHelper.GetFileName(cell.lwu).Replace("color", "bgcolor");
                            string value = ValueConverter4.advu(PathHelper.GetDirectoryName(cell.lwu) + "color" + key);
                            context.alms.flb = value;
                            this.CollectMatchingKeys((System.Xml.XmlElement)xmlNode2, key);
                        }
                    }
                    return;
                }
                return;
            }
            if (child.LocalName == "patternFill")
            {
                // Within patternFill only the first matching child is read before the break, but
                // the outer loop goes on to the remaining children of element.
                foreach (object current4 in child)
                {
                    if (!(current4 is System.Xml.XmlElement))
                    {
                        continue;
                    }
                    System.Xml.XmlNode xmlNode3 = (System.Xml.XmlNode)current4;
                    if (xmlNode3.LocalName != "")
                    {
                        continue;
                    }
                    string name = ValueConverter4.adrv(xmlNode3, "patternType");
                    context.alml = name;
                    context.almn = ValueConverter4.adrv(xmlNode3, "bgColor");
                    context.almm = ValueConverter4.adrv(xmlNode3, "fgColor");
                    context.almo = ValueConverter4.adrv(xmlNode3, "index");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false rather than probing the cache when either the key or ObjectCache is null.
    /// </summary>
    private bool IsStyleKeyKnown(string key)
    {
        return key != null && this.ObjectCache != null && this.ObjectCache.ContainsKey(key);
    }

    private void ReadValueAttribute(System.Xml.XmlElement element, ParseContext2 context)
    {
        // The alignment and then protection elements must both be found, or the method returns
        // with the context unchanged.
        System.Xml.XmlElement xmlElement = ValueConverter4.adru(element, "alignment");
        if (xmlElement == null)
        {
            return;
        }
        System.Xml.XmlElement xmlElement2 = ValueConverter4.adru(xmlElement, "protection");
        if (xmlElement2 == null)
        {
            return;
        }
        // horizontal is tried first and a second attribute is used only when it is missing; almi
        // records whether that fallback produced a value.
        context.almh = ValueConverter4.adrv(xmlElement2, "horizontal");
        if (context.almh == null)
        {
            context.almh = ValueConverter4.adrv(xmlElement2, "");
            context.almi = (context.almh != null);
        }
        // Only a value that is a key in ObjectCache marks the kind as FormatPart, which
        // CanReadRecord then accepts.
        if (this.IsStyleKeyKnown(context.almh))
        {
            context.almu(NodeKind2.FormatPart);
        }
    }
}
