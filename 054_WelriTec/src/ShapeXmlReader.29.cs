/*
 * Collects attribute values from an XML stream, applies recognised ones to a paragraph item, and
 * imports pictures. ReadAttributeValues rewinds the stream, walks it node by node, maps each
 * element's local name through a nine-entry lookup table to decide which attributes to read, and
 * returns the non-empty values in document order. ApplyKnownValues scans such a list and keeps in
 * the item the last value that is a key of GetBooleanOptions(). ImportPicture uses up the pending
 * characterFormat field before reading the picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ShapeXmlReader : IDisposable
{
    private List<String> ReadAttributeValues(System.IO.Stream stream)
    {
        // Rewinds so reading always starts at the beginning even if the stream was read before;
        // this requires a seekable stream.
        stream.Position = 0;
        XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(stream);
        List<string> list = new List<string>();
        // Set only for case 8, whose values are added inside the switch, so the shared add after
        // the switch skips text and does not add the last one twice.
        bool flag = false;
        do
        {
            flag = false;
            xmlReader.Read();
            // Reset for every node so a value from an earlier element is never added again.
            string text = string.Empty;
            string t = string.Empty;
            string localName = xmlReader.LocalName;
            if (localName != null)
            {
                // Built on the first call and cached in a static field, so later calls reuse the
                // same table.
                if (AlignmentLookup.vyt == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                    dictionary.Add(ClipboardData.b("$KE", 18), 0);
                    dictionary.Add(ClipboardData.b("$KS", 18), 1);
                    dictionary.Add(ClipboardData.b("$KH", 18), 2);
                    dictionary.Add(ClipboardData.b("$KT", 18), 3);
                    dictionary.Add(ClipboardData.b("$KM", 18), 4);
                    dictionary.Add(ClipboardData.b("$KY", 18), 5);
                    dictionary.Add(ClipboardData.b("$KJ", 18), 6);
                    dictionary.Add(ClipboardData.b("$KC", 18), 7);
                    dictionary.Add(ClipboardData.b("$KN", 18), 8);
                    AlignmentLookup.vyt = dictionary;
                }
                int value;
                if (AlignmentLookup.vyt.TryGetValue(localName, out value))
                {
                    // Cases 0 to 6 read the same two namespaced attributes, case 7 reads one other
                    // attribute, and case 8 reads four.
                    switch (value)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            text = xmlReader.GetAttribute(ClipboardData.b(">[E\u00052J\u0003F\u0007", 18), ClipboardData.b("CxCy}v_Ac|}|", 18));
                            t = xmlReader.GetAttribute(ClipboardData.b(">[E\u00052J\u0003F\u0007", 18), ClipboardData.b(">f>z>k0qjJwW", 18));
                            break;
                        case 7:
                            text = xmlReader.GetAttribute(ClipboardData.b("BMFQp]q[g", 18), ClipboardData.b("\\hmQ{tZy]xv", 18));
                            break;
                        case 8:
                            text = xmlReader.GetAttribute(ClipboardData.b("KVMVz\\r", 18), ClipboardData.b("\\h~lZ\u001ek", 18));
                            // Each of the four attributes is checked on its own, so one such
                            // element adds between zero and four values.
                            if (!string.IsNullOrEmpty(text))
                            {
                                list.Add(text);
                            }
                            text = xmlReader.GetAttribute(ClipboardData.b("~E\u0001E\r[\u0019L\u001eCpP\nWCWP", 18), ClipboardData.b("dTiRu_p]oZoXuR{Q}", 18));
                            if (!string.IsNullOrEmpty(text))
                            {
                                list.Add(text);
                            }
                            text = xmlReader.GetAttribute(ClipboardData.b("*_\u0002T\u000f\u001eCp^\tH\u001bN\b", 18), ClipboardData.b("\u0019M\u001dHU_RfV[fVxTgPl", 18));
                            if (!string.IsNullOrEmpty(text))
                            {
                                list.Add(text);
                            }
                            text = xmlReader.GetAttribute(ClipboardData.b("h\u007f\u0014SG\b\u001e\u0006v", 18), ClipboardData.b("RuRo{\u001bjSbQmW\u0001orx", 18));
                            if (!string.IsNullOrEmpty(text))
                            {
                                list.Add(text);
                            }
                            flag = true;
                            break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(text) && !flag)
            {
                list.Add(text);
            }
            if (!string.IsNullOrEmpty(t))
            {
                list.Add(t);
            }
        }
        while (!xmlReader.EOF);
        return list;
    }

    /// <summary>
    /// Stores each value that is a key of GetBooleanOptions() into item.unk in list order, so the
    /// last match wins; with values ["a","b"] both matching, unk ends as "b". An empty list or no
    /// match leaves item unchanged.
    /// </summary>
    private void ApplyKnownValues(XmlParagraphItem2 item, System.Collections.Generic.List<string> values)
    {
        string text = null;
        int num = 0;
        int count = values.Count;
        while (true)
        {
            if (num >= count)
            {
                return;
            }
            text = values[num];
            if (GetBooleanOptions().ContainsKey(text))
            {
                item.unk = text;
            }
            num++;
        }
    }

    private ParagraphBase ImportPicture(XmlReader reader, DocPicture picture)
    {
        if (characterFormat != null)
        {
            picture.PictureCharacterFormat.ImportContainer(characterFormat);
        }
        // Cleared whether or not it was applied, so a pending format affects only this one picture
        // and never a later one.
        characterFormat = null;
        ReadPicture(reader, picture);
        return picture;
    }
}
