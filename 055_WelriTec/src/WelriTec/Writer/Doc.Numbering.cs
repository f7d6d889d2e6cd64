/*
 * Writes the list numbering and theme markup of a Word document as XML. WriteList walks every
 * level of every list style and emits a picture-bullet element for each level that carries image
 * bytes, storing the new id back on that level. WriteListLevel later reads that id, so it emits
 * the link to a picture bullet only if WriteList has already run for that level. All of these
 * methods write through nzz, using namespace URIs looked up in odc. WriteTheme points both at a
 * fresh memory stream and the theme namespace set, writes the theme XML, then adds the stream as
 * its own part.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;

namespace WelriTec.Writer
{
    internal partial class MsWordWriter : IDisposable
    {
        /// <summary>
        /// Only levels whose PicBullet and its ImageBytes are both non-null produce output; styles
        /// with no such level write nothing.
        /// </summary>
        void WriteList(ListStyleCollection Lists)
        {
            ListStyle listStyle;
            int i, count;
            ListLevel currentListLevel;

            foreach (ListStyle _listStyle in Lists)
            {
                listStyle = _listStyle;
                for (i = 0, count = listStyle.Levels.Count; i < count; i++)
                {
                    currentListLevel = listStyle.Levels[i];
                    if (currentListLevel.PicBullet != null && currentListLevel.PicBullet.ImageBytes != null)
                    {
                        WritePictureBullet(currentListLevel);
                    }                   
                }
            }
        }
        private void WritePictureBullet(ListLevel level)
        {
            DocPicture picture =  level.PicBullet;
            // The image relation is added before any XML is written, and it is added even when
            // IsEmptyPicture later suppresses the imagedata element.
            string relationId = AddImageRelation(GetDocumentRelations(), picture.ImageRecord);

            oai = true;

            int id = GetNextPicBulletId();
            // WriteListLevel checks this stored id later and emits the lvlPicBulletId reference
            // only when it is greater than zero.
            level.PicBulletId = (short)id;

            // The style text is the marker followed by width and height, each suffixed with px;
            // for a 12 by 12 picture it reads marker, then 12px12px.
            StringBuilder vmlBuilder = new StringBuilder("<![if !vml]>");
            vmlBuilder.Append(picture.Width.ToString());
            vmlBuilder.Append("px");
            vmlBuilder.Append(picture.Height.ToString());
            vmlBuilder.Append("px");
            vmlBuilder.Replace("pt", "px");

            nzz.WriteStartElement(c_numPicBullet, odc[c_w]);
            nzz.WriteAttributeString(c_numPicBulletId, odc[c_w], id.ToString());

            nzz.WriteStartElement(c_pict, odc[c_w]);
            nzz.WriteStartElement(c_shape, odc[c_v]);
            nzz.WriteAttributeString(c_space, "preserve");
            nzz.WriteAttributeString(c_style, vmlBuilder.ToString());
            nzz.WriteAttributeString(c_bullet, odc[c_o], c_true);

            if (!level.IsEmptyPicture)
            {
                // The imagedata element links the shape to the image through the relation id
                // created at the start of the method.
                nzz.WriteStartElement(c_imagedata, odc[c_v]);
                nzz.WriteAttributeString(c_id, odc[c_r], relationId);
                nzz.WriteAttributeString(c_title, odc[c_o], string.Empty);
                nzz.WriteEndElement();
            }

            // These three closes end shape, pict and numPicBullet, in that order.
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }

        /// <summary>
        /// Child elements are written in a fixed order: start, numFmt, the optional restart, pStyle
        /// and isLgl, then suff, lvlText, legacy, the picture reference, alignment, paragraph
        /// properties and character properties.
        /// </summary>
        void WriteListLevel(ListLevel level, int levelIndex)
        {
            string value;

            nzz.WriteStartElement(c_lvl, odc[c_w]);
            nzz.WriteAttributeString(c_ilvl, odc[c_w], levelIndex.ToString());

            nzz.WriteStartElement(c_start, odc[c_w]);
            nzz.WriteAttributeString(c_val, odc[c_w], level.StartAt.ToString());
            nzz.WriteEndElement();

            nzz.WriteStartElement(c_numFmt, odc[c_w]);
            nzz.WriteAttributeString(c_val, odc[c_w], GetListNumberFormat(level));
            nzz.WriteEndElement();

            if (level.NoRestartByHigher)
            {
                nzz.WriteStartElement(c_lvlRestart, odc[c_w]);
                // Setting restart to c_zero is written only when the level must not restart after
                // a higher level.
                nzz.WriteAttributeString(c_val, odc[c_w], c_zero);
                nzz.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(level.ParaStyleName))
            {
                nzz.WriteStartElement(c_pStyle, odc[c_w]);
                nzz.WriteAttributeString(c_val, odc[c_w], level.ParaStyleName);
                nzz.WriteEndElement();
            }

            if (level.IsLegalStyleNumbering)
            {
                nzz.WriteStartElement(c_isLgl, odc[c_w]);
                nzz.WriteEndElement();
            }

            WriteFollowCharacter(level);
            // The placeholder number is one-based, so levelIndex 0 produces placeholder 1 in the
            // level text.
            WriteLevelText(level, levelIndex + 1);
            WriteListLegacy(level);

            if (level.PicBulletId > 0)
            {
                nzz.WriteStartElement(c_lvlPicBulletId, odc[c_w]);
                nzz.WriteAttributeString(c_val, odc[c_w], level.PicBulletId.ToString());
                nzz.WriteEndElement();
            }

            // Left alignment writes no element, Right maps to AlignRight, and every other
            // alignment value falls through to AlignCenter.
            if (level.NumberAlignment != ListNumberAlignment.Left)
            {
                nzz.WriteStartElement(c_lvlJc, odc[c_w]);
                switch (level.NumberAlignment)
                {
                    case ListNumberAlignment.Right:
                        value = AlignRight;
                        break;
                    default:
                        value = AlignCenter;
                        break;
                }
                nzz.WriteAttributeString(c_val, odc[c_w], value);
                nzz.WriteEndElement();
            }

            nzz.WriteStartElement(c_pPr, odc[c_w]);
            WriteParagraphFormat(level.ParagraphFormat, null);
            nzz.WriteEndElement();
            WriteCharacterFormat(level.CharacterFormat);

            nzz.WriteEndElement();
        }

        void WriteLevelText(ListLevel level, int levelNumber)
        {
            string prefix;
            string value;
            char ch;

            nzz.WriteStartElement(c_lvlText, odc[c_w]);

            // Bullet levels write the bullet character as-is; every other pattern builds text from
            // a prefix and a numbered placeholder.
            if (level.PatternType == ListPatternType.Bullet)
            {
                nzz.WriteAttributeString(c_val, odc[c_w], level.BulletCharacter);
            }
            else
            {
                prefix = string.Empty;
                if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
                    prefix = GetPrefixText(level.NumberPrefix);
                value = prefix;

                if (!level.NoLevelText && level.NumberSufix != null)
                {
                    ch = GetLevelChar(level.LevelNumber);
                    // Every occurrence of the level's own character is stripped from the suffix,
                    // and the stripped suffix is stored back on the level, so the level object is
                    // changed by writing it.
                    level.NumberSufix = level.NumberSufix.Replace(ch.ToString(), string.Empty);
                    // A one-element char array holds only the null character, so Trim removes
                    // leading and trailing null characters from the suffix.
                    char[] chArrary = new char[1];
                    // For levelNumber 2 with prefix P and suffix ".", the value becomes P, then
                    // c_percent, then 2, then ".".
                    value = value + c_percent + levelNumber.ToString() + level.NumberSufix.Trim(chArrary);
                }
                else if (level.PatternType == ListPatternType.None)
                {
                    value = level.LevelText;
                }

                nzz.WriteAttributeString(c_val, odc[c_w], value);
            }

            nzz.WriteEndElement();
        }

        void WriteListLegacy(ListLevel level)
        {
            // Nothing is written unless the level is flagged as a legacy level; space and indent
            // are then written as plain numbers.
            if (level.Word6Legacy)
            {
                nzz.WriteStartElement(c_legacy, odc[c_w]);
                nzz.WriteAttributeString(c_legacy, odc[c_w], c_on);
                nzz.WriteAttributeString(c_legacySpace, odc[c_w], level.LegacySpace.ToString());
                nzz.WriteAttributeString(c_legacyIndent, odc[c_w], level.LegacyIndent.ToString());
                nzz.WriteEndElement();
            }
        }

        void WriteFollowCharacter(ListLevel level)
        {
            string value;

            // Tab and Space map to their own values; any other follow type becomes FollowNothing,
            // so a suff element is written for every level.
            switch (level.FollowCharacter)
            {
                case FollowCharacterType.Tab:
                    value = FollowTab;
                    break;
                case FollowCharacterType.Space:
                    value = FollowSpace;
                    break;
                default:
                    value = FollowNothing;
                    break;
            }
            nzz.WriteStartElement(c_suff, odc[c_w]);
            nzz.WriteAttributeString(c_val, odc[c_w], value);
            nzz.WriteEndElement();
        }

        void WriteTheme()
        {
            MemoryStream itemStream;
            Stream fontStream;

            // With no theme data, the method returns before creating a stream, and no theme part
            // is added.
            if (nzy.Themes == null)
                return;

            // This replaces odc and nzz for the rest of the method; the theme XML goes to the new
            // memory stream, not to the writer used before.
            odc = nzy.DocxNameSpace.GetNamespaces()[c_theme];
            itemStream = new MemoryStream();
            nzz = CreateWriter(itemStream);
            WriteStartDocument(true);

            nzz.WriteStartElement(c_a, c_theme, odc[c_a]);
            nzz.WriteAttributeString(c_xmlns, c_a, null, odc[c_a]);
            nzz.WriteAttributeString(c_name, c_officeTheme);
            nzz.WriteStartElement(c_a, c_themeElements, odc[c_a]);
            nzz.WriteStartElement(c_a, c_clrScheme, odc[c_a]);
            nzz.WriteAttributeString(c_name, c_office);

            // The clrScheme element is always written, but it stays empty when there are no
            // colors.
            if (nzy.Themes.GetColors().Count > 0)
                WriteThemeColors();

            nzz.WriteEndElement();
            nzz.WriteStartElement(c_a, c_fontScheme, odc[c_a]);
            nzz.WriteAttributeString(c_name, c_office);

            // Major fonts are written before minor fonts; each group is written only when it has
            // entries.
            if (nzy.Themes.GetMajorFonts().Count > 0)
                WriteThemeFonts(true);
            if (nzy.Themes.GetMinorFonts().Count > 0)
                WriteThemeFonts(false);

            nzz.WriteEndElement();

            // Only the font stream stored under this exact key is written as a font table; other
            // keys in the scheme are ignored.
            if (nzy.Themes.GetFontsScheme().Count > 0 && nzy.Themes.GetFontsScheme().ContainsKey("Times New Roman"))
            {            
                fontStream = nzy.Themes.GetFontsScheme()["Times New Roman"];
                WriteThemeFontTable(fontStream);
            }

            // This closes themeElements; objectDefaults and extraClrSchemeLst are then written
            // empty before the root element closes.
            nzz.WriteEndElement();
            nzz.WriteStartElement(c_a, c_objectDefaults, odc[c_a]);
            nzz.WriteEndElement();
            nzz.WriteStartElement(c_a, c_extraClrSchemeLst, odc[c_a]);
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            // Flushing moves buffered XML into itemStream before the stream is handed to AddPart.
            nzz.Flush();

            nzx.AddPart(c_themePartName, itemStream, false, FileAttributes.Archive);
        }

        void WriteThemeColors()
        {
            // Each color becomes an element named by the color itself; srgbClr colors write only
            // the RGB value, sysClr colors write the system color name plus the last RGB value,
            // and any other color type writes nothing.
            foreach (var color in nzy.Themes.GetColors())
            {
                switch (color.Value.GetColorType())
                {
                    case ThemeColorTypes.srgbClr:
                        nzz.WriteStartElement(c_a, color.Value.GetName(), odc[c_a]);
                        nzz.WriteStartElement(c_a, c_srgbClr, odc[c_a]);
                        nzz.WriteAttributeString(c_val, color.Value.GetRgbValue());
                        nzz.WriteEndElement();
                        nzz.WriteEndElement();
                        break;

                    case ThemeColorTypes.sysClr:
                        nzz.WriteStartElement(c_a, color.Value.GetName(), odc[c_a]);
                        nzz.WriteStartElement(c_a, c_sysClr, odc[c_a]);
                        nzz.WriteAttributeString(c_val, color.Value.GetSystemColorName());
                        nzz.WriteAttributeString(c_lastClr, color.Value.GetRgbValue());
                        nzz.WriteEndElement();
                        nzz.WriteEndElement();
                        break;
                }
            }
        }
    }
}
