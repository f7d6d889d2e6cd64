/*
 * Builds one XML part of the package and fills it with theme and style entries, writing all of
 * them through the shared writer field nzz. oex sets the odc prefix map, puts a new writer over a
 * memory stream into nzz, and writes the root element. It then calls ᜑ and oey, closes the root
 * and hands the stream to nzx. oey makes each style name unique and passes each style to ᜀ(Style,
 * Document). Element nesting is kept by matching every three-argument ᜂ call and every ᜃ call with
 * a later parameterless ᜁ call in the same method.
 */
using System.IO;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using System.Collections.Generic;
using System;
using WelriTec;


internal partial class sprᬶ : IDisposable
    {
        /// <summary>
        /// Writes one wrapping element with one child per theme entry. alternate chooses which
        /// Themes enumeration is walked (ᜄ or ᜂ) and which text is given as the wrapper's name.
        /// </summary>
        private void ᜀ(bool alternate)
        {
            string name = alternate ? ColumnCollection.b("", 8) : ColumnCollection.b("", 8);
            nzz.ᜂ(ColumnCollection.b("", 8), name, odc[ColumnCollection.b("", 8)]);
            foreach (KeyValuePair<string, kn> item in alternate ? nzy.Themes.ᜄ() : nzy.Themes.ᜂ())
            {
                string s = item.Value.ᜂ();
                // A null ᜂ() result falls to the else branch. Entries matching one of the three
                // fixed strings use that value as their element name and write only ᜁ(). All other
                // entries share one fixed element name and write both ᜃ() and ᜁ().
                if (s != null && (s == ColumnCollection.b("", 8) || s == ColumnCollection.b("", 8) || s == ColumnCollection.b("", 8)))
                {
                    nzz.ᜂ(ColumnCollection.b("", 8), item.Value.ᜂ(), odc[ColumnCollection.b("", 8)]);
                    nzz.ᜂ(ColumnCollection.b("", 8), item.Value.ᜁ());
                    nzz.ᜁ();
                }
                else
                {
                    nzz.ᜂ(ColumnCollection.b("", 8), ColumnCollection.b("", 8), odc[ColumnCollection.b("", 8)]);
                    nzz.ᜂ(ColumnCollection.b("", 8), item.Value.ᜃ());
                    nzz.ᜂ(ColumnCollection.b("", 8), item.Value.ᜁ());
                    nzz.ᜁ();
                }
            }
            // Closes the wrapper opened before the loop.
            nzz.ᜁ();
        }
        private void oex()
        {
            // odc must be set before any write, because every element call below looks up its
            // prefix in this map.
            odc = nzy.DocxNameSpace.ᜃ()[ColumnCollection.b("", 15)];
            MemoryStream stream = new MemoryStream();
            // Replaces nzz, so ᜑ and oey write into this stream through the field rather than
            // through a parameter.
            nzz = ᜂ(stream);
            nzz.ᜂ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), odc[ColumnCollection.b("", 15)]);
            nzz.ᜀ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.ᜀ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.ᜀ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            nzz.ᜀ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, odc[ColumnCollection.b("", 15)]);
            // The fifth of these root-level calls takes a literal value instead of an odc lookup.
            nzz.ᜀ(ColumnCollection.b("", 15), ColumnCollection.b("", 15), null, ColumnCollection.b("", 15));
            // ᜑ runs first, so its output comes before every style entry inside the root.
            ᜑ();
            oey();
            nzz.ᜁ();
            // ᜅ runs only after the root is closed, before the stream leaves this method. The
            // stream is not rewound here.
            nzz.ᜅ();
            // The finished stream goes to nzx with the false flag and FileAttributes.Archive.
            nzx.ᜁ(ColumnCollection.b("", 15), stream, false, FileAttributes.Archive);
        }
        /// <summary>
        /// The dictionary maps each name already written to the next suffix number to use. Example:
        /// three styles all named "A" come out as "A", "A"+sep+"0" and "A"+sep+"1", where sep is
        /// the fixed separator string. The loop is a while because a renamed name can itself be
        /// taken already.
        /// </summary>
        private void oey()
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            foreach (Style style in nzy.Styles)
            {
                while (dictionary.ContainsKey(style.Name))
                {
                    // Every renamed style is marked custom, which later changes the attribute that
                    // ᜀ writes for it.
                    style.IsCustomStyle = true;
                    string name = style.Name;
                    style.ᜄ(string.Concat(style.Name, ColumnCollection.b("", 2), dictionary[style.Name].ToString()));
                    dictionary[name] = dictionary[name] + 1;
                }
                ᜀ(style, nzy);
                // The name is recorded even when ᜀ skips the style, so a skipped table style still
                // reserves its name.
                dictionary.Add(style.Name, 0);
            }
            // ᜉ runs only after all styles, including renamed ones, have been written.
            nzy.Styles.ᜉ();
        }
        /// <summary>
        /// Writes one style element: a type value from TypeCode and the runtime class, an id, a
        /// custom or ᜀ(style) flag, the name, the base, link and next styles, visibility flags, and
        /// then the formats.
        /// </summary>
        private void ᜀ(Style style, Document document)
        {
            string name = style.Name;
            string baseStyleName = string.Empty;
            string styleType = string.Empty;
            switch (style.TypeCode)
            {
                case WordStyleType.TableStyle:
                    // These four table-style names return before anything is written, so no
                    // element is opened for them.
                    if (name == ColumnCollection.b("", 6) || name == ColumnCollection.b("", 6) || name == ColumnCollection.b("", 6) || name == ColumnCollection.b("", 6))
                    {
                        return;
                    }
                    styleType = ColumnCollection.b("", 6);
                    break;
                case WordStyleType.ListStyle:
                    styleType = ColumnCollection.b("", 6);
                    break;
                default:
                    // kc is tested before ParagraphStyle, so a style that passes both tests takes
                    // the kc type.
                    if (style is kc)
                    {
                        styleType = ColumnCollection.b("", 6);
                    }
                    else if (style is ParagraphStyle)
                    {
                        styleType = ColumnCollection.b("", 6);
                    }
                    else
                    {
                        styleType = ColumnCollection.b("", 6);
                    }
                    break;
            }
            nzz.ᜂ(ColumnCollection.b("", 6), ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
            nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], styleType);
            string styleId = style.StyleId;
            Dictionary<string, string> styleNameIds = document.StyleNameIds;
            // When the name occurs as a value in StyleNameIds, the id is the first matching key in
            // enumeration order. Otherwise StyleId is used, after one fixed id has been swapped
            // for another and one substring removed.
            if (styleNameIds.ContainsValue(name))
            {
                foreach (string key in styleNameIds.Keys)
                {
                    if (styleNameIds[key] == name)
                    {
                        nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], key);
                        break;
                    }
                }
            }
            else
            {
                if (styleId == ColumnCollection.b("", 6))
                {
                    styleId = ColumnCollection.b("", 6);
                }
                nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], styleId.Replace(ColumnCollection.b("", 6), string.Empty));
            }
            // The custom flag takes priority, so ᜀ(style) is consulted only for built-in styles.
            if (style.IsCustomStyle)
            {
                nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], ColumnCollection.b("", 6));
            }
            else if (ᜀ(style))
            {
                nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], ColumnCollection.b("", 6));
            }
            nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
            nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], name);
            nzz.ᜁ();
            if (style.BaseStyle != null)
            {
                baseStyleName = style.BaseStyle.Name;
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                Dictionary<string, string> baseStyleNameIds = document.StyleNameIds;
                if (baseStyleNameIds.ContainsValue(baseStyleName))
                {
                    foreach (string key in baseStyleNameIds.Keys)
                    {
                        if (styleNameIds[key] == baseStyleName)
                        {
                            nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], key);
                            break;
                        }
                    }
                }
                else
                {
                    if (baseStyleName == ColumnCollection.b("", 6))
                    {
                        baseStyleName = ColumnCollection.b("", 6);
                    }
                    nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], baseStyleName.Replace(ColumnCollection.b("", 6), string.Empty));
                }
                nzz.ᜁ();
            }
            // Each true flag from here down to IsPrimaryStyle writes an element with no attributes
            // that is opened and closed at once.
            if (style.AutomaticallyUpdate)
            {
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ();
            }
            if (!string.IsNullOrEmpty(style.LinkStyle))
            {
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], style.LinkStyle.Replace(ColumnCollection.b("", 6), string.Empty));
                nzz.ᜁ();
            }
            if (!string.IsNullOrEmpty(style.NextStyle))
            {
                string nextStyle = style.NextStyle.Replace(ColumnCollection.b("", 6), string.Empty);
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], nextStyle);
                nzz.ᜁ();
            }
            if (style.IsSemiHidden)
            {
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ();
            }
            if (style.UnhideWhenUsed)
            {
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ();
            }
            if (style.IsPrimaryStyle)
            {
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                nzz.ᜁ();
            }
            // Paragraph list data is chosen in a fixed order. A ListIndex of 0 or more is used as
            // it is. Next, a list style or an empty list gives id 0 and level -1 for the empty
            // list; otherwise the id comes from ᜁ(ListFormat), and the level is read only when key
            // 0 is set. Last, a level-only entry with id -1 is written.
            if (style is ParagraphStyle)
            {
                ParagraphStyle paragraphStyle = style as ParagraphStyle;
                nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
                if (paragraphStyle.ListIndex >= 0)
                {
                    ᜀ(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
                }
                else if (paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
                {
                    int listId = 0;
                    int listLevelNumber = -1;
                    if (!paragraphStyle.ListFormat.IsEmptyList)
                    {
                        listId = ᜁ(paragraphStyle.ListFormat);
                        if (paragraphStyle.ListFormat.HasKey(0))
                        {
                            listLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
                        }
                    }
                    ᜀ(listId, listLevelNumber);
                }
                else if (paragraphStyle.ListFormat.ListLevelNumber > 0 || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
                {
                    ᜀ(-1, paragraphStyle.ListFormat.ListLevelNumber);
                }
                // Paragraph format is written with no paragraph. The paragraph-properties element
                // is then closed, and the character format is written after it, outside that
                // element.
                ᜀ(paragraphStyle.ParagraphFormat, (Paragraph)null);
                nzz.ᜁ();
                ᜊ(style.CharacterFormat);
            }
            else if (style is kc)
            {
                // kc styles hand all of their property output to ᜀ(kc).
                ᜀ(style as kc);
            }
            else
            {
                ᜊ(style.CharacterFormat);
            }
            nzz.ᜁ();
        }
    }
