/*
 * Resolves picture references to shared document images and pulls candidate attribute values out
 * of an XML stream. ResolveImage keeps a name-to-index cache, so repeated references to one
 * resolved name reuse a single image instead of adding copies. ReadAttributeValues scans every
 * element of a stream for attributes of a fixed set of element names. ApplyAttributeValue checks
 * those values against Flags to set a shape paragraph's MatchedFlag. ApplyPictureFormat hands any
 * pending character format to a picture before reading its anchor element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Fields;

internal partial class WordXmlReader : IDisposable
{
    private bool ResolveImage(ShapeParagraph A_0, string A_1)
    {
        string text = null;
        byte[] array = null;
        EmbeddedImage hd = null;
        bool A_2 = this.bookmarkPrefix.StartsWith("Bookmark:");
        text = ResolveValue(A_1, A_2, false);
        // An uncached name is loaded and cached; null or empty data adds nothing, so the method
        // returns false and a later call tries loading it again.
        if (!this.NameIndexes().ContainsKey(text))
        {
            array = ReadImageData(text);
            if (array != null && array.Length > 0)
            {
                hd = this.document.Images.AddImage(array);
                this.NameIndexes().Add(text, hd.ImageIndex);
            }
        }
        else
        {
            // A cached name reuses the stored image and raises its Offset by one for each reuse.
            hd = this.document.Images.GetImage(this.NameIndexes()[text]);
            hd.Offset = hd.Offset + 1;
        }
        // The relationship is keyed by the unresolved A_1, not the resolved text, and an existing
        // key keeps its first image.
        if (hd != null && !A_0.Relationships().ContainsKey(A_1))
        {
            A_0.Relationships().Add(A_1, hd);
        }
        return hd != null;
    }

    private List<string> ReadAttributeValues(Stream A_0)
    {
        // Rewinding lets the scan start at the first element even if the stream was read before.
        A_0.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        List<string> list = new List<string>();
        do
        {
            bool flag = false;
            xmlReader.Read();
            string text = string.Empty;
            string text2 = string.Empty;
            string localName = xmlReader.LocalName;
            int value;
            if (localName != null)
            {
                // The lookup table is built on the first call only and shared by every later call.
                if (KeywordTables.TokenTable075 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                    dictionary.Add("div", 0);
                    dictionary.Add("frame", 1);
                    dictionary.Add("iframe", 2);
                    dictionary.Add("img", 3);
                    dictionary.Add("input", 4);
                    dictionary.Add("object", 5);
                    dictionary.Add("param", 6);
                    dictionary.Add("embed", 7);
                    dictionary.Add("script", 8);
                    KeywordTables.TokenTable075 = dictionary;
                }
                if (KeywordTables.TokenTable075.TryGetValue(localName, out value))
                {
                    // Codes 0 to 6 take name and value, code 7 only data, and code 8 each
                    // non-empty one of five attributes.
                    switch (value)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            text = xmlReader.GetAttribute("name", this.namespaceUris["name"]);
                            text2 = xmlReader.GetAttribute("value", this.namespaceUris["value"]);
                            break;
                        case 7:
                            text = xmlReader.GetAttribute("data", this.namespaceUris["data"]);
                            break;
                        case 8:
                            foreach (string attribute in new string[] { "href", "src", "data", "usemap", "background" })
                            {
                                text = xmlReader.GetAttribute(attribute, this.namespaceUris[attribute]);
                                if (!string.IsNullOrEmpty(text))
                                {
                                    list.Add(text);
                                }
                            }
                            // The flag stops the last attribute read in the loop from being added
                            // a second time below.
                            flag = true;
                            break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(text) && !flag)
            {
                list.Add(text);
            }
            if (!string.IsNullOrEmpty(text2))
            {
                list.Add(text2);
            }
        }
        while (!xmlReader.EOF);
        return list;
    }

    private void ApplyAttributeValue(ShapeParagraph A_0, List<string> A_1)
    {
        int count = A_1.Count;
        // Every entry is checked and each match overwrites the last, so for ["a","b"] with both in
        // Flags the result is "b".
        for (int i = 0; i < count; i++)
        {
            string text = A_1[i];
            if (this.Flags().ContainsKey(text))
            {
                A_0.MatchedFlag = text;
            }
        }
    }

    private ParagraphBase ApplyPictureFormat(XmlReader A_0, DocPicture A_1)
    {
        if (this.characterFormat != null)
        {
            A_1.CharacterFormat.ImportContainer(this.characterFormat);
        }
        // Clearing it means the pending format is applied to this picture only, not to later ones.
        this.characterFormat = null;
        this.ReadAnchorElement(A_0, A_1);
        return A_1;
    }
}
