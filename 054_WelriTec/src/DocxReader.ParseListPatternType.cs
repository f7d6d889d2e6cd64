/*
 * Reads DOCX style, list and picture markup with an XmlReader and turns it into document objects.
 * LoadDocument resets the stream and hands a reader to ParseDocument. ParseDocument walks the root
 * element's children, passes each matching element to a reader method, and then runs the base,
 * link and list style passes. ReadDocumentParts opens a second reader on the same stream only to
 * read document defaults. Both entry points wrap their reading in PushNamespace and PopNamespace.
 * The helpers below turn list format values into pattern types, classify and name list styles, and
 * build sized picture bullets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Runtime.InteropServices;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;
using Spire.Layouting;

internal partial class DocxReader
 : IDisposable
{

#region Methods
    /// <summary>
    /// Maps a value to a pattern type in two steps: a cached string-to-index table lookup, then a
    /// switch on the index. A null value, or one not in the table, falls through to Bullet, so
    /// Bullet is the result for anything unrecognized.
    /// </summary>
    private ListPatternType ParseListPatternType(string val)
    {
        int index;
        if (val != null)
        {
            // The table is built on the first call, stored on ElementIndexTable and reused by
            // later calls; the capacity of 36 matches its 36 entries.
            if (ElementIndexTable.ListPatternTypes == null)
            {
                ElementIndexTable.ListPatternTypes = new Dictionary<string, int>(36)
                {
                    { "", 0 },
                    { "", 1 },
                    { "", 2 },
                    { "", 3 },
                    { "", 4 },
                    { "", 5 },
                    { "", 6 },
                    { "", 7 },
                    { "", 8 },
                    { "", 9 },
                    { "", 10 },
                    { "", 11 },
                    { "", 12 },
                    { "", 13 },
                    { "", 14 },
                    { "", 15 },
                    { "", 16 },
                    { "", 17 },
                    { "", 18 },
                    { "", 19 },
                    { "", 20 },
                    { "", 21 },
                    { "", 22 },
                    { "", 23 },
                    { "", 24 },
                    { "", 25 },
                    { "", 26 },
                    { "", 27 },
                    { "", 28 },
                    { "", 29 },
                    { "", 30 },
                    { "", 31 },
                    { "", 32 },
                    { "", 33 },
                    { "", 34 },
                    { "", 35 }
                };
            }
            if (ElementIndexTable.ListPatternTypes.TryGetValue(val, out index))
            {
                // Each index from 0 to 35 has its own case, for example index 2 returns UpRoman;
                // no index outside that range is stored, so every successful lookup returns here.
                switch (index)
                {
                    case 0:
                        return ListPatternType.None;
                    case 1:
                        return ListPatternType.Arabic;
                    case 2:
                        return ListPatternType.UpRoman;
                    case 3:
                        return ListPatternType.LowRoman;
                    case 4:
                        return ListPatternType.UpLetter;
                    case 5:
                        return ListPatternType.LowLetter;
                    case 6:
                        return ListPatternType.Ordinal;
                    case 7:
                        return ListPatternType.OrdinalText;
                    case 8:
                        return ListPatternType.LeadingZero;
                    case 9:
                        return ListPatternType.CardinalText;
                    case 10:
                        return ListPatternType.AiueoFullWidth;
                    case 11:
                        return ListPatternType.Special;
                    case 12:
                        return ListPatternType.ChineseLegalSimplified;
                    case 13:
                        return ListPatternType.ChineseCountingThousand;
                    case 14:
                        return ListPatternType.IdeographTraditional;
                    case 15:
                        return ListPatternType.IdeographZodiac;
                    case 16:
                        return ListPatternType.IdeographZodiacTraditional;
                    case 17:
                        return ListPatternType.TaiwaneseCounting;
                    case 18:
                        return ListPatternType.IdeographLegalTraditional;
                    case 19:
                        return ListPatternType.TaiwaneseCountingThousand;
                    case 20:
                        return ListPatternType.TaiwaneseDigital;
                    case 21:
                        return ListPatternType.ChineseCounting;
                    case 22:
                        return ListPatternType.JapaneseCounting;
                    case 23:
                        return ListPatternType.JapaneseDigitalTenThousand;
                    case 24:
                        return ListPatternType.JapaneseLegal;
                    case 25:
                        return ListPatternType.DecimalEnclosedCircle;
                    case 26:
                        return ListPatternType.DecimalEnclosedCircleChinese;
                    case 27:
                        return ListPatternType.DecimalEnclosedFullstop;
                    case 28:
                        return ListPatternType.KoreanCounting;
                    case 29:
                        return ListPatternType.KoreanDigital;
                    case 30:
                        return ListPatternType.KoreanDigital2;
                    case 31:
                        return ListPatternType.KoreanLegal;
                    case 32:
                        return ListPatternType.Aiueo;
                    case 33:
                        return ListPatternType.Iroha;
                    case 34:
                        return ListPatternType.IdeographDigital;
                    case 35:
                        return ListPatternType.IrohaFullWidth;
                }
            }
        }
        return ListPatternType.Bullet;
    }

    /// <summary>
    /// A null Levels leaves ListType unchanged. Otherwise the style starts as Bulleted and becomes
    /// Numbered at the first level whose pattern is not Bullet, returning at once. For example,
    /// levels Bullet, Arabic, Bullet end as Numbered after the second level.
    /// </summary>
    private void ApplyListType(ListStyle style)
    {
        if (style.Levels != null)
        {
            style.ListType = ListType.Bulleted;
            foreach (ListLevel level in style.Levels)
            {
                if (level.PatternType != ListPatternType.Bullet)
                {
                    style.ListType = ListType.Numbered;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Both branches give the style a freshly generated GUID string as its name, so every call
    /// produces a new name whatever the list type.
    /// </summary>
    private void AssignStyleName(ListStyle style)
    {
        switch (style.ListType)
        {
            case ListType.Numbered:
                ListStyle listStyle = style;
                string str1 = "";
                Guid guid = Guid.NewGuid();
                string str2 = str1 + guid.ToString();
                listStyle.Name = str2;
                break;
            default:
                ListStyle listStyle2 = style;
                string str3 = "";
                Guid guid1 = Guid.NewGuid();
                string str4 = str3 + guid1.ToString();
                listStyle2.Name = str4;
                break;
        }
    }

    /// <summary>
    /// Reads the id attribute and the size string first, then scans the children for the bullet
    /// element, builds a DocPicture from it, sizes it and stores it in Pictures under the id.
    /// </summary>
    private void ReadPicture(XmlReader reader)
    {
        string id = reader.GetAttribute("", this.attributeNames[""]);
        if (!this.FindElement(reader, "", ""))
            return;
        string sizeString = this.ReadAttributeValue(reader);
        reader.Read();
        this.SkipWhitespace(reader);
        // The scan stops at the element whose local name ends the block, or at end of file; nodes
        // that are not elements are only stepped over.
        while (reader.LocalName != "" && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "")
                {
                    string pictureBulletId = this.ReadNamespacedAttribute(reader);
                    // A missing or empty bullet reference ends the whole read, and no picture is
                    // created or stored.
                    if (pictureBulletId == null || pictureBulletId.Length == 0)
                        return;
                    DocPicture picture = new DocPicture(this.document);
                    this.LoadPicture(picture, pictureBulletId, false, true);
                    this.ApplyPictureSize(picture, sizeString);
                    // The picture is registered only when the id is not empty and an image was
                    // loaded; otherwise it is dropped and the method returns.
                    if (id == string.Empty || picture.Image == null)
                        return;
                    this.Pictures.Add(id, picture);
                }
            }
            reader.Read();
            this.SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Removes one marker from the whole string, splits the rest on ';', and then sets Width from
    /// parts that start with one prefix and Height from parts that start with another. Other parts
    /// are ignored, and a later matching part overwrites an earlier one. For example, "A;B;C"
    /// yields three parts that are checked one by one.
    /// </summary>
    private void ApplyPictureSize(DocPicture picture, string sizeString)
    {
        sizeString = sizeString.Replace(Spire.CompoundFile.Doc.ClipboardData.b("済瑳湡⁨", 19), string.Empty);
        string[] strArray = sizeString.Split(';');
        int length = strArray.Length;
        for (int index = 0; index < length; ++index)
        {
            string size = strArray[index];
            if (size.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("樰楤⁨", 19)))
            {
                size = size.Replace(Spire.CompoundFile.Doc.ClipboardData.b("樰楤⁨", 19), string.Empty);
                picture.Width = this.ParseStyleLength(size);
            }
            else if (size.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("汨楤⁨", 19)))
            {
                size = size.Replace(Spire.CompoundFile.Doc.ClipboardData.b("汨楤⁨", 19), string.Empty);
                picture.Height = this.ParseStyleLength(size);
            }
        }
    }

    /// <summary>
    /// If the value ends with one suffix, a token is removed and the rest must parse as a whole
    /// number of inches, which is converted to points. int.Parse throws on a fraction or
    /// non-numeric text. In every other case the same token is removed and ParseLength2 reads the
    /// value.
    /// </summary>
    private float ParseStyleLength(string val)
    {
        if (val.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("ⱺ", 4)))
        {
            int inches = int.Parse(val.Replace(Spire.CompoundFile.Doc.ClipboardData.b("㙺", 4), string.Empty));
            return (float) UnitConverter.GetInstance().ConvertUnits(inches, PrintUnits.Inch, PrintUnits.Point);
        }
        val = val.Replace(Spire.CompoundFile.Doc.ClipboardData.b("㙺", 4), string.Empty);
        return this.ParseLength2(val);
    }

    /// <summary>
    /// Throws XmlException unless the reader is on the expected element; otherwise returns the
    /// namespaced attribute, or null when it is absent.
    /// </summary>
    private string ReadNamespacedAttribute(XmlReader reader)
    {
        if (reader.LocalName != "")
            throw new XmlException("");
        return reader.GetAttribute("", this.attributeNames[""]);
    }

    /// <summary>
    /// Same position check as ReadNamespacedAttribute; returns the attribute without a namespace,
    /// or null when it is absent.
    /// </summary>
    private string ReadAttributeValue(XmlReader reader)
    {
        if (reader.LocalName != "")
            throw new XmlException("");
        return reader.GetAttribute("");
    }

    /// <summary>
    /// Setting the position to zero makes parsing start at the beginning even if the stream was
    /// read before; the reader is kept in the xmlReader field while ParseDocument runs.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        stream.Position = 0L;
        this.xmlReader = XmlReaderFactory.Create(stream);
        this.ParseDocument(this.xmlReader);
        this.xmlReader.Close();
    }

    /// <summary>
    /// Uses its own local reader only for document defaults; if the element is not found, nothing
    /// is read. The Push and Pop pair keeps the namespace stack balanced.
    /// </summary>
    private void ReadDocumentParts(Stream stream)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        this.PushNamespace(xmlReader, "");
        if (this.FindElement(xmlReader, "", ""))
            this.ReadDocumentDefaults(xmlReader);
        xmlReader.Close();
        this.PopNamespace();
    }

    private void ParseDocument(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        // Steps over the declaration, comments and whitespace until the reader reaches the first
        // element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != "")
            throw new XmlException("" + reader.LocalName);
        // An empty root returns before PushNamespace, so there is no namespace to pop.
        if (reader.IsEmptyElement)
            return;
        string rootName = reader.LocalName;
        this.PushNamespace(reader, "");
        // flag is true when a handler has already moved the reader past its element; when it is
        // false, Read is called so the loop still moves forward. The loop ends at the root's
        // closing tag or at end of file.
        bool flag = false;
        reader.Read();
        this.SkipWhitespace(reader);
        while (reader.LocalName != rootName && !reader.EOF)
        {
            flag = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skip also jumps over the node's content, so the loop does not descend into it.
                reader.Skip();
            }
            else
            {
                string name = reader.LocalName;
                if (name == "")
                {
                    this.ReadDocumentDefaults(reader);
                }
                else if (name == "")
                {
                    this.ReadLatentStyles(reader);
                    flag = true;
                }
                else if (name == "")
                {
                    flag = this.ReadStyle(reader);
                }
                if (!flag)
                    reader.Read();
            }
            this.SkipWhitespace(reader);
        }
        // These passes run once, after every style element has been read: base styles first, then
        // links, then lists. PopNamespace comes last to match the push above.
        this.ApplyBaseStyles();
        this.ApplyLinkStyles();
        this.ApplyListStyles();
        this.PopNamespace();
    }
#endregion
}
