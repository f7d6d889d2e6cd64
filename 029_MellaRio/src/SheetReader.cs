/*
 * Reads a sheet's XML content into the property registry reached through the record index's
 * context. ReadSheetContent first calls ReadRoot, which checks the root element's namespace and
 * local name and throws on a mismatch. It then walks the root's children, mapping each known local
 * name through a lazily built static table to a case that stores text, an integer or a derived
 * real value. Unknown and non-element nodes are skipped, and integer elements that fail to parse
 * leave their property unchanged.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SheetReader
{
    /// <summary>
    /// Supplies the context from which the property registry is fetched on each read.
    /// </summary>
    private RecordIndex recordIndex;

    private string rootNamespace;

    private string secondaryNamespace;

    internal SheetReader(RecordIndex index)
    {
        recordIndex = index;
    }

    /// <summary>
    /// For a non-empty root, stops on the root's end element without consuming it; for an empty
    /// root, the reader stays on the root element.
    /// </summary>
    internal void ReadSheetContent(XmlTextReader reader)
    {
        ReadRoot(reader);
        // An empty root has no children, and reading further would move past it, so no property is
        // set.
        if (reader.IsEmptyElement)
        {
            return;
        }

        PropertyRegistry properties = recordIndex.Context.adbc().ria();
        // Steps onto the first child. Each branch below moves past its element through Skip or
        // ReadElementString, which keeps the loop advancing until the root's end tag.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }

            // The table is built once and shared through a static field. Its fourteen keys must be
            // distinct because Add throws on a duplicate, and each value must match a switch case.
            if (LookupTables.LookupTable090 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(spr1058.akvw(16426), 0);
                table.Add(spr1058.akvw(16490), 1);
                table.Add(spr1058.akvw(16555), 2);
                table.Add(spr1058.akvw(16620), 3);
                table.Add(spr1058.akvw(16686), 4);
                table.Add(spr1058.akvw(16750), 5);
                table.Add(spr1058.akvw(16814), 6);
                table.Add(spr1058.akvw(16878), 7);
                table.Add(spr1058.akvw(16934), 8);
                table.Add(spr1058.akvw(16991), 9);
                table.Add(spr1058.akvw(17050), 10);
                table.Add(spr1058.akvw(17112), 11);
                table.Add(spr1058.akvw(17165), 12);
                table.Add(spr1058.akvw(17228), 13);
                LookupTables.LookupTable090 = table;
            }

            int index;
            if (!LookupTables.LookupTable090.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }

            int value;
            switch (index)
            {
                case 0:
                    properties.SetText11(reader.ReadElementString());
                    break;

                case 1:
                    properties.SetText10(reader.ReadElementString());
                    break;

                case 2:
                    properties.SetText6(reader.ReadElementString());
                    break;

                case 3:
                    properties.SetText7(reader.ReadElementString());
                    break;

                case 4:
                    // The cast truncates toward zero, so a parsed 3.9 stores 3; a parse failure is
                    // swallowed and the property keeps its previous value.
                    string text = reader.ReadElementString();
                    try
                    {
                        properties.SetInt9((int)EnumTextConverter2.ParseDouble(text));
                    }
                    catch
                    {
                    }
                    break;

                case 5:
                    value = ReadIntElement(reader);
                    // -1 marks a failed parse, so an element whose text is literally -1 is also
                    // ignored.
                    if (value != -1)
                    {
                        properties.SetInt8(value);
                    }
                    break;

                case 6:
                    properties.SetText15(reader.ReadElementString());
                    break;

                case 7:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt5(value);
                    }
                    break;

                case 8:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt10(value);
                    }
                    break;

                case 9:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt2(value);
                    }
                    break;

                case 10:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt4(value);
                    }
                    break;

                case 11:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt6(value);
                    }
                    break;

                case 12:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        // Divides the integer by 60 into a real, so 90 becomes 1.5.
                        properties.SetReal1(value / 60d);
                    }
                    break;

                case 13:
                    value = ReadIntElement(reader);
                    if (value != -1)
                    {
                        properties.SetInt3(value);
                    }
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the element's text and returns its integer value, or -1 when parsing throws.
    /// </summary>
    private int ReadIntElement(XmlTextReader reader)
    {
        int result = -1;
        string text = reader.ReadElementString();
        try
        {
            result = EnumTextConverter2.ParseInt(text);
        }
        catch
        {
            result = -1;
        }

        return result;
    }

    private void ReadRoot(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Adding to the reader's own name table yields atomized strings, which lets the namespace
        // check below compare by reference.
        XmlNameTable nameTable = reader.NameTable;
        rootNamespace = nameTable.Add(spr1058.akvw(16426));
        secondaryNamespace = nameTable.Add(spr1058.akvw(17292));
        reader.MoveToContent();

        if (reader.NodeType != XmlNodeType.Element
            || !object.ReferenceEquals(reader.NamespaceURI, rootNamespace)
            || reader.LocalName != spr1058.akvw(17676))
        {
            // Anything other than the expected root element in the expected namespace is rejected
            // as an invalid format.
            throw new CriteriaException(StatusCode.InvalidFormat, spr1058.akvw(17356));
        }
    }
}
