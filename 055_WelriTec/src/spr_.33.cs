/*
 * Numbers lists and list overrides, and writes a list reference that holds an optional level and
 * an optional override id. It also decides from a character format whether one of its values
 * should be written, and opens a ws writer or an XmlReader on a stream. It hands out counter-based
 * ids and turns texture and border enum values into the strings that ColumnCollection.b returns.
 * GetListOverrideId and AddListOverride share the oah counter and the nested map read through ᝇ(),
 * so override ids keep rising across calls. ResetIdCounter and NextFormattedId share oaa, while
 * NextCounterValue advances oac by itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Returns a 1-based list id when LFOStyleName is null. Otherwise it returns an override id for
    /// the pair of list position and LFOStyleName, reusing one already handed out for that pair.
    /// </summary>
    internal int GetListOverrideId(ListFormat listFormat)
    {
        int listIndex = 0;
        // The scan runs when LFOStyleName is empty or the current list style has a name. A null
        // LFOStyleName alone does not trigger it, so listIndex can stay 0. The loop stops at the
        // first style named CustomStyleName, leaving its 0-based position; with no match,
        // listIndex ends equal to the style count.
        if (listFormat.LFOStyleName == string.Empty || listFormat.CurrentListStyle.Name != string.Empty)
        {
            foreach (ListStyle style in listFormat.Document.ListStyles)
            {
                if (style.Name == listFormat.CustomStyleName)
                {
                    break;
                }
                listIndex++;
            }
        }

        // Example: with styles A, B, C and CustomStyleName B, listIndex is 1 and the result is 2.
        // With no match, the result is the count plus one, which is 4.
        if (listFormat.LFOStyleName == null)
        {
            listIndex++;
            return listIndex;
        }

        // Override ids start just above the range of list ids, so with 3 list styles the first
        // override gets 4. Zero means not yet set, so this setup happens only on the first call
        // that gets this far.
        if (this.oah == 0)
        {
            this.oah = listFormat.Document.ListStyles.Count + 1;
        }

        // The map is keyed by the 0-based listIndex, not by the 1-based id returned above for
        // formats without an LFOStyleName.
        if (!this.ᝇ().ContainsKey(listIndex))
        {
            return this.AddListOverride(listIndex, listFormat.LFOStyleName);
        }

        Dictionary<int, string> overrides = this.ᝇ()[listIndex];
        // This is a linear search over the overrides already made for this list, and the first one
        // whose name matches is returned.
        foreach (int overrideId in overrides.Keys)
        {
            if (overrides[overrideId] == listFormat.LFOStyleName)
            {
                return overrideId;
            }
        }

        return this.AddListOverride(listIndex, listFormat.LFOStyleName);
    }

    /// <summary>
    /// Takes the current oah as the new id and then advances it, so with 3 list styles successive
    /// calls return 4, 5, 6. Dictionary.Add throws ArgumentException if the id already exists for
    /// this list. Ids stay unique only while oah changes nowhere but here and in the lazy setup
    /// above.
    /// </summary>
    private int AddListOverride(int listIndex, string styleName)
    {
        if (!this.ᝇ().ContainsKey(listIndex))
        {
            this.ᝇ().Add(listIndex, new Dictionary<int, string>());
        }
        this.ᝇ()[listIndex].Add(this.oah, styleName);
        int overrideId = this.oah;
        this.oah++;
        return overrideId;
    }

    /// <summary>
    /// Brackets the output between an nzz.ᜃ call and the final nzz.ᜁ call. Between them, each of
    /// level and overrideId that is not -1 adds its own nested ᜃ, ᜀ, ᜁ sequence carrying the number
    /// as decimal text from int.ToString. Level always comes before overrideId, and passing -1 for
    /// both leaves only the outer pair.
    /// </summary>
    private void WriteListReference(int overrideId, int level)
    {
        int key = 8;
        this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
        if (level != -1)
        {
            this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
            this.nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)], level.ToString());
            this.nzz.ᜁ();
        }
        if (overrideId != -1)
        {
            this.nzz.ᜃ(ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)]);
            this.nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), this.odc[ColumnCollection.b("", key)], overrideId.ToString());
            this.nzz.ᜁ();
        }
        this.nzz.ᜁ();
    }

    /// <summary>
    /// Returns true at once when key 2 has a value on the format itself. Otherwise the answer
    /// depends on the document: false with no document or when its GrammarSpellingData is set, and
    /// else whether HasKey finds key 0.
    /// </summary>
    private bool ShouldWriteProofState(CharacterFormat format)
    {
        if (format.HasValue(2))
        {
            return true;
        }
        if (format.Document == null)
        {
            return false;
        }
        if (format.Document.GrammarSpellingData != null)
        {
            return false;
        }
        return format.HasKey(0);
    }

    /// <summary>
    /// Builds the ws writer with default XmlWriterSettings and the odc table, then makes one ᜁ call
    /// on it, so callers get a writer that has already received that call.
    /// </summary>
    private ws CreateWriter(Stream stream)
    {
        int key = 4;
        XmlWriterSettings settings = new XmlWriterSettings();
        ws writer = new ws(stream, settings, this.odc);
        writer.ᜁ(ColumnCollection.b("", key), ColumnCollection.b("", key));
        return writer;
    }

    private XmlReader CreateReader(Stream stream)
    {
        // Rewinds first so that a stream just written can be read from the start. This needs a
        // seekable stream, because setting Position on one that cannot seek throws
        // NotSupportedException.
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        // Afterwards the reader sits on the first node past any XML declaration. Default settings
        // keep whitespace, so that node can be whitespace. On an empty stream Read returns false
        // and the loop does not run.
        reader.Read();
        while (reader.NodeType == XmlNodeType.XmlDeclaration)
        {
            reader.Read();
        }
        return reader;
    }

    /// <summary>
    /// Makes the next NextFormattedId call produce 1.
    /// </summary>
    private void ResetIdCounter()
    {
        this.oaa = 0;
    }

    private string NextFormattedId()
    {
        int key = 12;
        string format = ColumnCollection.b("", key);
        // Pre-increment, so after a reset the ids are 1, 2, 3, each placed into the format string
        // that ColumnCollection.b returns.
        int id = ++this.oaa;
        return string.Format(format, id);
    }

    private int NextCounterValue()
    {
        // Pre-increment, so the first value is one more than oac's starting value; nothing in this
        // code resets oac.
        return ++this.oac;
    }

    /// <summary>
    /// Several enum values share a branch, such as 5, 2.5 and 7.5 percent. Texture22Pt5Percent
    /// falls into the default branch along with any value that is not listed.
    /// </summary>
    private string GetTextureName(TextureStyle texture)
    {
        int key = 5;
        switch (texture)
        {
            case TextureStyle.TextureSolid:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture5Percent:
            case TextureStyle.Texture2Pt5Percent:
            case TextureStyle.Texture7Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture10Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture20Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture25Percent:
            case TextureStyle.Texture27Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture30Percent:
            case TextureStyle.Texture32Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture40Percent:
            case TextureStyle.Texture42Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture50Percent:
            case TextureStyle.Texture52Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture60Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture70Percent:
            case TextureStyle.Texture72Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture75Percent:
            case TextureStyle.Texture77Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture80Percent:
            case TextureStyle.Texture82Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture90Percent:
            case TextureStyle.Texture92Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkHorizontal:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkVertical:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkDiagonalDown:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkDiagonalUp:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkCross:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDarkDiagonalCross:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureHorizontal:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureVertical:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDiagonalDown:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDiagonalUp:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureCross:
                return ColumnCollection.b("", key);

            case TextureStyle.TextureDiagonalCross:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture12Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture15Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture17Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture35Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture37Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture45Percent:
            case TextureStyle.Texture47Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture55Percent:
            case TextureStyle.Texture57Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture62Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture65Percent:
            case TextureStyle.Texture67Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture85Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture87Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture95Percent:
            case TextureStyle.Texture97Pt5Percent:
                return ColumnCollection.b("", key);

            case TextureStyle.Texture22Pt5Percent:
            default:
                return ColumnCollection.b("", key);
        }
    }

    /// <summary>
    /// Single and Hairline share one branch, and any BorderStyle value not listed here goes to the
    /// default branch.
    /// </summary>
    private string GetBorderName(BorderStyle border)
    {
        int key = 7;
        switch (border)
        {
            case BorderStyle.None:
                return ColumnCollection.b("", key);

            case BorderStyle.Single:
            case BorderStyle.Hairline:
                return ColumnCollection.b("", key);

            case BorderStyle.Thick:
                return ColumnCollection.b("", key);

            case BorderStyle.Double:
                return ColumnCollection.b("", key);

            case BorderStyle.Dot:
                return ColumnCollection.b("", key);

            case BorderStyle.DashLargeGap:
                return ColumnCollection.b("", key);

            case BorderStyle.DotDash:
                return ColumnCollection.b("", key);

            case BorderStyle.DotDotDash:
                return ColumnCollection.b("", key);

            case BorderStyle.Triple:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickSmallGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThickThinSmallGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickThinSmallGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickMediumGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThickThinMediumGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickThinMediumGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickLargeGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThickThinLargeGap:
                return ColumnCollection.b("", key);

            case BorderStyle.ThinThickThinLargeGap:
                return ColumnCollection.b("", key);

            case BorderStyle.Wave:
                return ColumnCollection.b("", key);

            case BorderStyle.DoubleWave:
                return ColumnCollection.b("", key);

            case BorderStyle.DashSmallGap:
                return ColumnCollection.b("", key);

            case BorderStyle.DashDotStroker:
                return ColumnCollection.b("", key);

            case BorderStyle.Emboss3D:
                return ColumnCollection.b("", key);

            case BorderStyle.Engrave3D:
                return ColumnCollection.b("", key);

            case BorderStyle.Outset:
                return ColumnCollection.b("", key);

            case BorderStyle.Inset:
                return ColumnCollection.b("", key);

            case BorderStyle.TwistedLines1:
                return ColumnCollection.b("", key);

            case BorderStyle.Cleared:
                return ColumnCollection.b("", key);

            default:
                return ColumnCollection.b("", key);
        }
    }
}
