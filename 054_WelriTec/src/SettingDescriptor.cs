/*
 * Holds one named setting: a source name fixed at construction, an optional label, a kind, a names
 * array and a mode. The kind is set either by Configure, which accepts only Column or Paragraph
 * together with the names, or by SetKind, which maps a text name to one of fourteen kinds through
 * a shared lookup table built on first use. TryMatchMode parses text into the mode and reports
 * whether it means yes. Both text parsers throw LookupException on unrecognised text and leave the
 * previous value in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;

internal class SettingDescriptor
{
	/// <summary>
	/// Set only by the constructor; the class has no setter for it.
	/// </summary>
	private string sourceName;

    private PageSize2 kind;

    /// <summary>
    /// Stays null until Configure is called; SetKind changes the kind but never the names.
    /// </summary>
    private string[] names;

    private string label;

    /// <summary>
    /// Holds the enum's default value until TryMatchMode matches a value.
    /// </summary>
    private Stage2 mode;

    public string GetSourceName()
    {
        return this.sourceName;
    }

    public SettingDescriptor(string name)
    {
        this.sourceName = name;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public Stage2 GetMode()
    {
        return this.mode;
    }

    public string[] GetNames()
    {
        return this.names;
    }

    /// <summary>
    /// Validation runs before any assignment, so a rejected kind leaves both names and kind
    /// unchanged. The array reference is stored as given, so later changes the caller makes to it
    /// are seen through GetNames.
    /// </summary>
    public void Configure(string[] values, PageSize2 value)
    {
        if (value != PageSize2.Column && value != PageSize2.Paragraph)
        {
            throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("剧攰专搲剃攧挍匽", 8), value));
        }
        this.names = values;
        this.kind = value;
    }

    public PageSize2 GetKind()
    {
        return this.kind;
    }

    public void SetKind(string value)
    {
        if (value != null)
        {
            // The table lives in the static LookupTables.NameIndex, so it is built once and then
            // reused by every instance. It is created without a comparer, so lookups are
            // case-sensitive.
            if (LookupTables.NameIndex == null)
            {
                Dictionary<string, int> index = new Dictionary<string, int>(14);
                index.Add(BookmarkStart.b("", 0), 0);
                index.Add(BookmarkStart.b("", 0), 1);
                index.Add(BookmarkStart.b("", 0), 2);
                index.Add(BookmarkStart.b("", 0), 3);
                index.Add(BookmarkStart.b("", 0), 4);
                index.Add(BookmarkStart.b("", 0), 5);
                index.Add(BookmarkStart.b("", 0), 6);
                index.Add(BookmarkStart.b("", 0), 7);
                index.Add(BookmarkStart.b("", 0), 8);
                index.Add(BookmarkStart.b("", 0), 9);
                index.Add(BookmarkStart.b("", 0), 10);
                index.Add(BookmarkStart.b("", 0), 11);
                index.Add(BookmarkStart.b("", 0), 12);
                index.Add(BookmarkStart.b("", 0), 13);
                LookupTables.NameIndex = index;
            }
            int num;
            // The stored number selects the case below. For example, a name mapped to 3 sets the
            // kind to TableCell and returns at once.
            if (LookupTables.NameIndex.TryGetValue(value, out num))
            {
                switch (num)
                {
                case 0:
                    this.kind = PageSize2.StartOfLayoutCell;
                    return;
                case 1:
                    this.kind = PageSize2.ParagraphBefore;
                    return;
                case 2:
                    this.kind = PageSize2.RunBeforeCR;
                    return;
                case 3:
                    this.kind = PageSize2.TableCell;
                    return;
                case 4:
                    this.kind = PageSize2.TableRow;
                    return;
                case 5:
                    this.kind = PageSize2.Picture;
                    return;
                case 6:
                    this.kind = PageSize2.SectionPageBreak;
                    return;
                case 7:
                    this.kind = PageSize2.BalancedColumnBreak;
                    return;
                case 8:
                    this.kind = PageSize2.ColumnBreak;
                    return;
                case 9:
                    this.kind = PageSize2.ParagraphBeforeCRLF;
                    return;
                case 10:
                    this.kind = PageSize2.LayoutCell;
                    return;
                case 11:
                    this.kind = PageSize2.RunBeforeLayoutCell;
                    return;
                case 12:
                    this.kind = PageSize2.MathPara;
                    return;
                case 13:
                    this.kind = PageSize2.ParagraphCRLF;
                    return;
                }
            }
        }
        // Reached for a null value and for any name not in the table, so the kind is never left
        // half-set.
        throw new LookupException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("傸フዺ剼逾䐀䰂眄唆丈嬊собꀌズ灎噐溒す楔坖沘ͼΆϠҞ咢֤ࠦ蔨ڠ戚❒ピⰪⴌ瀮✰✲⌴㬶塸㈺Ͼć尔娖愘て표덞턠搢❤ᜦてㄨ侪跬啮首汰⤲潴䠶᜸䈺Ͼħ", 0), value));
    }

    public bool TryMatchMode(string value)
    {
        // Comparisons are ordinal and ignore case, and they are tried in the order Yes, No, Auto,
        // so the first match wins.
        if (string.Equals(value, BookmarkStart.b("€̂ЄԆ؈܊ଌనಐ", 11), StringComparison.OrdinalIgnoreCase))
        {
            mode = Stage2.Yes;
            return true;
        }
        if (string.Equals(value, BookmarkStart.b("€̂ЄԆ؈܊ଌనಐ", 11), StringComparison.OrdinalIgnoreCase))
        {
            mode = Stage2.No;
            // No and Auto both return false, so a caller that needs to tell them apart must read
            // GetMode afterwards.
            return false;
        }
        if (string.Equals(value, BookmarkStart.b("€̂ЄԆ؈܊ଌనಐ", 11), StringComparison.OrdinalIgnoreCase))
        {
            mode = Stage2.Auto;
            return false;
        }
        // Any unmatched value, null included, ends here with the mode unchanged.
        throw new LookupException(string.Format(CultureInfo.CurrentUICulture, BookmarkStart.b("傸フዺ剼逾䐀䰂眄唆丈嬊собꀌズ灎噐溒す楔坖沘ͼΆϠҞ咢֤ࠦ蔨ڠ戚❒ピⰪⴌ瀮✰✲⌴㬶塸㈺Ͼć尔娖愘て표덞턠搢❤ᜦてㄨ侪跬啮首汰⤲潴䠶᜸䈺Ͼħ", 11), value));
    }
}
