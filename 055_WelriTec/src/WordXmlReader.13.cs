/*
 * Reads pieces of a word-processing XML package. One part reads the styles part: the root is
 * checked, a namespace is pushed, and each child element is dispatched to the defaults,
 * latent-style or style readers. Base, linked and list styles are resolved only after the whole
 * part is read. Another part reads picture elements: it takes a name, a style string and an image
 * reference, and registers the resulting DocPicture under that name. Numbering format strings are
 * mapped to ListPatternType through a lookup table that is built once and kept in LookupTables.
 * Namespace pushes and pops are paired around each parse.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    private ListPatternType ToListPatternType(string A_0)
    {
        // A missing format falls back to Bullet, as does any string not found in the table below.
        if (A_0 == null)
            return ListPatternType.Bullet;

        // The table is built lazily on first use and then shared through LookupTables, so later
        // calls only do the lookup. Each of the 32 keys maps to an index from 0 to 31.
        if (LookupTables.ListPatternTypes == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(32);
            table.Add(ColumnCollection.b("", 19), 0);
            table.Add(ColumnCollection.b("", 19), 1);
            table.Add(ColumnCollection.b("", 19), 2);
            table.Add(ColumnCollection.b("", 19), 3);
            table.Add(ColumnCollection.b("", 19), 4);
            table.Add(ColumnCollection.b("", 19), 5);
            table.Add(ColumnCollection.b("", 19), 6);
            table.Add(ColumnCollection.b("", 19), 7);
            table.Add(ColumnCollection.b("", 19), 8);
            table.Add(ColumnCollection.b("", 19), 9);
            table.Add(ColumnCollection.b("", 19), 10);
            table.Add(ColumnCollection.b("", 19), 11);
            table.Add(ColumnCollection.b("", 19), 12);
            table.Add(ColumnCollection.b("", 19), 13);
            table.Add(ColumnCollection.b("", 19), 14);
            table.Add(ColumnCollection.b("", 19), 15);
            table.Add(ColumnCollection.b("", 19), 16);
            table.Add(ColumnCollection.b("", 19), 17);
            table.Add(ColumnCollection.b("", 19), 18);
            table.Add(ColumnCollection.b("", 19), 19);
            table.Add(ColumnCollection.b("", 19), 20);
            table.Add(ColumnCollection.b("", 19), 21);
            table.Add(ColumnCollection.b("", 19), 22);
            table.Add(ColumnCollection.b("", 19), 23);
            table.Add(ColumnCollection.b("", 19), 24);
            table.Add(ColumnCollection.b("", 19), 25);
            table.Add(ColumnCollection.b("", 19), 26);
            table.Add(ColumnCollection.b("", 19), 27);
            table.Add(ColumnCollection.b("", 19), 28);
            table.Add(ColumnCollection.b("", 19), 29);
            table.Add(ColumnCollection.b("", 19), 30);
            table.Add(ColumnCollection.b("", 19), 31);
            LookupTables.ListPatternTypes = table;
        }

        int index;
        if (!LookupTables.ListPatternTypes.TryGetValue(A_0, out index))
            return ListPatternType.Bullet;

        // The index from the table picks the enum value. For example, a key stored with index 1
        // yields Arabic.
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
            default:
                return ListPatternType.Bullet;
        }
    }

    private void ApplyListStyleLevels(ListStyle A_0)
    {
        // With no levels the list type is left as it was.
        if (A_0.Levels == null)
            return;

        // Starts as Bulleted and switches to Numbered as soon as any level has a non-Bullet
        // pattern. Levels [Bullet, Arabic] give Numbered, while an empty level collection stays
        // Bulleted.
        A_0.ListType = ListType.Bulleted;
        foreach (ListLevel level in A_0.Levels)
        {
            if (level.PatternType != ListPatternType.Bullet)
            {
                A_0.ListType = ListType.Numbered;
                break;
            }
        }
    }

    private void GenerateStyleName(ListStyle A_0)
    {
        // The name is a fixed prefix plus a fresh GUID, so each call gives the style a distinct
        // name.
        if (A_0.ListType == ListType.Numbered)
            A_0.Name = ColumnCollection.b("", 6) + Guid.NewGuid().ToString();
        else
            A_0.Name = ColumnCollection.b("", 6) + Guid.NewGuid().ToString();
    }

    private void ReadPicture(XmlReader A_0)
    {
        // The name comes from an attribute on the current element, with a default taken from
        // attributeDefaults when the attribute is absent.
        string imageName = A_0.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);

        // If the expected element is not reached, nothing is read and no picture is registered.
        if (!ReadToElement(A_0, ColumnCollection.b("", 5), ColumnCollection.b("", 5)))
            return;

        // The style string is read before the reader moves into the children, because
        // ReadPlainAttribute requires the reader to still sit on the matching element. Otherwise
        // it throws an XmlException.
        string style = ReadPlainAttribute(A_0);
        A_0.Read();
        SkipToElement(A_0);

        // Children are walked until the closing element name or end of file is reached.
        // Non-element nodes are read past one at a time.
        while (A_0.LocalName != ColumnCollection.b("", 5))
        {
            if (A_0.EOF) break;

            if (A_0.NodeType == XmlNodeType.Element)
            {
                if (A_0.LocalName == ColumnCollection.b("", 5))
                {
                    string attribute = ReadElementAttribute(A_0);
                    // A missing or empty image reference ends the whole read at once, leaving the
                    // reader inside the element.
                    if (attribute == null || attribute.Length == 0)
                        return;

                    DocPicture pict = new DocPicture(document);
                    ResolveImage(pict, attribute, false, true);
                    ApplyImageStyle(pict, style);

                    // A picture is registered only when it has a non-empty name and its image
                    // actually resolved. Either failure returns without adding anything.
                    if (imageName == string.Empty || pict.Image == null)
                        return;

                    Pictures().Add(imageName, pict);
                }
                A_0.Read();
            }
            else A_0.Read();

            SkipToElement(A_0);
        }
    }

    private void ApplyImageStyle(DocPicture A_0, string A_1)
    {
        // The marker text is stripped from the whole string first, and the rest is split into
        // semicolon-separated entries.
        A_1 = A_1.Replace(ColumnCollection.b("", 16), string.Empty);
        string[] sizeStrs = A_1.Split(';');
        for (int i = 0, count = sizeStrs.Length; i < count; i++)
        {
            string sizeStr = sizeStrs[i];
            // An entry starting with the first marker sets Width, and one starting with the second
            // sets Height. A later entry for the same dimension overwrites an earlier one.
            if (sizeStr.StartsWith(ColumnCollection.b("", 16)))
            {
                sizeStr = sizeStr.Replace(ColumnCollection.b("", 16), string.Empty);
                A_0.Width = ParseLength(sizeStr);
                continue;
            }
            if (sizeStr.StartsWith(ColumnCollection.b("", 16)))
            {
                sizeStr = sizeStr.Replace(ColumnCollection.b("", 16), string.Empty);
                A_0.Height = ParseLength(sizeStr);
            }
        }
    }

    private float ParseLength(string A_0)
    {
        int value;
        // With the unit suffix, the number must be a whole integer: int.Parse throws a
        // FormatException on text such as "1.5". The value is then converted from inches to
        // points.
        if (A_0.EndsWith(ColumnCollection.b("", 7)))
        {
            value = int.Parse(A_0.Replace(ColumnCollection.b("", 7), string.Empty));
            return (float)UnitConverter.GetInstance().ConvertUnits((double)value, PrintUnits.Inch, PrintUnits.Point);
        }
        else
        {
            // Any other text has the suffix removed and is handed to ParseLength2.
            A_0 = A_0.Replace(ColumnCollection.b("", 7), string.Empty);
            return ParseLength2(A_0);
        }
    }

    private string ReadElementAttribute(XmlReader A_0)
    {
        // Requires the reader to be on the expected element and throws an XmlException otherwise.
        // The attribute falls back to its default from attributeDefaults.
        if (A_0.LocalName != ColumnCollection.b("", 13))
            throw new XmlException(ColumnCollection.b("", 13));

        string imageName = A_0.GetAttribute(ColumnCollection.b("", 13), attributeDefaults[ColumnCollection.b("", 13)]);
        return imageName;
    }

    private string ReadPlainAttribute(XmlReader A_0)
    {
        if (A_0.LocalName != ColumnCollection.b("", 11))
        {
            throw new XmlException(ColumnCollection.b("", 11));
        }

        // Unlike ReadElementAttribute, no default is supplied here, so an absent attribute yields
        // null.
        string map = A_0.GetAttribute(ColumnCollection.b("", 11));
        return map;
    }

    private void LoadFromStream(Stream A_0)
    {
        // The stream is rewound before reading, so it must be seekable. The reader is kept in the
        // xmlReader field while ParseDocument runs and is closed afterwards.
        A_0.Position = 0;
        this.xmlReader = XmlReaderFactory.Create(A_0);
        ParseDocument(this.xmlReader);
        this.xmlReader.Close();
    }

    private void ParseStream(Stream A_0)
    {
        A_0.Position = 0;
        // A separate local reader is used here, so the xmlReader field is left untouched.
        XmlReader reader = XmlReaderFactory.Create(A_0);

        // The namespace pushed here is popped after the reader closes, keeping the namespace stack
        // balanced.
        PushNamespace(reader, ColumnCollection.b("", 10));

        if (ReadToElement(reader, ColumnCollection.b("", 10), ColumnCollection.b("", 10)))
        {
            ReadDocDefaults(reader);
        }

        reader.Close();

        this.PopNamespace();
    }

    private void ParseDocument(XmlReader A_0)
    {
        // Rejects a null reader before any reading starts.
        if (A_0 == null)
            throw new ArgumentNullException(ColumnCollection.b("", 11));

        // Skips declarations, comments and whitespace so the checks below see the root element.
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }

        // A root with an unexpected name stops the parse, and its local name is appended to the
        // exception message.
        if (A_0.LocalName != ColumnCollection.b("", 11))
        {
            throw new XmlException(ColumnCollection.b("", 11) + A_0.LocalName);
        }

        // An empty root returns before any namespace is pushed, so the style post-processing below
        // does not run.
        if (A_0.IsEmptyElement)
            return;

        string name = A_0.LocalName;
        PushNamespace(A_0, ColumnCollection.b("", 11));
        A_0.Read();
        SkipToElement(A_0);

        while (A_0.LocalName != name)
        {
            if (A_0.EOF) break;

            if (A_0.NodeType == XmlNodeType.Element)
            {
                // isRead records whether a handler has already moved the reader past its element.
                // Without it, the extra Read below would skip a sibling.
                bool isRead = false;
                string localName = A_0.LocalName;
                if (localName == ColumnCollection.b("", 11))
                {
                    ReadDocDefaults(A_0);
                }
                else if (localName == ColumnCollection.b("", 11))
                {
                    ReadLatentStyles(A_0);
                    isRead = true;
                }
                else if (localName == ColumnCollection.b("", 11))
                {
                    isRead = ReadStyle(A_0);
                }

                if (!isRead)
                    A_0.Read();
            }
            else
            {
                // Non-element nodes are skipped as a whole, and then the reader is moved on to the
                // next element.
                A_0.Skip();
            }
            SkipToElement(A_0);
        }
        // These passes run once, after every child has been read, so each pass sees the complete
        // set of styles. The namespace is popped last to match the push above.
        ApplyBaseStyles();
        ApplyLinkedStyles();
        ApplyListStyles();
        PopNamespace();
    }
}
