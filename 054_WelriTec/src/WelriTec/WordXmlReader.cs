/*
 * Reads WordprocessingML XML streams into the document model. List pattern codes become
 * enumeration values, list styles are classified as bulleted or numbered and given names, and
 * picture elements are loaded, sized and registered by id. ReadBody walks a styles part and hands
 * each child element to a dedicated reader. Only once the whole part has been read does it apply
 * base styles, link styles and apply base list styles, so those steps can see styles that appear
 * later in the stream. OpenDocument and LoadDocument both rewind their stream before reading and
 * close the reader when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

namespace WelriTec
{
    internal partial class WordXmlReader : IDisposable
    {
        #region Methods International


        /// <summary>
        /// Converts string to list pattern
        /// </summary>
        /// <param name="value">List pattern</param>
        /// <returns>Enumeration value</returns>
        private ListPatternType GetListPattern(string value)
        {
            // The value is compared against each code in turn, and the first match wins; the order
            // only matters if two codes compare equal.
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.None;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.Arabic;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.UpRoman;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.LowRoman;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.UpLetter;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.LowLetter;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.Ordinal;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.OrdinalText;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.LeadingZero;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.CardinalText;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.AiueoFullWidth;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.Special;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.ChineseLegalSimplified;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.ChineseCountingThousand;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IdeographTraditional;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IdeographZodiac;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IdeographZodiacTraditional;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.TaiwaneseCounting;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IdeographLegalTraditional;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.TaiwaneseCountingThousand;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.TaiwaneseDigital;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.ChineseCounting;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.JapaneseCounting;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.JapaneseDigitalTenThousand;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.JapaneseLegal;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.DecimalEnclosedCircle;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.DecimalEnclosedCircleChinese;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.DecimalEnclosedFullstop;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.KoreanCounting;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.KoreanDigital;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.KoreanDigital2;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.KoreanLegal;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.Aiueo;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.Iroha;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IdeographDigital;
            if (value == BookmarkStart.b("", 0))
                return ListPatternType.IrohaFullWidth;
            // Any value that matches none of the comparisons above is treated as a bullet, so
            // unknown codes never throw.
            return ListPatternType.Bullet;
        }

        /// <summary>
        /// A list counts as bulleted only if every level uses the Bullet pattern. The first
        /// non-bullet level switches it to numbered and ends the scan, so for levels [Bullet,
        /// Arabic] the result is Numbered after two checks. A null Levels collection leaves
        /// ListType untouched, while an empty one yields Bulleted.
        /// </summary>
        private void ApplyListLevels(ListStyle listStyle)
        {
            if (listStyle.Levels == null)
            {
                return;
            }
            listStyle.ListType = ListType.Bulleted;
            foreach (ListLevel level in listStyle.Levels)
            {
                if (level.PatternType != ListPatternType.Bullet)
                {
                    listStyle.ListType = ListType.Numbered;
                    return;
                }
            }
        }

        /// <summary>
        /// The new Guid suffix gives each call a distinct name, even for two lists with identical
        /// levels. ListType is read here, so this should run after ApplyListLevels.
        /// </summary>
        private void AssignStyleName(ListStyle listStyle)
        {
            if (listStyle.ListType == ListType.Numbered)
            {
                listStyle.Name = BookmarkStart.b("", 2) + Guid.NewGuid().ToString();
            }
            else
            {
                listStyle.Name = BookmarkStart.b("", 2) + Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// The id attribute is read before FindElement moves the reader off the current element;
        /// once the reader has moved, that attribute is no longer available. If the expected child
        /// is not found, nothing is read and no picture is created.
        /// </summary>
        private void ReadPicture(XmlReader reader)
        {
            string str = reader.GetAttribute(BookmarkStart.b("", 0), namespaceUris[BookmarkStart.b("", 0)]);
            if (!FindElement(reader, BookmarkStart.b("", 0), BookmarkStart.b("", 0)))
            {
                return;
            }
            // This is the style string that later supplies the picture's width and height.
            string str2 = ReadAttributeValue(reader);
            reader.Read();
            SkipToElement(reader);
            // Child nodes are walked until the closing element with the expected local name is
            // reached, or until the stream ends.
            while (reader.LocalName != BookmarkStart.b("", 0) && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }
                else
                {
                    if (reader.LocalName == BookmarkStart.b("", 0))
                    {
                        string str3 = ReadElementValue(reader);
                        // A missing or empty data value ends the whole read, not just this
                        // element, so any later children are ignored.
                        if (str3 == null || str3.Length == 0)
                        {
                            return;
                        }
                        DocPicture picture = new DocPicture(document);
                        LoadPicture(picture, str3, false, true);
                        ApplyPictureSize(picture, str2);
                        // The picture is registered only when it has a non-empty id and its image
                        // actually loaded. Otherwise it is built and then dropped.
                        if (string.IsNullOrEmpty(str) || picture.Image == null)
                        {
                            return;
                        }
                        Pictures().Add(str, picture);
                    }
                    reader.Read();
                }
                SkipToElement(reader);
            }
        }

        /// <summary>
        /// The style is split on ';' into parts. Each part that starts with one of the two prefixes
        /// has the prefix stripped and is parsed into Width or Height. Parts matching neither
        /// prefix are ignored, and a repeated entry overwrites the earlier one, so the last width
        /// in the string wins.
        /// </summary>
        private void ApplyPictureSize(DocPicture picture, string style)
        {
            style = style.Replace(BookmarkStart.b("", 9), string.Empty);
            string[] parts = style.Split(new char[] { ';' });
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                if (part.StartsWith(BookmarkStart.b("", 9)))
                {
                    part = part.Replace(BookmarkStart.b("", 9), string.Empty);
                    picture.Width = ParseDimension(part);
                }
                else if (part.StartsWith(BookmarkStart.b("", 9)))
                {
                    part = part.Replace(BookmarkStart.b("", 9), string.Empty);
                    picture.Height = ParseDimension(part);
                }
            }
        }

        /// <summary>
        /// If the value ends with the suffix checked here, it must be a whole number, which is
        /// converted from inches to points. For example, 2 becomes 144, at 72 points per inch. A
        /// value such as "1.5" makes int.Parse throw FormatException.
        /// </summary>
        private float ParseDimension(string value)
        {
            if (value.EndsWith(BookmarkStart.b("", 14)))
            {
                int number = int.Parse(value.Replace(BookmarkStart.b("", 14), string.Empty));
                return (float)UnitsConverter.GetSharedInstance().ConvertUnits((double)number, PrintUnits.Inch, PrintUnits.Point);
            }
            // Every other value has the token removed wherever it appears and is passed on to
            // ParseMeasure.
            value = value.Replace(BookmarkStart.b("", 14), string.Empty);
            return ParseMeasure(value);
        }

        /// <summary>
        /// Precondition: the reader must be positioned on the expected element, or an XmlException
        /// is thrown. The namespaced attribute comes back as null when it is absent, and
        /// ReadPicture treats that as the end of its read.
        /// </summary>
        private string ReadElementValue(XmlReader reader)
        {
            if (reader.LocalName != BookmarkStart.b("", 7))
            {
                throw new XmlException(BookmarkStart.b("", 7));
            }
            return reader.GetAttribute(BookmarkStart.b("", 7), namespaceUris[BookmarkStart.b("", 7)]);
        }

        private string ReadAttributeValue(XmlReader reader)
        {
            // The double negation means the attribute is returned only when the local name
            // matches. On any other element this throws XmlException.
            if (!(reader.LocalName != BookmarkStart.b("", 3)))
            {
                return reader.GetAttribute(BookmarkStart.b("", 3));
            }
            throw new XmlException(BookmarkStart.b("", 3));
        }
        #endregion
        #region Methods

        /// <summary>
        /// The stream is rewound so that a part which has already been read is parsed again from
        /// the start; this needs a seekable stream. Namespace handling is left to ReadBody.
        /// </summary>
        private void OpenDocument(Stream styleStream)
        {
            styleStream.Position = 0L;
            XmlReader reader = XmlReaderFactory.Create(styleStream);
            ReadBody(reader);
            reader.Close();
        }

        /// <summary>
        /// The namespace is entered before the search so that FindElement can resolve names, and it
        /// is popped only after the reader is closed. Document defaults are the only thing read
        /// from this stream; if they are not found, nothing changes.
        /// </summary>
        private void LoadDocument(Stream docStream)
        {
            docStream.Position = 0L;
            XmlReader reader = XmlReaderFactory.Create(docStream);
            EnterNamespace(reader, BookmarkStart.b("", 5));
            if (FindElement(reader, BookmarkStart.b("", 5), BookmarkStart.b("", 5)))
            {
                ReadDocDefaults(reader);
            }
            reader.Close();
            PopNamespace();
        }

        private void ReadBody(XmlReader reader)
        {
            string localName = null;
            bool flag = false;

            // A null reader is rejected before any node is touched.
            if (reader == null)
                throw new ArgumentNullException(BookmarkStart.b("", 3));

            // The reader is advanced past the declaration, comments and whitespace to the first
            // element, which is the root.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            // The root must have the expected name. Otherwise an XmlException is thrown, with the
            // actual name appended to the message.
            if (reader.LocalName != BookmarkStart.b("", 3))
            {
                throw new XmlException(BookmarkStart.b("", 3) + reader.LocalName);
            }
            // An empty root returns before EnterNamespace, so no PopNamespace is owed. Style
            // post-processing is also skipped in this case.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // The root's name is saved so the loop stops at its closing tag.
            localName = reader.LocalName;
            EnterNamespace(reader, BookmarkStart.b("", 3));
            reader.Read();
            SkipToElement(reader);
            while (reader.LocalName != localName && !reader.EOF)
            {
                // The flag records whether the child reader has already moved past its element.
                // ReadLatentStyles is taken to have done so, ReadStyle reports it through its
                // return value, and ReadDocDefaults and unknown elements need an explicit Read so
                // the same element is not visited again.
                flag = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Non-element nodes such as text or whitespace are skipped whole.
                    reader.Skip();
                }
                else
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b("", 3))
                    {
                        ReadDocDefaults(reader);
                    }
                    else if (name == BookmarkStart.b("", 3))
                    {
                        ReadLatentStyles(reader);
                        flag = true;
                    }
                    else if (name == BookmarkStart.b("", 3))
                    {
                        flag = ReadStyle(reader);
                    }
                    if (!flag)
                    {
                        reader.Read();
                    }
                }
                SkipToElement(reader);
            }
            // Base styles, linking and base list styles run only after every style in the part
            // exists, in this order, and before the namespace is popped.
            ApplyBaseStyles();
            LinkStyles();
            ApplyBaseListStyles();
            PopNamespace();
        }

        /// <summary>
        /// baseStyleNames maps a style's name to the id of its base style. A base is applied only
        /// when the named style exists in the document and the id is known to StyleIds(); entries
        /// that fail either check are skipped silently. When the map is null, nothing is done.
        /// </summary>
        private void ApplyBaseStyles()
        {
            if (baseStyleNames == null)
            {
                return;
            }
            foreach (string str in baseStyleNames.Keys)
            {
                Style containedStyle = document.Styles.FindByName(str);
                if (containedStyle != null && StyleIds().ContainsKey(baseStyleNames[str]))
                {
                    containedStyle.ApplyBaseStyle(StyleIds()[baseStyleNames[str]]);
                }
            }
        }
        #endregion
    }
}
