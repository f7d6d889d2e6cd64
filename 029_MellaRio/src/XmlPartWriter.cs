/*
 * Writes one XML part of a workbook to an XmlTextWriter. WriteDocument either reloads the part
 * from the source archive or parses default XML assembled in BuildDefaultXml. It then clears an
 * element nested two levels under the root and refills it from workbook.adai, and writes the
 * result raw. The document field is shared state: WriteDocument assigns it, and AddAttribute and
 * CreateElement use it to create nodes, so these helpers only work after that assignment.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class XmlPartWriter
{
    /// <summary>
    /// Only the PackageWriter5 constructor sets this; a writer built from a Workbook2 keeps it null
    /// and never reuses the source part.
    /// </summary>
    private PackageWriter5 packageWriter;

    private Workbook2 workbook;
    private XmlDocument document;
    /// <summary>
    /// The two constructors fetch this with different keys (6 and 13), so elements created in
    /// WriteColor get a namespace that depends on which constructor built the writer.
    /// </summary>
    private string namespaceUri;
    internal XmlPartWriter(PackageWriter5 A_0)
    {
        namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 6);
        packageWriter = A_0;
        workbook = A_0.Workbook;
    }

    internal XmlPartWriter(Workbook2 A_0)
    {
        namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 13);
        workbook = A_0;
    }

    internal void WriteDocument(XmlTextWriter A_0)
    {
        // CanReuseOriginalPart runs first and handles a null workbook.adae itself; the
        // packageWriter check then keeps the Workbook2-only case on the default path.
        if (CanReuseOriginalPart() && packageWriter != null)
        {
            RecordTable6 source = packageWriter.Source;
            // The entry is found in the source archive by the name held in workbook.adae.glr.
            ArchiveEntry entry = source.ffk(workbook.adae.glr);
            Stream stream = source.fer(entry);
            document = XmlHelper2.LoadXmlStream(stream);
            stream.Close();
        }
        else
        {
            string xml = BuildDefaultXml();
            document = XmlHelper2.ParseXml(xml);
        }

        // This runs on both paths, so a reused part also has its colour element rebuilt from the
        // current workbook.
        UpdateColorScheme();
        // WriteRaw copies the serialized XML without escaping it, and Flush pushes it to the
        // underlying output.
        A_0.WriteRaw(XmlHelper2.GetInnerXml(document));
        A_0.Flush();
    }

    private bool CanReuseOriginalPart()
    {
        if (workbook.adae == null)
        {
            return false;
        }

        // Reuse needs glp set and glq clear; every other combination rebuilds the XML.
        return workbook.adae.glp && !workbook.adae.glq;
    }

    private string BuildDefaultXml()
    {
        int key = 18;
        // The capacity of 8000 only sizes the first buffer; longer text still grows the builder.
        StringBuilder builder = new StringBuilder(8000);

        // The four fragments are fetched once, and each is placed into both concatenated blocks
        // below, so the two blocks share the same values.
        string part1 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
        string part2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
        string part3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);
        string part4 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key);

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(string.Concat(new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part1,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part2,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part3,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part4,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key)
        }));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        builder.Append(string.Concat(new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part1,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part2,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part3,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key),
            part4,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key)
        }));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));

        return builder.ToString();
    }

    private void UpdateColorScheme()
    {
        int key = 6;
        // If the first child is missing, the document is written unchanged.
        XmlElement parent = EnumTextConverter2.FindChildElement(document.DocumentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        if (parent == null)
        {
            return;
        }

        XmlElement scheme = EnumTextConverter2.FindChildElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key));
        // RemoveAll drops attributes as well as children, so WriteColorScheme rebuilds the element
        // from nothing.
        scheme.RemoveAll();
        WriteColorScheme(scheme);
    }

    private void WriteColorScheme(XmlElement A_0)
    {
        AddAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 1), workbook.adai.ayow);
        ColorSetting2[] colors = workbook.adai.ayox;
        // The first four entries are written in the order 1, 0, 3, 2, then the rest in place; with
        // six colours the output order is 1, 0, 3, 2, 4, 5. Arrays shorter than four throw
        // IndexOutOfRangeException.
        WriteColor(A_0, colors[1]);
        WriteColor(A_0, colors[0]);
        WriteColor(A_0, colors[3]);
        WriteColor(A_0, colors[2]);

        for (int index = 4; index < colors.Length; index++)
        {
            WriteColor(A_0, colors[index]);
        }
    }

    private void WriteColor(XmlElement A_0, ColorSetting2 A_1)
    {
        int key = 16;
        // The new element takes A_1.Name as its local name and is appended as the last child of
        // A_0.
        XmlElement colorElement = CreateElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), A_1.Name, namespaceUri);

        // An automatic colour with a description gets a child carrying two attributes, the
        // description and the hex of its current colour, and returns early, so its Items
        // attributes are not written.
        if (A_1.Automatic() && A_1.Description != null)
        {
            XmlElement systemColor = CreateElement(colorElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), namespaceUri);
            AddAttribute(systemColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), A_1.Description);
            AddAttribute(systemColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), EnumTextConverter2.ColorToRgbHex(A_1.GetColor()));
            return;
        }

        // Every other colour gets one child holding the hex value of GetColor.
        XmlElement rgbColor = CreateElement(colorElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), namespaceUri);
        AddAttribute(rgbColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, key), EnumTextConverter2.ColorToRgbHex(A_1.GetColor()));

        // Extra attributes are optional; when present they must be an ArrayList of NamePair, and
        // they are appended to the child in list order.
        object attributes = A_1.Items.GetValue(ContentKind.Attributes);
        if (attributes == null)
        {
            return;
        }

        foreach (NamePair pair in (ArrayList)attributes)
        {
            AddAttribute(rgbColor, pair.Key, pair.Value);
        }
    }

    private void AddAttribute(XmlElement A_0, string A_1, string A_2)
    {
        // The attribute is created with no namespace and is owned by document, so it can only be
        // attached to nodes of that same document.
        XmlAttribute attribute = document.CreateAttribute(A_1);
        attribute.Value = A_2;
        A_0.Attributes.Append(attribute);
    }

    private XmlElement CreateElement(XmlElement A_0, string A_1, string A_2, string A_3)
    {
        // In this XmlDocument overload A_1 is the prefix, A_2 the local name and A_3 the namespace
        // URI.
        XmlElement element = document.CreateElement(A_1, A_2, A_3);
        A_0.AppendChild(element);
        return element;
    }
}
