/*
 * Helpers for writing a Word XML document: they map list formats to numeric override ids, write
 * level elements, decide whether a character format carries a spelling override, open XML readers
 * and writers on streams, hand out sequential ids and turn texture and border enum values into
 * attribute strings. ResolveListOverride and AddListEntry share listOverrideCounter and the nested
 * dictionary from GetListOverrides, which is keyed by list index and then by override id. In the
 * shown code only AddListEntry advances that counter, so each new override gets the next id. The
 * string id and sequence counters are incremented before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    #region Utilities
    /// <summary>
    /// Scans ListStyles for the style named CustomStyleName, but only when LFOStyleName is empty or
    /// the current list style has a non-empty name, so index is that style's zero-based position,
    /// or the style count when none matches. With no LFO name the result is index + 1. Otherwise
    /// index selects an entry in the override table, and an override id is reused or allocated.
    /// Example: three styles with a match at position 1 and a null LFO name return 2.
    /// </summary>
    private int ResolveListOverride(ListFormat listFormat)
    {
        int index = 0;
        if (listFormat.LFOStyleName == string.Empty || listFormat.CurrentListStyle.Name != string.Empty)
        {
            foreach (ListStyle style in listFormat.Document.ListStyles)
            {
                if (style.Name == listFormat.CustomStyleName)
                {
                    break;
                }
                else
                {
                    index++;
                }
            }
        }
        // A null LFO name never equals string.Empty, so in this case the scan above ran only if
        // the current list style had a name.
        if (listFormat.LFOStyleName == null)
        {
            index++;
        }
        else
        {
            // The counter starts at zero and is set on first use to one more than the style count,
            // so with three list styles the first allocated override id is 4.
            if (listOverrideCounter == 0)
                listOverrideCounter = listFormat.Document.ListStyles.Count + 1;

            // The inner dictionary maps override ids to LFO style names, so finding the same name
            // under the same list index returns the id already assigned instead of a new one.
            if (GetListOverrides().ContainsKey(index))
            {
                Dictionary<int, string> entries = GetListOverrides()[index];
                bool found = false;
                foreach (int key in entries.Keys)
                {
                    if (entries[key] == listFormat.LFOStyleName)
                    {
                        index = key;
                        found = true;
                        break;
                    }
                }
                if (!found) index = AddListEntry(index, listFormat.LFOStyleName);
            }
            else
            {
                index = AddListEntry(index, listFormat.LFOStyleName);
            }
        }
        return index;
    }
    /// <summary>
    /// Creates the inner dictionary for listIndex if it is missing, stores styleName under the
    /// current counter value, and returns that value after advancing the counter. Repeated calls
    /// therefore give 4, 5, 6 and so on, whatever the list index.
    /// </summary>
    private int AddListEntry(int listIndex, string styleName)
    {
        if (!GetListOverrides().ContainsKey(listIndex)) GetListOverrides().Add(listIndex, new Dictionary<int, string>());

        GetListOverrides()[listIndex].Add(listOverrideCounter, styleName);
        int id = listOverrideCounter;
        listOverrideCounter++;

        return id;
    }
    /// <summary>
    /// A value of -1 means that the child element is left out, so passing -1 for both writes an
    /// empty levelElement. secondValue is written before firstValue whenever both are present.
    /// </summary>
    private void WriteLevelElement(int firstValue, int secondValue)
    {
        xmlWriter.WriteStartElement("levelElement", null);

        if (secondValue != -1)
        {
            xmlWriter.WriteStartElement("secondValue", null);
            xmlWriter.WriteAttributeString("w", "val", null, secondValue.ToString());
            xmlWriter.WriteEndElement();
        }

        if (firstValue != -1)
        {
            xmlWriter.WriteStartElement("firstValue", null);
            xmlWriter.WriteAttributeString("w", "val", null, firstValue.ToString());
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }
    #endregion
    /// <summary>
    /// The checks run in a fixed order. A value at key 2 wins even when the format has no document.
    /// With no document, or when the document has grammar and spelling data, the answer is false.
    /// Only otherwise does key 0 decide.
    /// </summary>
    private bool HasSpellingOverride(CharacterFormat format)
    {
        if (format.HasValue(2))
            return true;
        if (format.Document == null)
            return false;
        if (format.Document.GrammarSpellingData != null)
            return false;
        return format.HasKey(0);
    }
    /// <summary>
    /// The mso-application processing instruction is written right after creation, so it comes
    /// before any element the caller writes next. The settings are left at their defaults.
    /// </summary>
    private XmlWriter CreateWriter(Stream stream)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter writer = XmlWriter.Create(stream, settings);
        writer.WriteProcessingInstruction("mso-application", "progid=\"Word.Document\"");

        return writer;
    }
    /// <summary>
    /// Rewinds the stream, so the stream must support seeking. After the first Read, an XML
    /// declaration is skipped, so the returned reader rests on the first node after it.
    /// </summary>
    private XmlReader CreateReader(Stream stream)
    {
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        reader.Read();

        if (reader.NodeType == XmlNodeType.XmlDeclaration)
            reader.Read();

        return reader;
    }
    /// <summary>
    /// Restarts the _Toc numbering, so the next call to NextFormattedId yields _Toc00000001.
    /// </summary>
    private void ResetStringIdCounter()
    {
        stringIdCounter = 0;
    }
    /// <summary>
    /// The counter is zero-padded to eight digits, so the value 42 gives _Toc00000042. Values above
    /// 99999999 simply produce more digits.
    /// </summary>
    private string NextFormattedId()
    {
        return string.Format("_Toc{0:D8}", ++stringIdCounter);
    }
    /// <summary>
    /// Returns the counter after incrementing it, so consecutive calls return consecutive values.
    /// </summary>
    private int NextSequence()
    {
        return ++sequenceCounter;
    }
    /// <summary>
    /// Several percentage textures share one name: each case group returns a single value, for
    /// example 2.5, 5 and 7.5 percent all give pct5, and 45 to 52.5 percent give pct50. Stripe and
    /// cross patterns have their own names, and the Dark variants map to the thin names.
    /// </summary>
    private string GetTextureName(TextureStyle style)
    {
        switch (style)
        {
            case TextureStyle.Texture5Percent:
            case TextureStyle.Texture7Pt5Percent:
            case TextureStyle.Texture2Pt5Percent:
                return "pct5";
            case TextureStyle.Texture10Percent:
                return "pct10";
            case TextureStyle.Texture12Pt5Percent:
            case TextureStyle.Texture15Percent:
                return "pct12";
            case TextureStyle.Texture17Pt5Percent:
            case TextureStyle.Texture20Percent:
                return "pct20";
            case TextureStyle.Texture25Percent:
            case TextureStyle.Texture27Pt5Percent:
                return "pct25";
            case TextureStyle.Texture32Pt5Percent:
            case TextureStyle.Texture30Percent:
                return "pct30";
            case TextureStyle.Texture35Percent:
                return "pct35";
            case TextureStyle.Texture37Pt5Percent:
            case TextureStyle.Texture40Percent:
            case TextureStyle.Texture42Pt5Percent:
                return "pct40";
            case TextureStyle.Texture45Percent:
            case TextureStyle.Texture47Pt5Percent:
            case TextureStyle.Texture50Percent:
            case TextureStyle.Texture52Pt5Percent:
                return "pct50";
            case TextureStyle.Texture55Percent:
            case TextureStyle.Texture57Pt5Percent:
            case TextureStyle.Texture60Percent:
                return "pct60";
            case TextureStyle.Texture62Pt5Percent:
                return "pct62";
            case TextureStyle.Texture65Percent:
            case TextureStyle.Texture67Pt5Percent:
            case TextureStyle.Texture70Percent:
            case TextureStyle.Texture72Pt5Percent:
                return "pct70";
            case TextureStyle.Texture75Percent:
            case TextureStyle.Texture77Pt5Percent:
                return "pct75";
            case TextureStyle.Texture80Percent:
            case TextureStyle.Texture82Pt5Percent:
                return "pct80";
            case TextureStyle.Texture85Percent:
            case TextureStyle.Texture87Pt5Percent:
            case TextureStyle.Texture90Percent:
            case TextureStyle.Texture92Pt5Percent:
                return "pct90";
            case TextureStyle.Texture95Percent:
            case TextureStyle.Texture97Pt5Percent:
                return "pct95";
            case TextureStyle.TextureSolid:
                return "solid";
            case TextureStyle.TextureHorizontal:
                return "horzStripe";
            case TextureStyle.TextureVertical:
                return "vertStripe";
            case TextureStyle.TextureDiagonalDown:
                return "reverseDiagStripe";
            case TextureStyle.TextureDiagonalUp:
                return "diagStripe";
            case TextureStyle.TextureCross:
                return "horzCross";
            case TextureStyle.TextureDiagonalCross:
                return "diagCross";
            case TextureStyle.TextureDarkHorizontal:
                return "thinHorzStripe";
            case TextureStyle.TextureDarkVertical:
                return "thinVertStripe";
            case TextureStyle.TextureDarkDiagonalDown:
                return "thinReverseDiagStripe";
            case TextureStyle.TextureDarkDiagonalUp:
                return "thinDiagStripe";
            case TextureStyle.TextureDarkCross:
                return "thinHorzCross";
            case TextureStyle.TextureDarkDiagonalCross:
                return "thinDiagCross";
        }
        // Any texture value without a case, including a plain clear texture, gives an empty
        // string.
        return string.Empty;
    }
    /// <summary>
    /// Cleared and None are kept apart as nil and none. Hairline shares single with Single, and
    /// every other case returns its own name.
    /// </summary>
    private string GetBorderStyleName(BorderStyle style)
    {
        switch (style)
        {
            case BorderStyle.Cleared:
                return "nil";
            case BorderStyle.None:
                return "none";
            case BorderStyle.Single:
            case BorderStyle.Hairline:
                return "single";
            case BorderStyle.Thick:
                return "thick";
            case BorderStyle.Double:
                return "double";
            case BorderStyle.Dot:
                return "dotted";
            case BorderStyle.DashLargeGap:
                return "dash";
            case BorderStyle.DotDash:
                return "dotDash";
            case BorderStyle.DotDotDash:
                return "dotDotDash";
            case BorderStyle.Triple:
                return "triple";
            case BorderStyle.ThinThickSmallGap:
                return "thinThickSmallGap";
            case BorderStyle.ThinThinSmallGap:
                return "thickThinSmallGap";
            case BorderStyle.ThinThickThinSmallGap:
                return "thinThickThinSmallGap";
            case BorderStyle.ThinThickMediumGap:
                return "thinThickMediumGap";
            case BorderStyle.ThickThinMediumGap:
                return "thickThinMediumGap";
            case BorderStyle.ThickThickThinMediumGap:
                return "thickThickThinMediumGap";
            case BorderStyle.ThinThickLargeGap:
                return "thinThickLargeGap";
            case BorderStyle.ThickThinLargeGap:
                return "thickThinLargeGap";
            case BorderStyle.ThinThickThinLargeGap:
                return "thinThickThinLargeGap";
            case BorderStyle.Wave:
                return "wave";
            case BorderStyle.DoubleWave:
                return "doubleWave";
            case BorderStyle.DashSmallGap:
                return "dashSmallGap";
            case BorderStyle.DashDotStroker:
                return "dashDotStroked";
            case BorderStyle.Emboss3D:
                return "threeDEmboss";
            case BorderStyle.Engrave3D:
                return "threeDEngrave";
            case BorderStyle.Outset:
                return "outset";
            case BorderStyle.Inset:
                return "inset";
            case BorderStyle.TwistedLines1:
                return "twistedLines1";
        }
        // Border styles that have no case here fall through to an empty string.
        return string.Empty;
    }
}
