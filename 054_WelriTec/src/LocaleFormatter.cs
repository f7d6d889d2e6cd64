/*
 * Turns a locale-tagged element from the document reader into a format string held in a
 * ValueHolder, then hands it to context.wwg().dgi. ApplyFormatting first lets ReadLanguage set a
 * language attribute on the holder's CharacterFormat. It then reads language and country
 * attributes, builds a CultureInfo from them and cuts its sortable date-time pattern into pieces.
 * Each child element appends a piece, a fixed time pattern or a styled variant through Append, and
 * element0 children replace the holder's CharacterFormat.
 */
using System;
using System.Globalization;

internal class LocaleFormatter
{
    private LocaleFormatter()
    {
    }

    internal static void ApplyFormatting(DocumentContext4 context, bool flag)
    {
        string language, country;
        string[] parts;
        int index;
        WelriTec.Formatting.CharacterFormat format;
        string tag;
        DocumentStreamReader reader;
        string elementName;
        ValueHolder holder;
        bool hasHours, useParts;
        CultureInfo culture;
        DateTimeFormatInfo dateFormat;
        char[] separators;

        reader = context.wwf();
        elementName = reader.jgq();
        holder = new ValueHolder();
        ReadLanguage(context, holder);
        hasHours = false;
        reader.jha();
        useParts = true;
        if (reader.jgr("", "") == "")
        {
            useParts = false;
        }

        // Language is lowercased and country uppercased before both the locale id and the
        // CultureInfo name are built; new CultureInfo throws CultureNotFoundException for a name
        // it does not recognise.
        language = reader.jgr("", "").ToLower();
        country = reader.jgr("", "").ToUpper();
        if (!string.IsNullOrEmpty(language) && !string.IsNullOrEmpty(country))
        {
            holder.nqq().LocaleIdASCII = (short)AlignmentConverter.abik(string.Concat(language, "", country));
        }

        culture = new CultureInfo(string.Concat(language, "", country));
        dateFormat = culture.DateTimeFormat;
        string pattern = dateFormat.SortableDateTimePattern.Replace("", "").Replace("", "").Replace("", "");
        separators = new char[1];
        separators[0] = '\'';
        // The pattern is split at apostrophes; the element cases read pieces 0 to 6, so they rely
        // on the split giving at least seven pieces.
        parts = pattern.Split(separators);
        for (index = 0; index < parts.Length; index++)
        {
            // Keeps the first half of each piece, rounding down: a 4-character piece keeps 2, and
            // a 5-character piece also keeps 2.
            parts[index] = parts[index].Substring(0, parts[index].Length / 2);
        }

        while (reader.jgy(elementName))
        {
            tag = reader.jgq();
            switch (tag)
            {
                case "element0":
                    format = FormatFactory.ahfm(context, holder);
                    if (format.Count <= 0)
                    {
                        break;
                    }

                    if (holder.nqq() != null)
                    {
                        // The existing format is passed to dbw with the new one before the new one
                        // replaces it on the holder; a format with Count 0 or less is ignored.
                        holder.nqq().dbw(format);
                    }

                    holder.nqp(format);
                    break;
                case "element1":
                    holder.Value = string.Format("", holder.Value, reader.jhc());
                    break;
                case "element2":
                    Append(holder, useParts ? parts[2] : "");
                    break;
                case "element3":
                    if (!useParts)
                    {
                        Append(holder, "");
                    }
                    else
                    {
                        Append(holder, IsTextStyle(reader) ? string.Concat(parts[1], ApplyStyle(reader, parts[1])) : ApplyStyle(reader, parts[1]));
                    }

                    break;
                case "element4":
                    Append(holder, useParts ? ApplyStyle(reader, parts[0]) : ApplyStyle(reader, ""));
                    break;
                case "element5":
                    Append(holder, "");
                    break;
                case "element6":
                    Append(holder, ApplyStyle(reader, GetTimePattern(holder)));
                    break;
                case "element7":
                    Append(holder, ApplyStyle(reader, parts[4]));
                    break;
                case "element8":
                    // holder.nqq() is read directly, so it must be non-null, which holds only if
                    // ReadLanguage found text or an element0 child set a format; id 2052 gets hh
                    // and any other id gets HH.
                    Append(holder, holder.nqq().LocaleIdASCII == 2052 ? "hh:mm:ss" : "HH:mm:ss");
                    hasHours = true;
                    break;
                case "element9":
                    Append(holder, ApplyStyle(reader, parts[5]));
                    break;
                case "element10":
                    Append(holder, ApplyStyle(reader, parts[6]));
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }

        if (hasHours)
        {
            holder.Value = holder.Value.Replace("", "");
        }

        context.wwg().dgi(holder, context.wwm(), flag);
    }

    private static void Append(ValueHolder holder, string text)
    {
        holder.Value = string.Format("", holder.Value, text);
    }

    /// <summary>
    /// Picks a time pattern by LocaleIdASCII: 1041 gives "tt hh:mm:ss", 2052 gives "hh:mm:ss tt"
    /// and any other id gives "h:mm:ss tt"; like element8, it needs holder.nqq() to be non-null.
    /// </summary>
    private static string GetTimePattern(ValueHolder holder)
    {
        short localeId;
        localeId = holder.nqq().LocaleIdASCII;
        if (localeId == 1041)
            return "tt hh:mm:ss";
        if (localeId != 2052)
        {
            return "h:mm:ss tt";
        }

        return "hh:mm:ss tt";
    }

    /// <summary>
    /// Collects language and country values from the reader's entries, skipping those
    /// DocumentContext4.wwa consumes; a later matching entry overwrites an earlier one.
    /// </summary>
    private static void ReadLanguage(DocumentContext4 context, ValueHolder holder)
    {
        DocumentStreamReader reader;
        string language, country;
        string name = null;
        reader = context.wwf();
        reader.jha();
        language = "";
        country = "";
        while (reader.jhb())
        {
            if (DocumentContext4.wwa(reader, holder))
                continue;
            if ((name = reader.jgq()) == null)
                continue;
            if (name == "")
            {
                language = reader.jgs();
            }
            else if (name == "")
            {
                country = reader.jgs();
            }
        }

        // With neither value holding text, the holder is left untouched. Otherwise a
        // CharacterFormat is created if missing, and attribute 380 is set from CharacterCodes.zwl
        // of the two values joined with no separator, e.g. "en" and "US" give zwl("enUS").
        if (!SupportUtils.HasText(language) && !SupportUtils.HasText(country))
        {
            return;
        }

        if (holder.nqq() == null)
        {
            holder.nqp(new WelriTec.Formatting.CharacterFormat());
        }

        holder.nqq().SetAttr(380, (short)CharacterCodes.zwl(string.Format("{0}{1}", language, country)));
    }

    private static bool IsLongStyle(DocumentStreamReader reader)
    {
        return reader.jgr("", "").ToLower() == "";
    }

    private static bool IsTextStyle(DocumentStreamReader reader)
    {
        return reader.jgr("", "").ToLower() == "";
    }

    /// <summary>
    /// When IsLongStyle holds, the text is doubled around a hyphen in parentheses, so "yyyy"
    /// becomes "(yyyy-yyyy)"; otherwise it is returned unchanged.
    /// </summary>
    private static string ApplyStyle(DocumentStreamReader reader, string text)
    {
        if (IsLongStyle(reader))
        {
            return string.Format("({0}-{1})", text, text);
        }

        return text;
    }
}
