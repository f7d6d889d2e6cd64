/*
 * Writes paragraph frame and drop-cap settings, character locale ids, language settings and on/off
 * character flags through the shared writer, one element per method. Each method except
 * LocaleIdToName begins the element with an aexu call, adds values with four-argument aexs calls
 * (aexr in two places), and, where it writes an element, ends with a parameterless aexs call;
 * namespaces always come from namespaceMap, keyed by a name. Optional values are written only when
 * the format reports their key as set, so unset properties leave no trace in the output.
 * LocaleIdToName turns numeric locale ids into the text that WriteLocaleIds and WriteLanguage
 * emit.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Each frame property is guarded by its own Frame.HasKey check, so a format with no frame keys
    /// still produces the opening aexu and closing aexs calls but no values; isStyle is not read
    /// here.
    /// </summary>
    private void WriteFrame(ParagraphFormat format, bool isStyle)
    {
        int key = 6;
        this.writer.aexu(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        // Drop-cap values need both the key and a meaningful value: a position of zero or a line
        // count of zero or less is skipped even when the key is set.
        if (format.HasKey(1440) && format.DropCapPosition != 0)
        {
            string dropCap;
            if (format.DropCapPosition == DropCapPosition2.Normal)
            {
                dropCap = BookmarkStart.b("", key);
            }
            else
            {
                dropCap = BookmarkStart.b("", key);
            }
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], dropCap);
        }
        if (format.HasKey(1450) && format.DropCapLinesToDrop > 0)
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], format.DropCapLinesToDrop.ToString());
        }
        if (format.Frame.HasKey(11))
        {
            string horizontalAnchor;
            // A zero anchor (the enum default) falls back to a fixed string; any other member is
            // written as its lowercased name, so a member named Page would give page.
            if (format.FrameHorizontalAnchor != 0)
            {
                horizontalAnchor = format.FrameHorizontalAnchor.ToString().ToLower();
            }
            else
            {
                horizontalAnchor = BookmarkStart.b("", key);
            }
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], horizontalAnchor);
        }
        if (format.Frame.HasKey(12))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], format.FrameVerticalAnchor.ToString().ToLower());
        }
        // Position and size numbers go through RoundToIntegerText rather than being written as raw
        // numbers.
        if (format.Frame.HasKey(3))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameX));
        }
        if (format.Frame.HasKey(8))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], format.FrameHorizontalPosition.ToString().ToLower());
        }
        if (format.Frame.HasKey(4))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameY));
        }
        if (format.Frame.HasKey(15))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], format.FrameVerticalPosition.ToString().ToLower());
        }
        if (format.Frame.HasKey(17))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameWidth));
        }
        if (format.Frame.HasKey(6))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameHeight));
        }
        // Only Auto, AtLeast and Exact write a value; any other HeightRule value writes nothing
        // even though key 7 is set.
        if (format.Frame.HasKey(7))
        {
            FrameHeightRule2 heightRule = format.Frame.HeightRule;
            switch (heightRule)
            {
                case FrameHeightRule2.Auto:
                    this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;

                case FrameHeightRule2.AtLeast:
                    this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;

                case FrameHeightRule2.Exact:
                    this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                    break;
            }
        }
        // wrap starts empty and stays empty when key 18 is unset or the wrap type matches none of
        // the six cases, and the empty check below then skips the write.
        string wrap = string.Empty;
        if (format.Frame.HasKey(18))
        {
            switch (format.FrameWrapType)
            {
                case FrameTextWrap.Auto:
                    wrap = BookmarkStart.b("", key);
                    break;

                case FrameTextWrap.NotBeside:
                    wrap = BookmarkStart.b("", key);
                    break;

                case FrameTextWrap.Around:
                    wrap = BookmarkStart.b("", key);
                    break;

                case FrameTextWrap.Tight:
                    wrap = BookmarkStart.b("", key);
                    break;

                case FrameTextWrap.Through:
                    wrap = BookmarkStart.b("", key);
                    break;

                case FrameTextWrap.None:
                    wrap = BookmarkStart.b("", key);
                    break;
            }
        }
        if (!string.IsNullOrEmpty(wrap))
        {
            // This value is written with aexr and three arguments, unlike the other frame values.
            this.writer.aexr(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], wrap);
        }
        if (format.Frame.HasKey(9))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameHorizontalDistanceFromText));
        }
        if (format.Frame.HasKey(16))
        {
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], this.RoundToIntegerText(format.FrameVerticalDistanceFromText));
        }
        // Once key 5 is set, a value is written for both true and false, so an explicit unlock is
        // kept apart from an unset lock.
        if (format.Frame.HasKey(5))
        {
            string anchorLock;
            if (format.FrameAnchorLock)
            {
                anchorLock = BookmarkStart.b("", key);
            }
            else
            {
                anchorLock = BookmarkStart.b("", key);
            }
            this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], anchorLock);
        }
        this.writer.aexs();
    }

    /// <summary>
    /// Each of the three locale ids is written only when its own HasValue key (380, 390, 340) is
    /// set; the element is begun and ended even when none are.
    /// </summary>
    private void WriteLocaleIds(CharacterFormat format)
    {
        this.writer.aexu(Constants.rFonts, this.namespaceMap[Constants.rFonts]);
        if (format.HasValue(380))
        {
            string asciiLocale = this.LocaleIdToName(format.LocaleIdASCII);
            this.writer.aexs(Constants.Attr_eastAsia, Constants.Attr_eastAsia, this.namespaceMap[Constants.Attr_eastAsia], asciiLocale);
        }
        if (format.HasValue(390))
        {
            string farEastLocale = this.LocaleIdToName(format.LocaleIdFarEast);
            this.writer.aexs(Constants._hAnsi, Constants._hAnsi, this.namespaceMap[Constants.Attr_eastAsia], farEastLocale);
        }
        if (format.HasValue(340))
        {
            string bidiLocale = this.LocaleIdToName(format.LocaleIdBi);
            this.writer.aexs(Constants.Attr_cs, Constants.Attr_cs, this.namespaceMap[Constants.Attr_eastAsia], bidiLocale);
        }
        this.writer.aexs();
    }

    /// <summary>
    /// Unlike WriteLocaleIds, all three language values are written unconditionally, so this
    /// element always carries exactly three values taken from the settings getters.
    /// </summary>
    private void WriteLanguage(LocaleIds settings)
    {
        int key = 7;
        this.writer.aexu(BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
        string first = this.LocaleIdToName(settings.GetLanguage());
        this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], first);
        string second = this.LocaleIdToName(settings.GetEastAsiaLanguage());
        this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], second);
        string third = this.LocaleIdToName(settings.GetBidiLanguage());
        this.writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)], third);
        this.writer.aexs();
    }

    /// <summary>
    /// The id 0x40a is answered directly with "en-US"; every other id is cast to LocaleIDs and its
    /// name has underscores turned into hyphens, so a member named ab_CD yields ab-CD.
    /// </summary>
    private string LocaleIdToName(int localeId)
    {
        if (localeId == 0x40a)
        {
            return "en-US";
        }
        // An id that is not a defined LocaleIDs member makes Enum.ToString return its decimal
        // digits, so 12345 becomes "12345" and passes through Replace unchanged.
        return ((LocaleIDs) localeId).ToString().Replace('_', '-');
    }

    /// <summary>
    /// Three outcomes: true writes the element with no value, a stored false writes the element
    /// with the pprTabVal attribute set to Constants.start, and an absent key writes nothing at
    /// all.
    /// </summary>
    private void WriteCharacterFlag(short key, string elementName, CharacterFormat format)
    {
        bool flag = format.GetBoolValue(key);
        if (flag)
        {
            this.writer.aexu(elementName, this.namespaceMap[BookmarkStart.b("", 18)]);
            this.writer.aexs();
            return;
        }
        // Reached only when GetBoolValue gave false, so this tells an explicit false from a value
        // never set.
        if (format.HasValue(key))
        {
            this.writer.aexu(elementName, this.namespaceMap[Constants.pprTab]);
            this.writer.aexr(Constants.pprTabVal, this.namespaceMap[Constants.pprTabVal], Constants.start);
            this.writer.aexs();
        }
    }
}
