/*
 * Builds the character formatting text for one CharacterFormat by appending control words to a new
 * BufferedTextWriter, which is returned to the caller. CharacterFormatToRtf writes in a fixed
 * order: revision marks, the two locale, font and size groups, the character style entry, on/off
 * properties through AppendFormatProperty, underline, spacing, script position, three colors and
 * the border. For underline and script position, a value held by the format itself wins over the
 * named style's value. The style's colors are passed to ResolveFontColor next to the format's own
 * colors. GetFontIndex keeps the shared bodyLines list, so a string registered once keeps the same
 * index across calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class RtfExporter : LayoutConstants, IDisposable
{

    #region Style
    /// <summary>
    /// Returns an empty writer when cf is null. charFormat stays null unless the named style exists
    /// and has a character format, so each later fallback checks it for null first.
    /// </summary>
    private BufferedTextWriter CharacterFormatToRtf(CharacterFormat cf)
    {
        int stringKey = 14;

        CharacterFormat charFormat = null;


        Style style = null;
        BufferedTextWriter rtfStr = new BufferedTextWriter();

        Color shading = Color.Empty;

        if (cf != null)
        {
            if (!string.IsNullOrEmpty(cf.CharStyleName))
            {
                style = document.Styles.FindByName(cf.CharStyleName);
                if (style != null && style.CharacterFormat != null)
                {
                    charFormat = style.CharacterFormat;
                }
            }

            //revisions
            if (cf.OwnerBase is TextRange)
            {
                // Revision output is written only for text runs. When both flags are set, the
                // insert case is used and the delete case is skipped.
                if (cf.IsInsertRevision)
                {
                    // The string from nvi() is registered through GetFontIndex, so repeated
                    // strings reuse one index instead of growing the list.
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + GetFontIndex(cf.InsertRevision.nvi()).ToString());
                    int revisionValue = NumberParser.adfk(cf.InsertRevision.nvk());
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + revisionValue.ToString());
                }
                else if (cf.IsDeleteRevision)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + GetFontIndex(cf.DeleteRevision.nvi()).ToString());
                    int revisionValue = NumberParser.adfk(cf.DeleteRevision.nvk());
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + revisionValue.ToString());
                }
            }

            // The two locale, font and size groups are written in swapped order depending on Bidi.
            // The first group writes its size only for a paragraph-style owner or a held key 190.
            // The second group also writes its size when FontSize is not 12.
            if (cf.Bidi)
            {
                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + cf.LocaleIdASCII.ToString());
                rtfStr.Append(BuildComplexFontEntry(cf));

                //font size
                if (cf.OwnerBase is ParagraphStyle || cf.HasValue(190))
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                    // Sizes are written doubled, so a FontSize of 10.5 appends 21.
                    rtfStr.Append(cf.FontSize * 2f);
                }

                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + cf.LocaleIdBi.ToString());
                rtfStr.Append(BuildFontEntry(cf));

                //complexscript font size
                if (cf.OwnerBase is ParagraphStyle || cf.HasValue(190) || cf.FontSize != 12f)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                    rtfStr.Append(cf.FontSizeBidi * 2f);
                }
            }
            else
            {
                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + cf.LocaleIdBi.ToString());
                rtfStr.Append(BuildComplexFontEntry(cf));

                //complexscript font size
                if (cf.OwnerBase is ParagraphStyle || cf.HasValue(190))
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                    rtfStr.Append(cf.FontSizeBidi * 2f);
                }

                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + controlPrefix + BookmarkStart.b("", stringKey) + cf.LocaleIdASCII.ToString());
                rtfStr.Append(BuildFontEntry(cf));

                //font size
                if (cf.OwnerBase is ParagraphStyle || cf.HasValue(190) || cf.FontSize != 12f)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                    rtfStr.Append(cf.FontSize * 2f);
                }
            }

            //character style
            if (!string.IsNullOrEmpty(cf.CharStyleName) && GetFontNames().ContainsKey(cf.CharStyleName))
            {
                rtfStr.Append(GetFontNames()[cf.CharStyleName]);
            }

            AppendFormatProperty(60, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(70, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(120, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(110, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);

            //underline style
            if (cf.HasValue(140))
            {
                // The format's own value wins. The style's underline is used only when the format
                // holds no key 140 value.
                WriteUnderline(cf.UnderlineStyle, rtfStr);
            }
            else if (charFormat != null && charFormat.HasValue(140))
            {
                WriteUnderline(charFormat.UnderlineStyle, rtfStr);
            }

            AppendFormatProperty(80, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(300, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(100, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);

            //characterspacing
            if (cf.CharacterSpacing != 0f)
            {
                // Spacing is written twice, at two scales, and the int cast truncates toward zero.
                // For example, 1.5 gives 3 and 30, while 0.3 gives 0 and 6.
                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + ((int)(cf.CharacterSpacing * 2f)).ToString());
                rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey) + ((int)(cf.CharacterSpacing * 20f)).ToString());
            }

            //superscript and subscript
            CharacterFormat scriptFormat = null;
            if (cf.HasValue(210))
            {
                scriptFormat = cf;
            }
            else if (charFormat != null && charFormat.HasValue(210))
            {
                scriptFormat = charFormat;
            }
            // When neither the format nor the style holds key 210, no script keyword is written. A
            // held None still writes its own keyword.
            if (scriptFormat != null)
            {
                if (scriptFormat.SubSuperScript == SubSuperScript.SuperScript)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                }
                else if (scriptFormat.SubSuperScript == SubSuperScript.SubScript)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                }
                else if (scriptFormat.SubSuperScript == SubSuperScript.None)
                {
                    rtfStr.Append(controlPrefix + BookmarkStart.b("", stringKey));
                }
            }

            //fore color 
            if (charFormat != null)
            {
                // shading starts as Color.Empty and is overwritten with the style's matching color
                // before each ResolveFontColor call. Without a style, it stays Empty for all three
                // calls.
                shading = charFormat.TextColor;
            }
            rtfStr.Append(ResolveFontColor(cf, cf.TextColor, charFormat, shading, 160, controlPrefix + BookmarkStart.b("", stringKey)));

            //background color
            if (charFormat != null)
            {
                shading = charFormat.TextBackgroundColor;
            }
            rtfStr.Append(ResolveFontColor(cf, cf.TextBackgroundColor, charFormat, shading, 9, controlPrefix + BookmarkStart.b("", stringKey)));

            //highlight color
            if (charFormat != null)
            {
                shading = charFormat.HighlightColor;
            }
            rtfStr.Append(ResolveFontColor(cf, cf.HighlightColor, charFormat, shading, 20, controlPrefix + BookmarkStart.b("", stringKey)));

            // The border text comes after the colors, and the remaining properties follow it.
            rtfStr.Append(BuildBorder(cf.Border));
            AppendFormatProperty(110, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(130, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(90, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(120, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(170, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
            AppendFormatProperty(180, controlPrefix + BookmarkStart.b("", stringKey), cf, rtfStr);
        }
        return rtfStr;
    }

    /// <summary>
    /// Finds or adds name in the shared bodyLines list and returns its position. On first use, or
    /// when the list is found empty, the list is reseeded with one entry, so added names start at
    /// index 1. The first new name returns 1, the next returns 2, and a repeated name returns its
    /// earlier index.
    /// </summary>
    private int GetFontIndex(string name)
    {
        int stringKey = 2;

        if (bodyLines == null || bodyLines.Count == 0)
        {
            bodyLines = new List<string>();
            bodyLines.Add(BookmarkStart.b("", stringKey));
        }
        // The Contains check keeps each name once, so IndexOf always finds the single stored
        // position.
        if (!bodyLines.Contains(name))
        {
            bodyLines.Add(name);
        }
        return bodyLines.IndexOf(name);
    }

    /// <summary>
    /// Writes one on/off property. The keyword alone is written when the boolean for key reads
    /// true. Otherwise the keyword plus a suffix is written when the key or a value is present.
    /// Nothing is written when the format has neither, so unset properties produce no output.
    /// </summary>
    private void AppendFormatProperty(short key, string keyword, CharacterFormat cf, BufferedTextWriter rtfStr)
    {
        int stringKey = 7;

        bool isSet = cf.GetBoolValue(key);
        if (isSet)
        {
            rtfStr.Append(keyword);
            // Each branch returns right after appending, so a property is written at most once per
            // call.
            return;
        }
        // HasKey is checked before HasValue, so a key the format reports directly takes the
        // suffixed form without the value check.
        if (cf.HasKey(key))
        {
            rtfStr.Append(keyword + BookmarkStart.b("", stringKey));
            return;
        }
        if (cf.HasValue(key))
        {
            if (cf.GetBoolValue(key))
            {
                rtfStr.Append(keyword);
            }
            else
            {
                rtfStr.Append(keyword + BookmarkStart.b("", stringKey));
            }
        }
    }
    #endregion
}
