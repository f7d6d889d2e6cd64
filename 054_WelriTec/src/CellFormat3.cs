/*
 * Turns a group of id-keyed entries into typed cell-format properties, and writes those properties
 * back into the group. Most getters use the parent format's resolved value as their fallback, so a
 * missing entry is looked up along the whole parent chain before a hard-coded default applies.
 * Some byte-coded toggles are read through ResolveToggle, which can copy or invert the parent's
 * stored value. String properties store positions in the shared StyleSheet2 name list and append
 * names that are not yet there. Helper methods add, remove, find and filter raw entries, and
 * RecordGroup2 swaps the group out, hands back the old one and keeps clones.
 */
using System;
using Spire.CompoundFile.Doc;
using System.Collections.Generic;
using System.Drawing;

[CLSCompliant(false)]
internal partial class CellFormat3
{
    /// <summary>
    /// Holds the entries that every property reads and writes through Entries. RecordGroup2
    /// replaces it. It is null only when a constructor was given null.
    /// </summary>
    private PropertySet2 recordGroup;
    /// <summary>
    /// Supplies inherited fallbacks. When it is null, getters use their own defaults, such as
    /// false, 0, 20 or 100.
    /// </summary>
    private CellFormat3 parent;
    /// <summary>
    /// Supplies the name list. Name indices stored in entries by the Text properties and
    /// AddSheetReference are positions in its GetNames list.
    /// </summary>
    private StyleSheet2 styleSheet;
    /// <summary>
    /// When false, RecordGroup2 returns the old group and leaves this format with an empty one
    /// instead of copying the entries across.
    /// </summary>
    private bool isEnabled = true;

    /// <summary>
    /// Starts with an empty group and no parent, so each getter returns its hard-coded default
    /// until a value is set.
    /// </summary>
    internal CellFormat3(StyleSheet2 styleSheet)
    {
        recordGroup = new PropertySet2();
        this.styleSheet = styleSheet;
    }

    /// <summary>
    /// Uses the given group directly and sets no parent. A null group makes Entries return null.
    /// </summary>
    internal CellFormat3(PropertySet2 recordGroup, StyleSheet2 styleSheet)
    {
        this.recordGroup = recordGroup;
        this.styleSheet = styleSheet;
    }

    /// <summary>
    /// Also records the parent, so getters inherit from it from the start.
    /// </summary>
    internal CellFormat3(PropertySet2 recordGroup, StyleSheet2 styleSheet, CellFormat3 parent)
    {
        this.recordGroup = recordGroup;
        this.parent = parent;
        this.styleSheet = styleSheet;
    }

    /// <summary>
    /// Returns null when there is no group. The properties below call methods on the result with no
    /// null check, so they need a group to be present.
    /// </summary>
    internal SprmCollection Entries
    {
        get
        {
            if (recordGroup == null)
            {
                return null;
            }
            return recordGroup.Buffer;
        }
    }

    internal PropertySet2 RecordGroup
    {
        get { return recordGroup; }
    }

    internal CellFormat3 Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    /// <summary>
    /// Uses the parent's fully resolved Hidden as the fallback, which walks up the chain until an
    /// ancestor holds entry 2178, and gives false if none does. The parent value is computed even
    /// when this format has its own entry.
    /// </summary>
    internal bool Hidden
    {
        get
        {
            bool defaultValue = parent != null ? parent.Hidden : false;
            return Entries.GetValue(2178, defaultValue);
        }
        set { Entries.SetValue(2178, value); }
    }

    /// <summary>
    /// Reads this format's raw byte through ResolveToggle. A missing own entry reads as byte 0,
    /// which gives false rather than the parent's value. The parent value used for codes 128 and
    /// 129 is the parent's stored bool, not its resolved toggle.
    /// </summary>
    internal bool Wrapped
    {
        get
        {
            bool parentValue = parent != null ? parent.Entries.GetValue(2101, false) : false;
            return ResolveToggle(Entries.GetValue(2101, (byte)0), parentValue);
        }
        set { Entries.SetValue(2101, value); }
    }

