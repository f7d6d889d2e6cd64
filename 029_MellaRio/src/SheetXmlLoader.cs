/// <summary>
/// Reads colour entries and font collections from an XML document into the workbook's palette. The
/// loader is built either from a workbook or from a registry whose Host supplies the workbook. Load
/// stores the document and then walks it. ReadDocument finds one container child of the root and
/// sends each element child to ReadColorScheme or ReadFontScheme by its local name. Colours go into
/// palette.Colors at an index derived from the colour element's name, and font collections go into
/// FontScheme's MajorFont and MinorFont. Child nodes that are not elements are skipped at every
/// level.
/// </summary>
internal class SheetXmlLoader
{
    /// <summary>
    /// Set only by the registry constructor; the workbook constructor leaves it null.
    /// </summary>
    private SheetRegistry registry;

    private Workbook3 workbook;

    private string partName;

    /// <summary>
    /// Set by Load and read by ReadDocument, so Load must run before any reading happens.
    /// </summary>
    private System.Xml.XmlDocument document;

    internal SheetXmlLoader(SheetRegistry registry, string partName)
    {
        this.registry = registry;
        // The workbook comes from the registry's Host, so both constructors leave the same field
        // ready for the readers.
        this.workbook = registry.Host;
        this.partName = partName;
    }

    internal SheetXmlLoader(Workbook3 workbook, string partName)
    {
        this.workbook = workbook;
        this.partName = partName;
    }

    internal void Load(System.Xml.XmlDocument document)
    {
        // The document must be stored first, because ReadDocument reaches it only through this
        // field.
        this.document = document;
        this.ReadDocument();
    }

    private void ReadDocument()
    {
        // The flag is set only when a root element exists, its namespace matches and there is an
        // active sheet. Otherwise the flag is left as it was, not reset to false.
        if (this.document.DocumentElement != null
            && this.document.DocumentElement.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
            && this.workbook.ActiveSheet != null)
        {
            this.workbook.ActiveSheet.HasThemeNamespace = true;
        }

        System.Xml.XmlElement elements = CellTokenMapper.FindChildElement(this.document.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        // Without the container element the method returns before reading anything, and the
        // palette stays untouched.
        if (elements == null)
        {
            return;
        }

        foreach (object node in elements.ChildNodes)
        {
            System.Xml.XmlElement element = node as System.Xml.XmlElement;
            if (element == null)
            {
                continue;
            }

            // Matching uses LocalName, so a namespace prefix does not affect dispatch. Element
            // children whose names match neither branch are ignored.
            string name = element.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                this.ReadColorScheme(element);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                this.ReadFontScheme(element);
            }
        }
    }

    private void ReadFontScheme(System.Xml.XmlElement element)
    {
        System.Xml.XmlElement majorFont = CellTokenMapper.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        // A missing element leaves the existing MajorFont in place rather than clearing it. The
        // minor branch below works the same way.
        if (majorFont != null)
        {
            this.workbook.palette.FontScheme.MajorFont = this.ReadFontCollection(majorFont);
        }

        System.Xml.XmlElement minorFont = CellTokenMapper.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (minorFont != null)
        {
            this.workbook.palette.FontScheme.MinorFont = this.ReadFontCollection(minorFont);
        }
    }

