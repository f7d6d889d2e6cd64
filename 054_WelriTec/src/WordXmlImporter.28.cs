/*
 * Resolves picture references to shared document images and gathers attribute values from XML
 * markup. ResolveImage maps an href to a name through LookupValue and reuses the image already
 * loaded under that name, raising its reference count. Otherwise it loads embedded bytes and
 * records the new image id in the map returned by GetIntIdMap. ReadValueList rescans a stream and
 * returns attribute values in document order, and ApplyEntries picks from them the value that
 * becomes the container's image path. ImportPicture hands any pending character format to the
 * picture before reading its shape.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Fields;

internal partial class WordXmlImporter : IDisposable
{
    private bool ResolveImage(ShapeContainer3 container, string hrefVal)
    {
        ImageReference image = null;
        bool isRelative;
        if (BufferedText.StartsWith("#"))
            isRelative = true;
        else
            isRelative = BufferedText.StartsWith("#");
        string bmName = LookupValue(hrefVal, isRelative, false);
        byte[] data = null;
        // The map ties resolved names to image ids, so a second href that resolves to the same
        // name reuses that image and its count goes from 1 to 2 rather than loading the bytes
        // again.
        if (GetIntIdMap().ContainsKey(bmName))
        {
            image = document.Images.GetById(GetIntIdMap()[bmName]);
            //The same image is shared, so only its reference count grows
            image.SetReferenceCount(image.GetReferenceCount() + 1);
        }
        else
        {
            // Null or empty bytes leave image null, so the method returns false and the container
            // is left unchanged.
            data = ExtractEmbeddedBytes(bmName);
            if (data != null && data.Length > 0)
            {
                image = document.Images.LoadImage(data);
                GetIntIdMap().Add(bmName, image.GetImageId());
            }
        }
        if (image == null)
            return false;
        // For a repeated href the image registered first stays in the container.
        if (!container.GetImageReferences().ContainsKey(hrefVal))
            container.GetImageReferences().Add(hrefVal, image);
        return true;
    }

    private List<string> ReadValueList(Stream stream)
    {
        string href = string.Empty, name = string.Empty, localName = string.Empty;
        int index;
        // Rewinding makes each call scan the whole stream, even if it was read before.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        List<string> result = new List<string>();
        bool alreadyAdded = false;
        while (!reader.EOF)
        {
            alreadyAdded = false;
            reader.Read();
            href = string.Empty;
            name = string.Empty;
            if ((localName = reader.LocalName) != null)
            {
                // The table is built on the first call and kept in the shared LookupTables for
                // later calls; its keys are upper-case and matched by exact case.
                if (LookupTables.ElementIndexes == null)
                {
                    Dictionary<string, int> indexes = new Dictionary<string, int>(9);
                    indexes.Add("ID", 0);
                    indexes.Add("SRC", 1);
                    indexes.Add("HREF", 2);
                    indexes.Add("NAME", 3);
                    indexes.Add("ALIGN", 4);
                    indexes.Add("CLASS", 5);
                    indexes.Add("COLSPAN", 6);
                    indexes.Add("ROWSPAN", 7);
                    indexes.Add("BACKGROUND", 8);
                    LookupTables.ElementIndexes = indexes;
                }
                if (LookupTables.ElementIndexes.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        // For these seven names both the HREF and NAME attributes are read, and
                        // each is added after the switch if it is not empty.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            href = reader.GetAttribute("HREF", attributeNames["HREF"]);
                            name = reader.GetAttribute("NAME", attributeNames["NAME"]);
                            break;
                        case 7:
                            href = reader.GetAttribute("SRC", attributeNames["SRC"]);
                            break;
                        // Four attributes are added here in a fixed order; for BACKGROUND="a"
                        // ID="b" the list gains "a" then "b". The alreadyAdded flag stops the last
                        // value read being added a second time below.
                        case 8:
                            href = reader.GetAttribute("BACKGROUND", attributeNames["BACKGROUND"]);
                            if (!string.IsNullOrEmpty(href))
                                result.Add(href);
                            href = reader.GetAttribute("ID", attributeNames["ID"]);
                            if (!string.IsNullOrEmpty(href))
                                result.Add(href);
                            href = reader.GetAttribute("CLASS", attributeNames["CLASS"]);
                            if (!string.IsNullOrEmpty(href))
                                result.Add(href);
                            href = reader.GetAttribute("ALIGN", attributeNames["ALIGN"]);
                            if (!string.IsNullOrEmpty(href))
                                result.Add(href);
                            alreadyAdded = true;
                            break;
                    }
                }
            }
            // Elements missing from the table leave href and name empty, so they add nothing, as
            // does the final pass after Read reaches the end.
            if (href != null && href != string.Empty && !alreadyAdded)
                result.Add(href);
            if (name != null && name != string.Empty)
                result.Add(name);
        }
        return result;
    }

    private void ApplyEntries(ShapeContainer3 container, List<string> values)
    {
        // Each match overwrites ImagePath, so the last listed value wins; with ["x","y"] both in
        // the map the path ends as "y".
        for (int i = 0, count = values.Count; i < count; i++)
        {
            string value = values[i];
            if (GetElementFlagMap().ContainsKey(value))
                container.ImagePath = value;
        }
    }

    private ParagraphBase ImportPicture(XmlReader reader, DocPicture pic)
    {
        if (this.characterFormat != null)
        {
            // The pending format is applied once and then cleared, so it does not carry over to
            // the next imported element.
            pic.CharacterFormat.ImportContainer(this.characterFormat);
            this.characterFormat = null;
        }
        this.ReadShape(reader, pic);
        return pic;
    }

}
