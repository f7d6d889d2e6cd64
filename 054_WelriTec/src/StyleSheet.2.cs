/*
 * Keeps a document's ordered style table, whose first fifteen slots are reserved for built-in
 * styles and hold either a real FormatData or the shared FormatData.Empty placeholder. A separate
 * list and dictionary record style names independently of that table. The constructors seed Normal
 * at slot 0, and one of them optionally puts a hidden "Font" style at slot 10; the create, set and
 * copy methods then fill or extend the table. Lookups scan the list linearly by name, alias or
 * kind, and the first match wins.
 */
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
internal class StyleSheet
{
    internal const string DefaultFontName = "Times New Roman";
    const string NormalStyleName = "Normal";
    const string DefaultParagraphFontName = "Default Paragraph Font";
    const string SymbolFontName = "Wingdings";
    /// <summary>
    /// Number of reserved leading slots; every constructor pads the table to exactly this many
    /// entries, and CreateStyleAt refuses indexes below it.
    /// </summary>
    const int BuiltInStyleCount = 15;
    internal bool HasChanges;
    internal bool IsLocked;
    internal string Label;
    internal string Caption;
    List<string> styleNames;
    Dictionary<string, int> styleNameIndexes;
    string[] defaultStyleNames;
    List<FormatData> styles;
    int normalStyleIndex;
    Dictionary<string, string> customProperties;
    Dictionary<int, string> idNames;
    /// <summary>
    /// Builds Normal at slot 0 followed by 14 placeholders, giving 15 entries. The default names
    /// are registered before Normal's flags are cleared.
    /// </summary>
    internal StyleSheet()
    {
        FormatData normalStyle;
        int i;
        this.Label = string.Empty;
        this.Caption = string.Empty;
        this.styleNames = new List<string>();
        this.styleNameIndexes = new Dictionary<string, int>();
        this.defaultStyleNames = new string[] { "Normal", "Default Paragraph Font", "Table Normal", "List Paragraph", "TOC Heading", "TOC 1" };
        this.styles = new List<FormatData>();
        normalStyle = new FormatData(this, "Normal");
        normalStyle.SetStyleId(0);
        normalStyleIndex = this.AddStyle(normalStyle);
        this.AddStyleNames(this.defaultStyleNames);
        normalStyle.GetStyleInfo().SetFlags((ushort)0);
        for (i = 0; i < BuiltInStyleCount - 1; i++) this.AddEmptyStyle();
    }
    /// <summary>
    /// With true: Normal at 0, placeholders at 1 through 9, the Font style at 10, and placeholders
    /// at 11 through 14. With false the layout matches the parameterless constructor; either way
    /// the table has 15 entries.
    /// </summary>
    internal StyleSheet(bool addDefaultParagraphFont)
    {
        FormatData normalStyle;
        int i;
        FormatData fontStyle;
        int j, k;
        this.Label = string.Empty;
        this.Caption = string.Empty;
        this.styleNames = new List<string>();
        this.styleNameIndexes = new Dictionary<string, int>();
        this.defaultStyleNames = new string[] { "Normal", "Default Paragraph Font", "Table Normal", "List Paragraph", "TOC Heading", "TOC 1" };
        this.styles = new List<FormatData>();
        normalStyle = new FormatData(this, "Normal");
        normalStyle.SetStyleId(0);
        this.normalStyleIndex = this.AddStyle(normalStyle);
        this.AddStyleNames(this.defaultStyleNames);

        if (addDefaultParagraphFont)
        {
            for (i = 1; i < 10; i++) this.AddEmptyStyle();

            fontStyle = new FormatData(this, "Font");
            fontStyle.SetStyleId(65);
            fontStyle.SetSemiHidden(true);
            fontStyle.SetBaseStyleIndex(0xFFF);
            fontStyle.SetUnhideWhenUsed(true);
            this.AddStyle(fontStyle);

            for (j = 11; j < BuiltInStyleCount; j++)
            {
                this.AddEmptyStyle();
            }
        }
        else
        {
            for (k = 0; k < BuiltInStyleCount - 1; k++) this.AddEmptyStyle();
        }
    }
    /// <summary>
    /// Both getters create their dictionary on first use, so callers never receive null unless
    /// SetCustomProperties2 stored one.
    /// </summary>
    internal Dictionary<int, string> IdNames2() { if (this.idNames == null) this.idNames = new Dictionary<int, string>(); return this.idNames; }
    internal Dictionary<string, string> CustomProperties2() { if (this.customProperties == null) this.customProperties = new Dictionary<string, string>(); return this.customProperties; }
    internal void SetCustomProperties2(Dictionary<string, string> value) { this.customProperties = value; }
    internal List<string> StyleNames2() { return this.styleNames; }
    internal List<FormatData> GetStyles() { return this.styles; }
    internal int GetNormalStyleIndex() { return this.normalStyleIndex; }
    internal int SectionCount() { return this.styles.Count; }
    internal FormatData CreateStyle(string name)
    {
        return this.CreateStyle(name, false);
    }
    internal FormatData CreateStyle(string name, bool isCharacterStyle)
    {
        FormatData style;
        style = new FormatData(this, name, isCharacterStyle);
        this.AddStyle(style);
        return style;
    }
    /// <summary>
    /// Pads with placeholders while the count is below index, then appends the new style. For
    /// example, with 15 entries and index 18, placeholders land at 15, 16 and 17 and the style at
    /// 18.
    /// </summary>
    internal FormatData CreateStyleAt(string name, int index)
    {
        FormatData style;
        if (index < BuiltInStyleCount)
            throw new ArgumentOutOfRangeException("Index");
        this.CheckStyleName(name, index);
        while (this.SectionCount() < index) this.AddEmptyStyle();
        style = new FormatData(this, name);
        this.AddStyle(style);
        return style;
    }
    /// <summary>
    /// Returns the new style's position, which is the last index after the append.
    /// </summary>
    internal int AddStyle(FormatData style) { if (style == null) throw new ArgumentNullException("Style"); this.styles.Add(style); return this.styles.Count - 1; }
    internal int AddEmptyStyle() { int index = this.styles.Count; this.styles.Add(FormatData.Empty); return index; }
    /// <summary>
    /// Matches on kind first, then exact name, and returns the first hit or -1; an empty name
    /// throws instead of matching.
    /// </summary>
    internal int IndexOfStyle(string name, bool isCharacterStyle) { if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name"); int i = 0, count = this.styles.Count; FormatData style; for (; i < count; i++) { style = this.styles[i]; if (style.IsCharacterStyle() == isCharacterStyle) if (style.GetName() == name) return i; } return -1; }
    internal int IndexOfStyleByAlias(string alias, bool isCharacterStyle)
    {
        if (string.IsNullOrEmpty(alias)) throw new ArgumentNullException("alias");
        int i = 0;
        FormatData style;
        for (int count = this.styles.Count; i < count; i++)
        {
            style = this.styles[i];
            if (style.IsCharacterStyle() == isCharacterStyle) if (style.GetAlias() == alias) return i;
        }

        return -1;
    }
    internal int IndexOfStyle(string name)
    {
        if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
        int i = 0;
        FormatData style;
        for (int count = this.styles.Count; i < count; i++)
        {
            style = this.styles[i];
            if (style.GetName() == name) return i;
        }
        return -1;
    }
    /// <summary>
    /// Looks up the name dictionary filled by AddStyleNames, not the style table, so a name can be
    /// found here even when no style carries it.
    /// </summary>
    internal int IndexOfStyleName(string key)
    {
        if (key == null) throw new ArgumentNullException("key");
        if (this.styleNameIndexes.ContainsKey(key)) return this.styleNameIndexes[key];
        return -1;
    }
    /// <summary>
    /// Any out-of-range index, negative or past the end, falls back to slot 0 rather than throwing.
    /// </summary>
    internal FormatData GetStyle(int index)
    {
        if (index < 0)
        {
            index = 0;
        }
        else if (index > this.styles.Count - 1)
        {
            index = 0;
        }
        return this.styles[index];
    }
    /// <summary>
    /// Requires an existing slot; the message reports the last valid index. A real style is renamed
    /// in place, while a placeholder is replaced by a new FormatData so the shared Empty instance
    /// is never altered.
    /// </summary>
    internal FormatData SetStyle(int index, string name)
    {
        FormatData style;
        if (index < 0 || index > this.SectionCount() - 1)
            throw new ArgumentOutOfRangeException(string.Format("Cannot insert style at the index {0}, it is out of bounds.", this.SectionCount() - 1));
        this.CheckStyleName(name, index);
        style = this.GetStyle(index);
        if (!ReferenceEquals(style, FormatData.Empty)) style.SetName(name);
        else this.styles[index] = style = new FormatData(this, name);
        return style;
    }
    /// <summary>
    /// Reads source slots 0 to 14 directly, relying on every constructor having created at least 15
    /// entries.
    /// </summary>
    internal void CopyStylesFrom(StyleSheet source)
    {
        int i;
        int existingIndex;
        string name;
        FormatData target, sourceStyle;
        FormatSource characterFormat;
        // Built-in slots are copied by position. Each non-empty source slot renames or fills the
        // same slot here and, when the source has character formatting, takes a new
        // CharacterFormatState built from it.
        for (i = 0; i < BuiltInStyleCount; i++)
        {
            sourceStyle = source.styles[i];
            if (ReferenceEquals(sourceStyle, FormatData.Empty))
            {
                continue;
            }
            target = this.SetStyle(i, sourceStyle.GetName());
            characterFormat = sourceStyle.GetFormatting().GetCharacterFormat();
            if (characterFormat != null)
            {
                target.SetCharacterFormat(new CharacterFormatState(characterFormat));
            }
        }
        // Custom styles are matched by name and kind rather than position. An unmatched one is
        // appended as the source's own object, so both sheets then hold the same instance; a
        // matched one keeps its slot and receives the source's character formatting.
        for (i = BuiltInStyleCount; i < source.SectionCount(); i++)
        {
            sourceStyle = source.styles[i];
            if (ReferenceEquals(sourceStyle, FormatData.Empty))
            {
                continue;
            }
            name = sourceStyle.GetName();
            existingIndex = this.IndexOfStyle(name, sourceStyle.IsCharacterStyle());
            if (existingIndex == -1)
            {
                this.AddStyle(sourceStyle);
                continue;
            }
            target = this.SetStyle(existingIndex, name);
            characterFormat = sourceStyle.GetFormatting().GetCharacterFormat();
            if (characterFormat != null)
            {
                target.SetCharacterFormat(new CharacterFormatState(characterFormat));
            }
        }
    }
    /// <summary>
    /// Removing or inserting shifts every later slot by one, and stored positions such as
    /// normalStyleIndex are not adjusted here.
    /// </summary>
    internal void RemoveStyleAt(int index) { this.styles.RemoveAt(index); }
    internal void InsertStyle(int index, FormatData style) { this.styles.Insert(index, style); }
    /// <summary>
    /// Records with empty secondary text are ignored, and a repeated primary text overwrites the
    /// earlier value. The direct field access on the last branch works because the preceding
    /// CustomProperties2 call has already created the dictionary.
    /// </summary>
    internal void AddCustomProperty(PrefixedTextRecord record)
    {
        if (string.IsNullOrEmpty(record.GetSecondaryText()))
            return;
        if (this.CustomProperties2().ContainsKey(record.GetPrimaryText()))
            this.CustomProperties2()[record.GetPrimaryText()] = record.GetSecondaryText();
        else
            this.customProperties.Add(record.GetPrimaryText(), record.GetSecondaryText());
    }
    internal void AddStyleName(string name)
    {
        this.AddStyleNames(new string[1] { name });
    }
    /// <summary>
    /// Every name is appended to the list, duplicates included, but the dictionary keeps only the
    /// first occurrence, numbered by distinct names. For example, A, B, A, C gives list positions 0
    /// to 3 but dictionary values A=0, B=1, C=2.
    /// </summary>
    internal void AddStyleNames(string[] names)
    {
        int i;
        this.styleNames.AddRange(names);
        for (i = 0; i < names.Length; i++)
        {
            if (!this.styleNameIndexes.ContainsKey(names[i]))
            {
                this.styleNameIndexes.Add(names[i], this.styleNameIndexes.Count);
            }
        }
    }
    /// <summary>
    /// Clears both name collections together so the list and dictionary stay consistent; the style
    /// table is untouched.
    /// </summary>
    internal void ClearStyleNames()
    {
        this.styleNames.Clear(); this.styleNameIndexes.Clear();
    }
    void CheckStyleName(string name, int index)
    {
        int i, count;
        for (i = 0, count = this.styles.Count; i < count; i++) { if (this.styles[i] == null) continue; }
    }
}