    internal byte Wrapped2
    {
        get { return Entries.GetValue(2101, (byte)0); }
        // A value of 255 leaves the stored entry untouched. All the byte setters below ending in 2
        // follow this same rule.
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2101, value);
            }
        }
    }

    internal bool Shrink
    {
        // Without a parent the entry is read as a plain bool. ResolveToggle is used only when a
        // parent exists to copy or invert.
        get
        {
            if (parent == null)
            {
                return Entries.GetValue(2102, false);
            }
            bool parentValue = parent.Entries.GetValue(2102, false);
            return ResolveToggle(Entries.GetValue(2102, (byte)0), parentValue);
        }
        set { Entries.SetValue(2102, value); }
    }

    internal byte Shrink2
    {
        get { return Entries.GetValue(2102, (byte)0); }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2102, value);
            }
        }
    }

    internal bool Bold
    {
        get
        {
            bool defaultValue = parent != null ? parent.Bold : false;
            return Entries.GetValue(2103, defaultValue);
        }
        set { Entries.SetValue(2103, value); }
    }

    /// <summary>
    /// Reads and writes entry 2105, the same entry Underline uses, so writing either one changes
    /// what the other returns.
    /// </summary>
    internal byte Bold2
    {
        get { return Entries.GetValue(2105, (byte)0); }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2105, value);
            }
        }
    }

    /// <summary>
    /// Gives raw byte access to entry 2103, the entry Bold reads.
    /// </summary>
    internal byte Bold3
    {
        get { return Entries.GetValue(2103, (byte)0); }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2103, value);
            }
        }
    }

    internal bool Border
    {
        get
        {
            bool defaultValue = parent != null ? parent.Border : false;
            return Entries.GetValue(10835, defaultValue);
        }
        // Setting true clears Bold first, so this setter never leaves both stored as true. Setting
        // false leaves Bold as it was.
        set
        {
            if (value)
            {
                Bold = false;
            }
            Entries.SetValue(10835, value);
        }
    }

    internal byte Alignment
    {
        get
        {
            byte defaultValue = parent != null ? parent.Alignment : (byte)0;
            return Entries.GetValue(10814, defaultValue);
        }
        set { Entries.SetValue(10814, value); }
    }

    internal string Text
    {
        // Returns an empty string while the shared list is empty. Otherwise it returns the name at
        // FontIndex.
        get
        {
            if (styleSheet.GetNames().Count == 0)
            {
                return string.Empty;
            }
            return styleSheet.GetNames()[FontIndex];
        }
        // Reuses the index of a name that already exists. Otherwise it stores the current count
        // before AddName, so the index points at the name just appended. Example: with names A and
        // B, setting C stores 2 and the list becomes A, B, C.
        set
        {
            int index = styleSheet.GetNameIndex(value);
            if (index >= 0)
            {
                FontIndex = (ushort)index;
                return;
            }
            FontIndex = (ushort)styleSheet.GetNames().Count;
            styleSheet.AddName(value);
        }
    }

    internal string Text2
    {
        get
        {
            if (styleSheet.GetNames().Count == 0)
            {
                return string.Empty;
            }
            return styleSheet.GetNames()[FontIndex];
        }
        // Uses the same lookup-or-append logic as Text, but the resulting index goes into
        // BorderIndex.
        set
        {
            int index = styleSheet.GetNameIndex(value);
            if (index >= 0)
            {
                BorderIndex = (ushort)index;
                return;
            }
            BorderIndex = (ushort)styleSheet.GetNames().Count;
            styleSheet.AddName(value);
        }
    }

    internal string Text3
    {
        get
        {
            if (styleSheet.GetNames().Count == 0)
            {
                return string.Empty;
            }
            return styleSheet.GetNames()[FillIndex];
        }
        // Uses the same lookup-or-append logic, but stores one index in all three of BorderIndex,
        // FillIndex and FontIndex.
        set
        {
            int index = styleSheet.GetNameIndex(value);
            if (index >= 0)
            {
                ushort existing = (ushort)index;
                BorderIndex = existing;
                FillIndex = existing;
                FontIndex = existing;
                return;
            }
            ushort added = (ushort)styleSheet.GetNames().Count;
            BorderIndex = added;
            FillIndex = added;
            FontIndex = added;
            styleSheet.AddName(value);
        }
    }

    internal string Text4
    {
        get
        {
            if (styleSheet.GetNames().Count == 0)
            {
                return string.Empty;
            }
            return styleSheet.GetNames()[BorderIndex];
        }
        // Uses the same lookup-or-append logic, but the resulting index goes into FillIndex.
        set
        {
            int index = styleSheet.GetNameIndex(value);
            if (index >= 0)
            {
                FillIndex = (ushort)index;
                return;
            }
            FillIndex = (ushort)styleSheet.GetNames().Count;
            styleSheet.AddName(value);
        }
    }

    internal string Text5
    {
        get
        {
            if (styleSheet.GetNames().Count == 0)
            {
                return string.Empty;
            }
            return styleSheet.GetNames()[ParentIndex];
        }
        // Uses the same lookup-or-append logic, but the resulting index goes into ParentIndex.
        set
        {
            int index = styleSheet.GetNameIndex(value);
            if (index >= 0)
            {
                ParentIndex = (ushort)index;
                return;
            }
            ParentIndex = (ushort)styleSheet.GetNames().Count;
            styleSheet.AddName(value);
        }
    }

    /// <summary>
    /// An index into the shared name list. If no format in the chain has the entry, it falls back
    /// to 0, the first name.
    /// </summary>
    internal ushort FontIndex
    {
        get
        {
            ushort defaultValue = parent != null ? parent.FontIndex : (ushort)0;
            return Entries.GetValue(19023, defaultValue);
        }
        set { Entries.SetValue(19023, value); }
    }

    internal ushort FillIndex
    {
        get
        {
            ushort defaultValue = parent != null ? parent.FillIndex : (ushort)0;
            return Entries.GetValue(19024, defaultValue);
        }
        set { Entries.SetValue(19024, value); }
    }

    internal ushort BorderIndex
    {
        get
        {
            ushort defaultValue = parent != null ? parent.BorderIndex : (ushort)0;
            return Entries.GetValue(19025, defaultValue);
        }
        set { Entries.SetValue(19025, value); }
    }

    internal ushort ParentIndex
    {
        get
        {
            ushort defaultValue = parent != null ? parent.ParentIndex : (ushort)0;
            return Entries.GetValue(19038, defaultValue);
        }
        set { Entries.SetValue(19038, value); }
    }

    /// <summary>
    /// Returns half of FontHeightTwips. Example: a stored 24 reads as 12, and the default of 20
    /// with no parent reads as 10. The setter doubles the value and truncates it, so 10.25 stores
    /// 20 and reads back as 10.
    /// </summary>
    internal float FontSize
    {
        get { return FontHeightTwips / 2f; }
        set { FontHeightTwips = (ushort)(value * 2f); }
    }

    internal ushort FontHeightTwips
    {
        get
        {
            ushort defaultValue = parent != null ? parent.FontHeightTwips : (ushort)20;
            return Entries.GetValue(19011, defaultValue);
        }
        set { Entries.SetValue(19011, value); }
    }

    /// <summary>
    /// Also serves as the colour index that ForeColor, ForeColor2 and GetColor fall back to.
    /// </summary>
    internal byte Pattern
    {
        get
        {
            byte defaultValue = parent != null ? parent.Pattern : (byte)0;
            return Entries.GetValue(10818, defaultValue);
        }
        set { Entries.SetValue(10818, value); }
    }

    internal Color ForeColor
    {
        get
        {
            // Without a parent the default is -1, which becomes uint.MaxValue when cast. A missing
            // entry and a stored all-ones value both reach the NamedColor.ColorAt(Pattern)
            // fallback.
            int defaultValue = parent != null ? (int)NamedColor.ToPacked(parent.ForeColor) : -1;
            uint value = Entries.GetValue(26736, (uint)defaultValue);
            if (value != uint.MaxValue)
            {
                return NamedColor.UnpackColor(value);
            }
            return NamedColor.ColorAt(Pattern);
        }
        set
        {
            // A colour that packs to uint.MaxValue will read back as the Pattern colour rather
            // than as itself.
            uint rawValue = NamedColor.ToPacked(value);
            Entries.SetValue(26736, rawValue);
        }
    }

    internal uint ForeColor2
    {
        get
        {
            // Resolves in the same way as ForeColor, but returns the packed value. The parent's
            // ForeColor2 is already resolved, so a parent's Pattern-based colour becomes this
            // format's default.
            int defaultValue = parent != null ? (int)parent.ForeColor2 : -1;
            uint value = Entries.GetValue(26736, (uint)defaultValue);
            if (value != uint.MaxValue)
            {
                return value;
            }
            return NamedColor.PackedAt(Pattern);
        }
        set { Entries.SetValue(26736, value); }
    }

    internal byte Style
    {
        get
        {
            byte defaultValue = parent != null ? parent.Style : (byte)0;
            return Entries.GetValue(10764, defaultValue);
        }
        set { Entries.SetValue(10764, value); }
    }

    internal byte Fill
    {
        get
        {
            byte defaultValue = parent != null ? parent.Fill : (byte)0;
            return Entries.GetValue(10824, defaultValue);
        }
        // Stores only the values 0, 1 and 2. Larger values are ignored, not clamped.
        set
        {
            if (value <= 2)
            {
                Entries.SetValue(10824, value);
            }
        }
    }

    internal int Ordinal
    {
        get
        {
            int defaultValue = parent != null ? parent.Ordinal : 0;
            // Returns 0 whenever this format has no entry 27139 of its own, whatever the parent
            // holds.
            if (Entries[27139] == null)
            {
                return 0;
            }
            return Entries.GetValue(27139, defaultValue);
        }
        set { Entries.SetValue(27139, value); }
    }

    internal bool Italic
    {
        get
        {
            bool defaultValue = parent != null ? parent.Italic : false;
            return Entries.GetValue(2104, defaultValue);
        }
        set { Entries.SetValue(2104, value); }
    }

    internal bool Protected
    {
        get
        {
            bool defaultValue = parent != null ? parent.Protected : false;
            return Entries.GetValue(2152, defaultValue);
        }
        set { Entries.SetValue(2152, value); }
    }

    internal bool Underline
    {
        get
        {
            bool defaultValue = parent != null ? parent.Underline : false;
            return Entries.GetValue(2105, defaultValue);
        }
        set { Entries.SetValue(2105, value); }
    }

    internal bool Gradient
    {
        get
        {
            bool defaultValue = parent != null ? parent.Gradient : false;
            return Entries.GetValue(2136, defaultValue);
        }
        set { Entries.SetValue(2136, value); }
    }

    internal byte Gradient2
    {
        get
        {
            // With no parent the default is 255, the value the setter refuses to store, so reading
            // 255 means no format in the chain holds entry 2136.
            byte defaultValue = parent != null ? parent.Gradient2 : (byte)255;
            return Entries.GetValue(2136, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2136, value);
            }
        }
    }

    internal bool Shaded
    {
        get
        {
            bool defaultValue = parent != null ? parent.Shaded : false;
            return Entries.GetValue(2132, defaultValue);
        }
        set { Entries.SetValue(2132, value); }
    }

    internal byte Shaded2
    {
        get
        {
            // Follows the same 255 convention as Gradient2, applied to entry 2132.
            byte defaultValue = parent != null ? parent.Shaded2 : (byte)255;
            return Entries.GetValue(2132, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2132, value);
            }
        }
    }

    internal bool Outlined
    {
        get
        {
            bool defaultValue = parent != null ? parent.Outlined : false;
            return Entries.GetValue(2108, defaultValue);
        }
        set { Entries.SetValue(2108, value); }
    }

    internal bool Strikeout
    {
        get
        {
            bool defaultValue = parent != null ? parent.Strikeout : false;
            return Entries.GetValue(2106, defaultValue);
        }
        set
        {
            // Setting true clears Rotated first. Rotated's setter does nothing to Strikeout when
            // given false, so the two setters never call each other in a loop.
            if (value)
            {
                Rotated = false;
            }
            Entries.SetValue(2106, value);
        }
    }

    internal bool Rotated
    {
        get
        {
            bool parentValue = parent != null ? parent.Entries.GetValue(2107, false) : false;
            // Resolves the toggle in the same way as Wrapped, using entry 2107.
            return ResolveToggle(Entries.GetValue(2107, (byte)0), parentValue);
        }
        set
        {
            // Setting true clears Strikeout first, mirroring Strikeout's setter.
            if (value)
            {
                Strikeout = false;
            }
            Entries.SetValue(2107, value);
        }
    }

    internal byte Rotated2
    {
        get { return Entries.GetValue(2107, (byte)0); }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2107, value);
            }
        }
    }

    internal short Width
    {
        get
        {
            short defaultValue = parent != null ? parent.Width : (short)0;
            return Entries.GetValue(18501, defaultValue);
        }
        set { Entries.SetValue(18501, value); }
    }

    internal short Spacing
    {
        get
        {
            short defaultValue = parent != null ? parent.Spacing : (short)0;
            return Entries.GetValue(34880, defaultValue);
        }
        set { Entries.SetValue(34880, value); }
    }

    internal short Angle
    {
        get
        {
            // Defaults to 100 when there is no parent and no entry.
            short defaultValue = parent != null ? parent.Angle : (short)100;
            return Entries.GetValue(18514, defaultValue);
        }
        set { Entries.SetValue(18514, value); }
    }

    internal ShadingRecord Margins
    {
        get
        {
            // Reads the record from a single short. A missing entry gives a record built from 0,
            // and no value is inherited from the parent.
            short rawValue = Entries.GetValue(18534, (short)0);
            return new ShadingRecord(rawValue);
        }
        set { Entries.SetValue(18534, value.ToInt16()); }
    }

    internal ShadingRecord Stamp
    {
        get
        {
            // Parses the entry's bytes from offset 0 and inherits nothing from the parent.
            byte[] data = Entries.GetBytes(51825);
            ShadingRecord stamp = new ShadingRecord();
            stamp.Parse(data, 0);
            return stamp;
        }
        set { Entries.SetValue(51825, value.ToBytes()); }
    }

    internal BorderRecord Guid
    {
        get
        {
            // Builds the record from the stored bytes. The setter writes a fixed 4-byte compact
            // form.
            byte[] data = Entries.GetBytes(26725);
            return new BorderRecord(data, 0);
        }
        set
        {
            byte[] data = new byte[4];
            value.WriteCompact(data, 0);
            Entries.SetValue(26725, data);
        }
    }

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    internal bool Visible
    {
        get
        {
            bool defaultValue = parent != null ? parent.Visible : false;
            return Entries.GetValue(2133, defaultValue);
        }
        set
        {
            // Only true is stored. Setting false removes the entry, so the getter then inherits
            // the parent's Visible instead of reading false.
            if (value)
            {
                Entries.SetValue(2133, value);
                return;
            }
            Entries.Remove(2133);
        }
    }

    internal ByteBlob Data
    {
        get
        {
            // A missing entry gives an empty blob rather than null.
            byte[] data = Entries.GetBytes(27145);
            ByteBlob blob = new ByteBlob();
            if (data != null)
            {
                blob.SetData(data);
            }
            return blob;
        }
        set { Entries.SetValue(27145, value.GetData()); }
    }

    internal byte Outlined2
    {
        get
        {
            byte defaultValue = parent != null ? parent.Outlined2 : (byte)0;
            return Entries.GetValue(2108, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2108, value);
            }
        }
    }

    internal byte Border2
    {
        get
        {
            byte defaultValue = parent != null ? parent.Border2 : (byte)0;
            return Entries.GetValue(10835, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(10835, value);
            }
        }
    }

    internal byte Strikeout2
    {
        get
        {
            byte defaultValue = parent != null ? parent.Strikeout2 : (byte)0;
            return Entries.GetValue(2106, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2106, value);
            }
        }
    }

    internal bool Distributed
    {
        get
        {
            bool defaultValue = parent != null ? parent.Distributed : false;
            return Entries.GetValue(2050, defaultValue);
        }
        set { Entries.SetValue(2050, value); }
    }

    internal byte Distributed2
    {
        get
        {
            byte defaultValue = parent != null ? parent.Distributed2 : (byte)0;
            return Entries.GetValue(2050, defaultValue);
        }
        set
        {
            if (value != 255)
            {
                Entries.SetValue(2050, value);
            }
        }
    }

    internal bool Hyphenated
    {
        get
        {
            bool defaultValue = parent != null ? parent.Hyphenated : false;
            return Entries.GetValue(2165, defaultValue);
        }
        set { Entries.SetValue(2165, value); }
    }

    internal bool Reversed
    {
        get
        {
            bool defaultValue = parent != null ? parent.Reversed : false;
            return Entries.GetValue(2166, defaultValue);
        }
        set { Entries.SetValue(2166, value); }
    }

    internal byte Direction
    {
        get
        {
            byte defaultValue = parent != null ? parent.Direction : (byte)0;
            return Entries.GetValue(10351, defaultValue);
        }
        set { Entries.SetValue(10351, value); }
    }

    internal bool Justified
    {
        get
        {
            bool defaultValue = parent != null ? parent.Justified : false;
            return Entries.GetValue(2049, defaultValue);
        }
        set { Entries.SetValue(2049, value); }
    }

    internal bool Bordered
    {
        get
        {
            bool defaultValue = parent != null ? parent.Bordered : false;
            return Entries.GetValue(2048, defaultValue);
        }
        set { Entries.SetValue(2048, value); }
    }

    internal bool Prompt
    {
        get
        {
            // If entry 51799 is present, the result is false whatever entry 51849 holds.
            byte[] data = Entries.GetBytes(51799);
            if (data != null)
            {
                return false;
            }
            data = Entries.GetBytes(51849);
            if (data == null)
            {
                return false;
            }
            // Otherwise the result is true only when entry 51849 exists and its first byte is 1.
            return data[0] == 1;
        }
        set
        {
            // Writes a seven-byte operand whose first byte is 1 and whose other bytes are 0, which
            // is the form the getter reads as true.
            byte[] data = new byte[7];
            data[0] = 1;
            Entries.SetValue(51849, data);
        }
    }

    internal int Rank
    {
        get
        {
            // Returns int.MaxValue when HasRank reports false. Otherwise it reads the entry,
            // inheriting from the parent. The setter never stores int.MaxValue.
            bool hasRank = HasRank();
            int result = int.MaxValue;
            if (hasRank)
            {
                int defaultValue = parent != null ? parent.Rank : int.MaxValue;
                result = Entries.GetValue(26759, defaultValue);
            }
            return result;
        }
        set
        {
            if (value != int.MaxValue)
            {
                Entries.SetValue(26759, value);
            }
        }
    }

    internal bool Selected
    {
        // Write-only, so nothing in this class reads entry 18568 back through a property.
        set { Entries.SetValue(18568, value); }
    }

    internal bool Indented
    {
        get
        {
            // Resolves the toggle in the same way as Wrapped, using entry 2140.
            bool parentValue = parent != null ? parent.Entries.GetValue(2140, false) : false;
            return ResolveToggle(Entries.GetValue(2140, (byte)0), parentValue);
        }
        set { Entries.SetValue(2140, value); }
    }

    internal bool Vertical
    {
        get
        {
            bool defaultValue = parent != null ? parent.Vertical : false;
            return Entries.GetValue(2141, defaultValue);
        }
        set { Entries.SetValue(2141, value); }
    }

    internal bool Merged
    {
        get
        {
            bool defaultValue = parent != null ? parent.Merged : false;
            return Entries.GetValue(2138, defaultValue);
        }
        set { Entries.SetValue(2138, value); }
    }

    internal ushort Rotation
    {
        get
        {
            // The stored value is doubled and the getter halves it. Example: setting 45 stores 90
            // and reads back 45, while a stored 91 also reads 45 because of integer division. The
            // default of 1 with no parent reads as 0. Setting a value above 32767 wraps in the
            // ushort cast.
            ushort defaultValue = parent != null ? parent.Rotation : (ushort)1;
            return (ushort)(Entries.GetValue(19041, defaultValue) / 2);
        }
        set { Entries.SetValue(19041, (ushort)(value * 2)); }
    }

    /// <summary>
    /// Replacing the list changes which names the indices already stored in entries refer to.
    /// </summary>
    internal StyleSheet2 SharedStrings
    {
        get { return styleSheet; }
        set { styleSheet = value; }
    }

    internal bool HasFormula
    {
        // Reads only this format's own entry, with no inheritance. An absent entry gives false.
        get
        {
            WordSprm sprm = Entries[2058];
            if (sprm != null)
            {
                return sprm.IsOperandTrue();
            }
            return false;
        }
        set { Entries.SetValue(2058, value); }
    }

    internal bool Linked
    {
        // Reads only this format's own entry, with no inheritance.
        get { return Entries.GetValue(2054, false); }
        set { Entries.SetValue(2054, value); }
    }

    internal ushort Category
    {
        get { return Entries.GetValue(18992, (ushort)0); }
        // Setting 0 is ignored, and 0 is also the getter's default, so a stored 0 never comes from
        // this setter.
        set
        {
            if (value != 0)
            {
                Entries.SetValue(18992, value);
            }
        }
    }

    internal short DefaultLocale
    {
        // Shares entry 18547 with Locale. The two differ only in the default returned when the
        // entry is missing. Both setters ignore 32767.
        get { return Entries.GetValue(18547, (short)1033); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(18547, value);
            }
        }
    }

    internal short Locale
    {
        get { return Entries.GetValue(18547, (short)0); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(18547, value);
            }
        }
    }

    internal short FarEastLocale
    {
        // Shares entry 18548 with FarEastLocaleDefault and uses the same 32767 rule.
        get { return Entries.GetValue(18548, (short)1033); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(18548, value);
            }
        }
    }

    internal short FarEastLocaleDefault
    {
        get { return Entries.GetValue(18548, (short)0); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(18548, value);
            }
        }
    }

    internal short Priority
    {
        // Reads only this format's own entry. Setting 32767 is ignored, as it is for Offset.
        get { return Entries.GetValue(19009, (short)0); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(19009, value);
            }
        }
    }

    internal short Offset
    {
        get { return Entries.GetValue(18527, (short)0); }
        set
        {
            if (value != 32767)
            {
                Entries.SetValue(18527, value);
            }
        }
    }

    internal bool HasRecord(int id)
    {
        // Checks only this format's own entries, never the parent's.
        return !(Entries[id] == null);
    }

    /// <summary>
    /// Returns the entries whose id is not in the switch list, in their stored order. Ids missing
    /// from the list, such as 2178 read by Hidden, are returned.
    /// </summary>
    internal SprmCollection GetUnhandledSprms()
    {
        SprmCollection result = new SprmCollection();
        int count = Entries.Items.Count;
        for (int i = 0; i < count; i++)
        {
            WordSprm sprm = Entries.GetAt(i);
            // Every listed id falls through to the shared break and is skipped.
            switch (sprm.GetRawValue())
            {
                case 18992:
                case 2101:
                case 2102:
                case 2103:
                case 2108:
                case 2105:
                case 2136:
                case 2132:
                case 10835:
                case 2107:
                case 2106:
                case 2104:
                case 2165:
                case 2138:
                case 2140:
                case 2141:
                case 10814:
                case 10824:
                case 19011:
                case 19041:
                case 18501:
                case 34880:
                case 10818:
                case 26736:
                case 10764:
                case 18534:
                case 51825:
                case 19023:
                case 19024:
                case 19025:
                case 19038:
                case 26725:
                case 18541:
                case 18542:
                case 18547:
                case 18548:
                case 19009:
                case 18527:
                case 10351:
                case 2133:
                case 27139:
                case 27145:
                case 0:
                case 26645:
                case 26646:
                case 26624:
                case 2560:
                case 10752:
                case 26880:
                case 51200:
                case 27136:
                case 18944:
                case 43264:
                case 43520:
                case 43776:
                    break;
                default:
                    result.Items.Add(sprm);
                    break;
            }
        }
        return result;
    }

    internal bool GetToggleValue(WordSprm sprm)
    {
        // Without a parent the operand is read as a plain bool. Otherwise the byte is resolved
        // against the parent's stored bool for the same id, just as Wrapped does.
        if (parent == null)
        {
            return sprm.IsOperandTrue();
        }
        bool parentValue = parent.Entries.GetValue(sprm.GetRawValue(), false);
        return ResolveToggle(sprm.GetOperandByte(), parentValue);
    }

    internal string GetFontName(WordSprm sprm)
    {
        // The operand is an index into the shared names. An index past the end of the list returns
        // the ClipboardData.b string instead of throwing.
        if (sprm.GetOperandUInt16() >= styleSheet.GetNames().Count)
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 6);
        }
        return styleSheet.GetNames()[sprm.GetOperandUInt16()];
    }

    internal BorderRecord GetBorderInfo(WordSprm sprm)
    {
        return new BorderRecord(sprm.GetOperandBytes(), 0);
    }

    internal ShadingRecord GetCellFormat(WordSprm sprm)
    {
        // A 2-byte operand is read as a short, in the same way as Margins. Operands of any other
        // length are parsed from offset 0, in the same way as Stamp.
        ShadingRecord format;
        byte[] data = sprm.GetOperandBytes();
        if (data.Length != 2)
        {
            format = new ShadingRecord();
            format.Parse(data, 0);
        }
        else
        {
            format = new ShadingRecord(sprm.GetOperandInt16());
        }
        return format;
    }

    internal ByteBlob GetByteBlob(WordSprm sprm)
    {
        ByteBlob blob = new ByteBlob();
        byte[] data = sprm.GetOperandBytes();
        if (data != null)
        {
            blob.SetData(data);
        }
        return blob;
    }

    internal Color GetColor(WordSprm sprm)
    {
        // The uint.MaxValue fallback uses this format's Pattern, not anything stored in the given
        // entry.
        uint value = sprm.GetOperandUInt32();
        if (value != uint.MaxValue)
        {
            return NamedColor.UnpackColor(value);
        }
        return NamedColor.ColorAt(Pattern);
    }

    /// <summary>
    /// Points the entries 19023, 19024 and 19025 (FontIndex, FillIndex and BorderIndex) at one
    /// name. An existing name's index is reused.
    /// </summary>
    internal void AddSheetReference(string name)
    {
        int index = styleSheet.GetNameIndex(name);
        if (index >= 0)
        {
            WordSprm sprm = new WordSprm(19023);
            sprm.SetOperandUInt16((ushort)index);
            Entries.Add(sprm);
            sprm = new WordSprm(19024);
            sprm.SetOperandUInt16((ushort)index);
            Entries.Add(sprm);
            sprm = new WordSprm(19025);
            sprm.SetOperandUInt16((ushort)index);
            Entries.Add(sprm);
            return;
        }
        // The index is the count before AddName, so it lands on the appended name. The clones keep
        // that operand and change only their id.
        index = (ushort)styleSheet.GetNames().Count;
        WordSprm first = new WordSprm(19023);
        first.SetOperandUInt16((ushort)index);
        Entries.Add(first);
        WordSprm second = first.Clone();
        second.SetRawValue(19024);
        Entries.Add(second);
        WordSprm third = first.Clone();
        third.SetRawValue(19025);
        Entries.Add(third);
        styleSheet.AddName(name);
    }

    /// <summary>
    /// Does the same for one caller-chosen id. Example: with three names, a new name gets index 3.
    /// </summary>
    internal void AddSheetReference(string name, int id)
    {
        int index = styleSheet.GetNameIndex(name);
        if (index >= 0)
        {
            WordSprm sprm = new WordSprm(id);
            sprm.SetOperandUInt16((ushort)index);
            Entries.Add(sprm);
            return;
        }
        index = (ushort)styleSheet.GetNames().Count;
        WordSprm added = new WordSprm(id);
        added.SetOperandUInt16((ushort)index);
        Entries.Add(added);
        styleSheet.AddName(name);
    }

    /// <summary>
    /// Each overload creates an entry for the id, writes the operand in that type's width and adds
    /// it through Entries.Add.
    /// </summary>
    internal void AddRecord(int id, bool value)
    {
        WordSprm sprm = new WordSprm(id);
        sprm.SetOperandBool(value);
        Entries.Add(sprm);
    }

    internal void AddRecord(int id, byte value)
    {
        WordSprm sprm = new WordSprm(id);
        sprm.SetOperandByte(value);
        Entries.Add(sprm);
    }

    internal void AddRecord(int id, ushort value)
    {
        WordSprm sprm = new WordSprm(id);
        sprm.SetOperandUInt16(value);
        Entries.Add(sprm);
    }

    internal void AddRecord(int id, short value)
    {
        WordSprm sprm = new WordSprm(id);
        sprm.SetOperandInt16(value);
        Entries.Add(sprm);
    }

    internal void AddRecord(int id, int value)
    {
        WordSprm sprm = new WordSprm(id);
        sprm.SetOperandInt32(value);
        Entries.Add(sprm);
    }

    internal void Parent2(CellFormat3 value)
    {
        // Unlike the Parent setter, this rejects null, so it can only attach a parent, never
        // detach one.
        if (value == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }
        parent = value;
    }

    internal PropertySet2 RecordGroup2()
    {
        // The swap happens first, so this format always ends up with a fresh group, and it stays
        // empty on the two early returns.
        PropertySet2 previous = recordGroup;
        recordGroup = new PropertySet2();
        if (!IsEnabled)
        {
            return previous;
        }
        if (previous == null)
        {
            return previous;
        }
        int count = previous.Length;
        for (int i = 0; i < count; i++)
        {
            // Entries with null operand bytes are dropped. The rest are cloned, so the group
            // returned to the caller and the group kept here do not share entries.
            if (previous.Buffer.GetAt(i).GetOperandBytes() == null)
            {
                continue;
            }
            WordSprm copy = previous.Buffer.GetAt(i).Clone();
            if (copy != null)
            {
                recordGroup.Buffer.Add(copy);
            }
        }
        return previous;
    }

    internal void RemoveRecord(int id)
    {
        List<WordSprm> items = Entries.Items;
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            // Removes only the first entry with a matching id and returns at once, so any later
            // duplicates stay in place.
            if (items[i].GetRawValue() == id)
            {
                items.RemoveAt(i);
                return;
            }
        }
    }

    internal bool HasRecords()
    {
        // Having no group at all counts as having no records.
        if (recordGroup == null)
        {
            return false;
        }
        return recordGroup.HasContent();
    }

    internal WordSprm FindRecord(int optionType)
    {
        WordSprm sprm = null;
        // Searches only the entries after the marker entry 10883, and returns null when there is
        // no marker or nothing matches.
        int start = GetStartIndex();
        if (start == -1)
        {
            return sprm;
        }
        int count = recordGroup.Length;
        for (int i = start; i < count; i++)
        {
            sprm = recordGroup.Buffer.GetAt(i);
            if ((int)sprm.GetOptionType() == optionType)
            {
                return sprm;
            }
        }
        return null;
    }

    private int GetStartIndex()
    {
        // Returns the position just after the marker. If the marker is the last entry, the start
        // equals the count and FindRecord's loop does not run.
        WordSprm marker = recordGroup.Buffer[10883];
        if (marker == null)
        {
            return -1;
        }
        return recordGroup.Buffer.Items.IndexOf(marker) + 1;
    }

    private int SwapBytes(int value)
    {
        // Swaps bytes 0 and 2 in BitConverter's byte order. On a little-endian machine, 0x00112233
        // becomes 0x00332211.
        byte[] bytes = BitConverter.GetBytes(value);
        byte first = bytes[0];
        bytes[0] = bytes[2];
        bytes[2] = first;
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// Values below 128 are true only when exactly 1. 128 copies the parent's value and 129 inverts
    /// it. Any value from 130 to 255 throws.
    /// </summary>
    private static bool ResolveToggle(byte value, bool parentValue)
    {
        if (value < 128)
        {
            return value == 1;
        }
        if (value == 128)
        {
            return parentValue;
        }
        if (value == 129)
        {
            return !parentValue;
        }
        throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
    }

    public override string ToString()
    {
        // Defers to object's ToString, which gives the type name.
        return base.ToString();
    }
}