    private HeaderFooterText ReadFontCollection(System.Xml.XmlElement element)
    {
        // Values not found in the XML keep whatever a new HeaderFooterText holds by default.
        HeaderFooterText fonts = new HeaderFooterText();
        foreach (object node in element.ChildNodes)
        {
            System.Xml.XmlElement child = node as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }

            string name = child.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string latin = CellTokenMapper.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                // A missing or empty attribute is ignored, so it cannot blank out a value. If the
                // element repeats, the last non-empty value wins.
                if (!string.IsNullOrEmpty(latin))
                {
                    fonts.Latin = latin;
                }
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string eastAsian = CellTokenMapper.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                if (!string.IsNullOrEmpty(eastAsian))
                {
                    fonts.EastAsian = eastAsian;
                }
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string complexScript = CellTokenMapper.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                if (!string.IsNullOrEmpty(complexScript))
                {
                    fonts.ComplexScript = complexScript;
                }
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string script = CellTokenMapper.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                string typeface = CellTokenMapper.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                // Script entries need both attributes to be non-null. Unlike the branches above,
                // an empty string is accepted here.
                if (script != null && typeface != null)
                {
                    int index = this.workbook.palette.FontScheme.GetScriptIndex(script);
                    // A -1 index from GetScriptIndex means the script is not recognised, and that
                    // typeface is dropped.
                    if (index != -1)
                    {
                        fonts.Scripts[index] = typeface;
                    }
                }
            }
        }

        return fonts;
    }

    private void ReadColorScheme(System.Xml.XmlElement element)
    {
        // Name is overwritten with whatever GetAttributeValue returns, even when the attribute is
        // absent.
        this.workbook.palette.Name = CellTokenMapper.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        for (int index = 0; index < nodes.Count; index++)
        {
            object node = nodes[index];
            if (!(node is System.Xml.XmlElement))
            {
                continue;
            }

            // ReadColor returns null for an entry whose fill colour stays empty, and such entries
            // are skipped.
            ColorStyle color = this.ReadColor((System.Xml.XmlElement)node);
            if (color == null)
            {
                continue;
            }

            // The slot comes from Title, which ReadColor sets to the element's local name. If two
            // elements map to the same index, the later one overwrites the earlier.
            int colorIndex = CellTokenMapper.MatchNameIndex(color.Title);
            this.workbook.palette.Colors[colorIndex] = color;
        }
    }

    private ColorStyle ReadColor(System.Xml.XmlElement element)
    {
        ColorStyle color = new ColorStyle();
        // The entry starts with an empty fill, so if nothing sets a fill, the IsEmpty check at the
        // end rejects it.
        color.SetFillColor(System.Drawing.Color.Empty);
        System.Xml.XmlNodeList nodes = element.ChildNodes;
        // Collects the colour text from whichever branch matches. It stays null if neither branch
        // supplies a value.
        string value = null;
        for (int index = 0; index < nodes.Count; index++)
        {
            System.Xml.XmlElement child = nodes[index] as System.Xml.XmlElement;
            if (child == null)
            {
                continue;
            }

            if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                System.Xml.XmlAttribute lastColor = XmlHelper2.FindAttributeByLocalName(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                if (lastColor != null)
                {
                    // This attribute takes precedence. The fallback below runs only when it is
                    // absent.
                    value = lastColor.Value;
                }

                System.Xml.XmlAttribute systemColor = XmlHelper2.FindAttributeByLocalName(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                if (systemColor != null)
                {
                    color.Caption = systemColor.Value;
                    // For example, with no value attribute but a system-colour attribute present,
                    // value becomes one of two fixed strings depending on that attribute's text.
                    // Caption keeps the raw text either way.
                    if (value == null)
                    {
                        if (systemColor.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                        }
                        else
                        {
                            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                        }
                    }
                }

                // The auto flag is set whenever this branch matches, even if neither attribute was
                // found.
                color.SetHasAutoColor(true);
            }

            if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                System.Xml.XmlAttribute valueAttribute = XmlHelper2.FindAttributeByLocalName(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                if (valueAttribute != null)
                {
                    value = valueAttribute.Value;
                }

                // Every attribute except the one named in the check is kept as a name/value pair.
                // The list is stored under CustomAttributes only if it is non-empty.
                System.Collections.ArrayList attributes = new System.Collections.ArrayList();
                foreach (System.Xml.XmlAttribute attribute in child.Attributes)
                {
                    if (attribute.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                    {
                        continue;
                    }

                    attributes.Add(new AttributeInfo(attribute.Name, attribute.Value));
                }

                if (attributes.Count > 0)
                {
                    color.Colors.SetValue(AttributeKind.CustomAttributes, attributes);
                }
            }

            // The loop always stops after the first element child, so later children are never
            // examined. If that first child matches neither name, value stays null.
            break;
        }

        if (value != null)
        {
            // ParseColor runs only when text was found. Otherwise DefaultColor keeps whatever a
            // new ColorStyle holds.
            color.DefaultColor = CellTokenMapper.ParseColor(value);
        }

        color.Title = element.LocalName;
        // The result depends on GetFillColor, not on DefaultColor, so an entry is kept only if its
        // fill is non-empty at this point.
        if (ColorHelper.IsEmpty(color.GetFillColor()))
        {
            return null;
        }

        return color;
    }
}
