/*
 * Holds one layer of character and paragraph formatting as keyed entries in a property bag, and
 * exposes each entry as a typed property whose value falls back to a parent layer when this layer
 * has no entry. Getters read through Sprms, which yields the bag's record stream (or null when
 * there is no bag), and pass a fallback that is either a fixed root default or the parent's value
 * for the same key. Font names are stored as indices into a shared StringTable, so the name
 * properties and SetFontName look a name up and, if it is missing, use the table's current count
 * as the new index before passing the name to cjr. Besides the properties, the class has helpers
 * that add single typed entries, filter or search the stream, and move the bag out with
 * ExtractProperties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Properties follow two reading patterns. Toggle properties (Bold, Hidden, Superscript, and Italic
/// when a parent exists) read a raw byte and resolve it against the parent's stored value through
/// ResolveToggle. Most others pass the parent's full property value as the fallback, so a lookup
/// walks up the chain until some layer holds the key.
/// </summary>
[CLSCompliant(false)]
internal class StyleLayer
{
    #region Fields

    /// <summary>
    /// The bag every typed property reads and writes through Sprms. It can be null when the
    /// two-argument constructor receives null, and ExtractProperties replaces it.
    /// </summary>
    private PropertyBag2 properties;

    /// <summary>
    /// Supplies fallback values. It can be reassigned freely through Parent, but AssignParent
    /// rejects null.
    /// </summary>
    private StyleLayer parent;

    /// <summary>
    /// Table of names shared with other layers; font properties store positions in it, not the
    /// strings themselves.
    /// </summary>
    private StringTable strings;

    /// <summary>
    /// Read only by ExtractProperties, where false stops entries from being copied back into the
    /// fresh bag.
    /// </summary>
    private bool enabled = true;

    #endregion

    #region Constructor

    /// <summary>
    /// Starts with an empty bag and no parent, so every getter returns its root default until a
    /// value is set.
    /// </summary>
    internal StyleLayer(StringTable stringTable)
    {
        properties = new PropertyBag2();
        strings = stringTable;
    }

    /// <summary>
    /// Uses the caller's bag as is, with no copy; a null bag makes Sprms return null.
    /// </summary>
    internal StyleLayer(PropertyBag2 propertyBag, StringTable stringTable)
    {
        properties = propertyBag;
        strings = stringTable;
    }

    /// <summary>
    /// Same as the two-argument form, but also links the parent that supplies fallback values.
    /// </summary>
    internal StyleLayer(PropertyBag2 propertyBag, StringTable stringTable, StyleLayer parentLayer)
    {
        properties = propertyBag;
        parent = parentLayer;
        strings = stringTable;
    }

    #endregion

    /// <summary>
    /// Returns null instead of throwing when the layer has no bag, and otherwise returns the bag's
    /// record stream from haa.
    /// </summary>
    internal RecordStream Sprms
    {
        get
        {
            if (properties == null)
            {
                return null;
            }
            return properties.haa();
        }
    }

    internal PropertyBag2 Properties
    {
        get { return properties; }
    }

    internal StyleLayer Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    internal bool Revision
    {
        // Recursion walks the whole chain: each level passes its parent's resolved Revision as the
        // fallback, and the root falls back to false.
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2178, (this.parent == null) ? false : this.parent.Revision); }
        set { this.Sprms.ydv(2178, value); }
    }

    internal bool Bold
    {
        get
        {
            // Takes only the parent's own stored bool for key 2101, not the parent's resolved
            // Bold, so inheritance reaches just one level above this layer.
            bool inherited = (this.parent == null) ? false : this.parent.Sprms.__n5feceb66ffc86f38d952786c(2101, false);
            // A missing entry reads as byte 0, which ResolveToggle turns into false. For example,
            // stored 129 with the parent holding true gives false.
            return ResolveToggle(this.Sprms.__n5feceb66ffc86f38d952786c(2101, (byte)0), inherited);
        }
        set { this.Sprms.ydv(2101, value); }
    }

    internal byte BoldValue
    {
        // Raw byte for key 2101 with no parent fallback and no toggle resolution, which is useful
        // for copying the exact stored code between layers.
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2101, (byte)0); }
        set
        {
            // 255 is never written, so assigning it leaves the current entry unchanged; the other
            // byte setters below use the same guard.
            if (value != 255)
            {
                this.Sprms.ydv(2101, value);
            }
        }
    }

    internal bool Italic
    {
        get
        {
            // Without a parent the entry is read directly as a bool, so unlike Bold the codes 128
            // and 129 are not resolved here.
            if (this.parent == null)
            {
                return this.Sprms.__n5feceb66ffc86f38d952786c(2102, false);
            }
            bool inherited = this.parent.Sprms.__n5feceb66ffc86f38d952786c(2102, false);
            return ResolveToggle(this.Sprms.__n5feceb66ffc86f38d952786c(2102, (byte)0), inherited);
        }
        set { this.Sprms.ydv(2102, value); }
    }

    internal byte ItalicValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2102, (byte)0); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2102, value);
            }
        }
    }

    internal bool Strikethrough
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2103, (this.parent == null) ? false : this.parent.Strikethrough); }
        set { this.Sprms.ydv(2103, value); }
    }

    internal byte SmallCapsValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2105, (byte)0); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2105, value);
            }
        }
    }

    internal byte StrikethroughValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2103, (byte)0); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2103, value);
            }
        }
    }

    internal bool Condensed
    {
        // The root default is false; any layer holding key 10835 overrides the chain above it.
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10835, (this.parent == null) ? false : this.parent.Condensed); }
        set
        {
            // Setting true first clears Strikethrough on this layer, so the two are not both set
            // through this setter. Setting false leaves Strikethrough alone.
            if (value)
            {
                this.Strikethrough = false;
            }
            this.Sprms.ydv(10835, value);
        }
    }

    internal byte UnderlineStyle
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10814, (this.parent == null) ? (byte)0 : this.parent.UnderlineStyle); }
        set { this.Sprms.ydv(10814, value); }
    }

    internal string AsciiFontName
    {
        get
        {
            // An empty table yields an empty string and skips the index lookup, which would
            // otherwise read past the end of the list.
            if (this.strings.cjn().Count == 0)
            {
                return string.Empty;
            }
            return this.strings.cjn()[(int)this.AsciiFontIndex];
        }
        set
        {
            // cjm gives a non-negative position for a known name. Assigning a name sets the
            // complex, high-ANSI and ASCII indices together, while the other name setters change
            // one index each.
            int num = this.strings.cjm(value);
            if (num >= 0)
            {
                ushort index = (ushort)num;
                this.ComplexFontIndex = index;
                this.HAnsiFontIndex = index;
                this.AsciiFontIndex = index;
                return;
            }
            // An unknown name takes the current count as its index before cjr is called. With 5
            // names in the table, all three indices become 5.
            ushort count = (ushort)this.strings.cjn().Count;
            this.ComplexFontIndex = count;
            this.HAnsiFontIndex = count;
            this.AsciiFontIndex = count;
            this.strings.cjr(value);
        }
    }

    /// <summary>
    /// Reads like AsciiFontName, but assigning changes only the ASCII index and leaves the other
    /// two font indices as they were.
    /// </summary>
    internal string AsciiFontName2
    {
        get
        {
            if (this.strings.cjn().Count == 0)
            {
                return string.Empty;
            }
            return this.strings.cjn()[(int)this.AsciiFontIndex];
        }
        set
        {
            int num = this.strings.cjm(value);
            if (num >= 0)
            {
                this.AsciiFontIndex = (ushort)num;
                return;
            }
            this.AsciiFontIndex = (ushort)this.strings.cjn().Count;
            this.strings.cjr(value);
        }
    }

    internal string HAnsiFontName
    {
        get
        {
            if (this.strings.cjn().Count == 0)
            {
                return string.Empty;
            }
            return this.strings.cjn()[(int)this.HAnsiFontIndex];
        }
        set
        {
            int num = this.strings.cjm(value);
            if (num >= 0)
            {
                this.HAnsiFontIndex = (ushort)num;
                return;
            }
            this.HAnsiFontIndex = (ushort)this.strings.cjn().Count;
            this.strings.cjr(value);
        }
    }

    internal string ComplexFontName
    {
        get
        {
            if (this.strings.cjn().Count == 0)
            {
                return string.Empty;
            }
            return this.strings.cjn()[(int)this.ComplexFontIndex];
        }
        set
        {
            int num = this.strings.cjm(value);
            if (num >= 0)
            {
                this.ComplexFontIndex = (ushort)num;
                return;
            }
            this.ComplexFontIndex = (ushort)this.strings.cjn().Count;
            this.strings.cjr(value);
        }
    }

    internal string EastAsiaFontName
    {
        get
        {
            if (this.strings.cjn().Count == 0)
            {
                return string.Empty;
            }
            return this.strings.cjn()[(int)this.EastAsiaFontIndex];
        }
        set
        {
            int num = this.strings.cjm(value);
            if (num >= 0)
            {
                this.EastAsiaFontIndex = (ushort)num;
                return;
            }
            this.EastAsiaFontIndex = (ushort)this.strings.cjn().Count;
            this.strings.cjr(value);
        }
    }

    internal ushort AsciiFontIndex
    {
        // The ushort overloads take the key and the fallback in the reverse roles of the byte and
        // bool ones: ydv reads with a fallback and the long-named overload writes. The root
        // default index is 0.
        get { return this.Sprms.ydv(19023, (this.parent == null) ? (ushort)0 : this.parent.AsciiFontIndex); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19023, value); }
    }

    internal ushort HAnsiFontIndex
    {
        get { return this.Sprms.ydv(19024, (this.parent == null) ? (ushort)0 : this.parent.HAnsiFontIndex); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19024, value); }
    }

    internal ushort ComplexFontIndex
    {
        get { return this.Sprms.ydv(19025, (this.parent == null) ? (ushort)0 : this.parent.ComplexFontIndex); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19025, value); }
    }

    internal ushort EastAsiaFontIndex
    {
        get { return this.Sprms.ydv(19038, (this.parent == null) ? (ushort)0 : this.parent.EastAsiaFontIndex); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19038, value); }
    }

    /// <summary>
    /// Stored in half units. Raw 20 reads as 10, and assigning 11.5 stores 23. The cast truncates,
    /// so 11.3 becomes 22.6, stored as 22, which reads back as 11.
    /// </summary>
    internal float FontSize
    {
        get { return this.FontSizeRaw / 2f; }
        set { this.FontSizeRaw = (ushort)(value * 2f); }
    }

    internal ushort FontSizeRaw
    {
        // 20 is the root default for the raw value, so a layer chain with no entry anywhere
        // reports a FontSize of 10.
        get { return this.Sprms.ydv(19011, (this.parent == null) ? (ushort)20 : this.parent.FontSizeRaw); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19011, value); }
    }

    internal byte Kern
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10818, (this.parent == null) ? (byte)0 : this.parent.Kern); }
        set { this.Sprms.ydv(10818, value); }
    }

    internal Color Color
    {
        get
        {
            // Without a parent the fallback is -1, which becomes uint.MaxValue after the cast.
            // That value selects the second branch below instead of converting through edi with
            // the uint.
            int fallback = (this.parent != null) ? (int)ColorConverter.edg(this.parent.Color) : -1;
            uint num = this.Sprms.__n5feceb66ffc86f38d952786c(26736, (uint)fallback);
            if (num != uint.MaxValue)
            {
                return ColorConverter.edi(num);
            }
            return ColorConverter.edi((int)this.Kern);
        }
        set
        {
            uint num = ColorConverter.edg(value);
            this.Sprms.ydv(26736, num);
        }
    }

    internal uint ColorValue
    {
        get
        {
            // Same selection as Color, but it returns the raw number instead of a Color.
            // uint.MaxValue marks the case where no layer, root default included, gave a usable
            // value.
            int fallback = (this.parent != null) ? (int)this.parent.ColorValue : -1;
            uint num = this.Sprms.__n5feceb66ffc86f38d952786c(26736, (uint)fallback);
            if (num != uint.MaxValue)
            {
                return num;
            }
            return ColorConverter.edh((int)this.Kern);
        }
        set { this.Sprms.ydv(26736, value); }
    }

    internal byte Expanded
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10764, (this.parent == null) ? (byte)0 : this.parent.Expanded); }
        set { this.Sprms.ydv(10764, value); }
    }

    internal byte Spacing
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10824, (this.parent == null) ? (byte)0 : this.parent.Spacing); }
        set
        {
            // Only 0, 1 and 2 are stored; any larger value is ignored and leaves the previous
            // entry in place.
            if (value <= 2)
            {
                this.Sprms.ydv(10824, value);
            }
        }
    }

    internal int Offset
    {
        get
        {
            // The parent's Offset becomes the fallback only when key 27139 is present here.
            // Otherwise the result stays 0 and the parent is not consulted.
            int fallback = (this.parent != null) ? this.parent.Offset : 0;
            int result = 0;
            if (this.Sprms.ydw(27139) != null)
            {
                result = this.Sprms.__n5feceb66ffc86f38d952786c(27139, fallback);
            }
            return result;
        }
        set { this.Sprms.ydv(27139, value); }
    }

    internal bool DoubleStrike
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2104, (this.parent == null) ? false : this.parent.DoubleStrike); }
        set { this.Sprms.ydv(2104, value); }
    }

    internal bool NoProof
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2152, (this.parent == null) ? false : this.parent.NoProof); }
        set { this.Sprms.ydv(2152, value); }
    }

    internal bool SmallCaps
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2105, (this.parent == null) ? false : this.parent.SmallCaps); }
        set { this.Sprms.ydv(2105, value); }
    }

    internal bool Imprint
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2136, (this.parent == null) ? false : this.parent.Imprint); }
        set { this.Sprms.ydv(2136, value); }
    }

    internal byte ImprintValue
    {
        // The root default here is 255, unlike the 0 used by most byte properties, and the setter
        // refuses to store 255. So 255 can only come from the default, not from an assignment.
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2136, (this.parent == null) ? (byte)255 : this.parent.ImprintValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2136, value);
            }
        }
    }

    internal bool Outline
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2132, (this.parent == null) ? false : this.parent.Outline); }
        set { this.Sprms.ydv(2132, value); }
    }

    internal byte OutlineValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2132, (this.parent == null) ? (byte)255 : this.parent.OutlineValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2132, value);
            }
        }
    }

    internal bool Shadow
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2108, (this.parent == null) ? false : this.parent.Shadow); }
        set { this.Sprms.ydv(2108, value); }
    }

    internal bool AllCaps
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2106, (this.parent == null) ? false : this.parent.AllCaps); }
        set
        {
            // Setting true clears Hidden, and Hidden's setter clears AllCaps only when it is given
            // true. So this mutual reset calls back once and stops, without looping.
            if (value)
            {
                this.Hidden = false;
            }
            this.Sprms.ydv(2106, value);
        }
    }

    internal bool Hidden
    {
        get
        {
            // Resolved like Bold: a one-level lookup of the parent's stored bool for key 2107,
            // then ResolveToggle on this layer's raw byte.
            bool inherited = (this.parent == null) ? false : this.parent.Sprms.__n5feceb66ffc86f38d952786c(2107, false);
            return ResolveToggle(this.Sprms.__n5feceb66ffc86f38d952786c(2107, (byte)0), inherited);
        }
        set
        {
            // The counterpart of the AllCaps rule, so the later of the two assignments wins when
            // both are set to true.
            if (value)
            {
                this.AllCaps = false;
            }
            this.Sprms.ydv(2107, value);
        }
    }

    internal byte HiddenValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2107, (byte)0); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2107, value);
            }
        }
    }

    internal short CharacterScale
    {
        get { return this.Sprms.ydv(18501, (this.parent == null) ? (short)0 : this.parent.CharacterScale); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(18501, value); }
    }

    internal short Tracking
    {
        get { return this.Sprms.ydv(34880, (this.parent == null) ? (short)0 : this.parent.Tracking); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(34880, value); }
    }

    internal short Stretch
    {
        // The root default is 100, not 0, so a chain with no entry at any level reports 100.
        get { return this.Sprms.ydv(18514, (this.parent == null) ? (short)100 : this.parent.Stretch); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(18514, value); }
    }

    internal CellFormat2 Shade
    {
        get
        {
            // Reads only this layer with a default of 0; the parent is never consulted for
            // shading.
            short num = this.Sprms.ydv(18534, (short)0);
            return new CellFormat2(num);
        }
        set
        {
            short num = value.gyc();
            this.Sprms.__n5feceb66ffc86f38d952786c(18534, num);
        }
    }

    internal CellFormat2 ShadingData
    {
        get
        {
            // The bytes under key 51825 are parsed by gyb from offset 0 into a new CellFormat2,
            // and the setter stores the bytes produced by gyd.
            byte[] bytes = this.Sprms.ydr(51825);
            CellFormat2 result = new CellFormat2();
            result.gyb(bytes, 0);
            return result;
        }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(51825, value.gyd()); }
    }

    internal BorderWriter Shading
    {
        get { return new BorderWriter(this.Sprms.ydr(26725), 0); }
        set
        {
            // Gives evh a fresh four-byte buffer to fill at offset 0, and then stores that buffer
            // under key 26725.
            byte[] bytes = new byte[4];
            value.evh(bytes, 0);
            this.Sprms.__n5feceb66ffc86f38d952786c(26725, bytes);
        }
    }

    internal bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    internal bool Emboss
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2133, (this.parent == null) ? false : this.parent.Emboss); }
        set
        {
            // True stores the flag. False calls ydq with the key instead of storing false, so the
            // chain lookup in the getter can still reach the parent.
            if (value)
            {
                this.Sprms.ydv(2133, value);
                return;
            }
            this.Sprms.ydq(2133);
        }
    }

    internal BinaryValue Border
    {
        get
        {
            byte[] array = this.Sprms.ydr(27145);
            BinaryValue border = new BinaryValue();
            // When no bytes are stored, the BinaryValue is returned empty instead of null.
            if (array != null)
            {
                border.rbi(array);
            }
            return border;
        }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(27145, value.rbl()); }
    }

    internal byte ShadowValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2108, (this.parent == null) ? (byte)0 : this.parent.ShadowValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2108, value);
            }
        }
    }

    internal byte CondensedValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10835, (this.parent == null) ? (byte)0 : this.parent.CondensedValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(10835, value);
            }
        }
    }

    internal byte AllCapsValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2106, (this.parent == null) ? (byte)0 : this.parent.AllCapsValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2106, value);
            }
        }
    }

    internal bool Highlight
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2050, (this.parent == null) ? false : this.parent.Highlight); }
        set { this.Sprms.ydv(2050, value); }
    }

    internal byte HighlightValue
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2050, (this.parent == null) ? (byte)0 : this.parent.HighlightValue); }
        set
        {
            if (value != 255)
            {
                this.Sprms.ydv(2050, value);
            }
        }
    }

    internal bool Bidi
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2165, (this.parent == null) ? false : this.parent.Bidi); }
        set { this.Sprms.ydv(2165, value); }
    }

    internal bool RightToLeft
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2166, (this.parent == null) ? false : this.parent.RightToLeft); }
        set { this.Sprms.ydv(2166, value); }
    }

    internal byte TextAlignment
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(10351, (this.parent == null) ? (byte)0 : this.parent.TextAlignment); }
        set { this.Sprms.ydv(10351, value); }
    }

    internal bool Vanish
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2049, (this.parent == null) ? false : this.parent.Vanish); }
        set { this.Sprms.ydv(2049, value); }
    }

    internal bool NoBreak
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2048, (this.parent == null) ? false : this.parent.NoBreak); }
        set { this.Sprms.ydv(2048, value); }
    }

    internal bool BitFlags
    {
        get
        {
            if (this.parent != null)
            {
                bool parentFlags = this.parent.BitFlags;
            }
            // Any entry under key 51799 forces false, whatever key 51849 holds.
            byte[] result = this.Sprms.ydr(51799);
            if (result != null)
            {
                return false;
            }
            result = this.Sprms.ydr(51849);
            if (result == null)
            {
                return false;
            }
            // True only when key 51849 exists and its first byte equals 1.
            return result[0] == 1;
        }
        set
        {
            // Assignment writes a seven-byte buffer whose first byte is 1, which is what the
            // getter checks.
            byte[] array = new byte[7];
            array[0] = 1;
            this.Sprms.__n5feceb66ffc86f38d952786c(51849, array);
        }
    }

    internal int Indent
    {
        get
        {
            // int.MaxValue means "no value". Key 26759 is read only when AutoKern resolves to
            // true, so the sentinel is returned whenever AutoKern is off.
            bool flag = this.AutoKern;
            int num = int.MaxValue;
            if (flag)
            {
                int fallback = (this.parent != null) ? this.parent.Indent : int.MaxValue;
                num = this.Sprms.__n5feceb66ffc86f38d952786c(26759, fallback);
            }
            return num;
        }
        set
        {
            // The sentinel is never stored, so assigning int.MaxValue leaves any existing entry in
            // place.
            if (value != int.MaxValue)
            {
                this.Sprms.ydv(26759, value);
            }
        }
    }

    internal bool AutoKern
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(18568, (this.parent == null) ? false : this.parent.AutoKern); }
        set { this.Sprms.ydv(18568, value); }
    }

    internal bool Superscript
    {
        get
        {
            bool inherited = (this.parent == null) ? false : this.parent.Sprms.__n5feceb66ffc86f38d952786c(2140, false);
            return ResolveToggle(this.Sprms.__n5feceb66ffc86f38d952786c(2140, (byte)0), inherited);
        }
        set { this.Sprms.ydv(2140, value); }
    }

    internal bool Subscript
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2141, (this.parent == null) ? false : this.parent.Subscript); }
        set { this.Sprms.ydv(2141, value); }
    }

    internal bool Engrave
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2138, (this.parent == null) ? false : this.parent.Engrave); }
        set { this.Sprms.ydv(2138, value); }
    }

    internal ushort HalfPointSize
    {
        // The stored value is halved on read and doubled on write, so assigning 12 stores 24 and
        // reads back as 12. The root default of 1 reads as 0 because of integer division.
        get { return (ushort)(this.Sprms.ydv(19041, (this.parent == null) ? (ushort)1 : this.parent.HalfPointSize) / 2); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(19041, (ushort)(value * 2)); }
    }

    internal Emphasis Emphasis
    {
        get
        {
            // The enum is carried as a byte. The parent's Emphasis, or 0 at the root, is the
            // fallback, and the stored byte is cast straight back with no range check.
            byte fallback = (this.parent == null) ? (byte)0 : (byte)this.parent.Emphasis;
            return (Emphasis)this.Sprms.__n5feceb66ffc86f38d952786c(10804, fallback);
        }
        set { this.Sprms.ydv(10804, (byte)value); }
    }

    internal uint Background
    {
        // uint.MaxValue is the root default, so it reports that no layer in the chain holds key
        // 26743.
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(26743, (this.parent != null) ? this.parent.Background : uint.MaxValue); }
        set { this.Sprms.ydv(26743, value); }
    }

    internal short Leading
    {
        get { return this.Sprms.ydv(18507, (this.parent == null) ? (short)0 : this.parent.Leading); }
        set { this.Sprms.__n5feceb66ffc86f38d952786c(18507, value); }
    }

    internal TextEffect TextEffect
    {
        get
        {
            byte fallback = (this.parent == null) ? (byte)0 : (byte)this.parent.TextEffect;
            return (TextEffect)this.Sprms.__n5feceb66ffc86f38d952786c(10329, fallback);
        }
        set { this.Sprms.ydv(10329, (byte)value); }
    }

    internal StringTable Strings
    {
        get { return this.strings; }
        set { this.strings = value; }
    }

    internal bool Deleted
    {
        get
        {
            // Looks up the entry directly and asks it for its bool through cqw. There is no parent
            // fallback, so a missing entry reads as false.
            Sprm sprm = this.Sprms.ydw(2058);
            if (sprm != null)
            {
                return sprm.cqw();
            }
            return false;
        }
        set { this.Sprms.ydv(2058, value); }
    }

    internal bool Tracked
    {
        get { return this.Sprms.__n5feceb66ffc86f38d952786c(2054, false); }
        set { this.Sprms.ydv(2054, value); }
    }

    internal ushort Stacking
    {
        get { return this.Sprms.ydv(18992, (ushort)0); }
        set
        {
            // 0 is the getter's default and is never written, so assigning 0 keeps the current
            // entry.
            if (value != 0)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18992, value);
            }
        }
    }

    internal short Indentation
    {
        // Indentation and Indentation2 share key 18547 and differ only in the default used when
        // the key is missing (1033 here, 0 in Indentation2). Hanging and Hanging2 do the same with
        // key 18548.
        get { return this.Sprms.ydv(18547, (short)1033); }
        set
        {
            // 32767, the largest short value, is skipped by this setter and the four similar ones
            // below, so it cannot be stored through them.
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18547, value);
            }
        }
    }

    internal short Hanging
    {
        get { return this.Sprms.ydv(18548, (short)1033); }
        set
        {
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18548, value);
            }
        }
    }

    internal short Indentation2
    {
        get { return this.Sprms.ydv(18547, (short)0); }
        set
        {
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18547, value);
            }
        }
    }

    internal short Hanging2
    {
        get { return this.Sprms.ydv(18548, (short)0); }
        set
        {
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18548, value);
            }
        }
    }

    internal short LeftIndent
    {
        get { return this.Sprms.ydv(19009, (short)0); }
        set
        {
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(19009, value);
            }
        }
    }

    internal short Weight
    {
        get { return this.Sprms.ydv(18527, (short)0); }
        set
        {
            if (value != 32767)
            {
                this.Sprms.__n5feceb66ffc86f38d952786c(18527, value);
            }
        }
    }

    internal bool HasSprm(int key)
    {
        // True when ydw returns any entry for the key. Only this layer is checked, never the
        // parent.
        var result = this.Sprms.ydw(key) != null;
        return result;
    }

    /// <summary>
    /// Builds a new stream holding every entry whose key is not in the list below, keeping the
    /// original order. The layer's own stream is not changed. List.Add stores references, so the
    /// returned stream shares the same Sprm objects.
    /// </summary>
    internal RecordStream ParseSprms()
    {
        RecordStream result = new RecordStream();
        int count = this.Sprms.ydu().Count;
        for (int num = 0; num < count; num++)
        {
            Sprm sprm = this.Sprms.ydv(num);
            // Listed keys, key 0 included, are dropped. For example, entries keyed 2101, 5000 and
            // 2102 yield a stream holding only the 5000 entry.
            switch (sprm.crd())
            {
                case 0:
                case 2101:
                case 2102:
                case 2103:
                case 2104:
                case 2105:
                case 2106:
                case 2107:
                case 2108:
                case 2132:
                case 2133:
                case 2136:
                case 2138:
                case 2140:
                case 2141:
                case 2165:
                case 2560:
                case 10351:
                case 10752:
                case 10764:
                case 10814:
                case 10818:
                case 10824:
                case 10835:
                case 18501:
                case 18527:
                case 18534:
                case 18541:
                case 18542:
                case 18547:
                case 18548:
                case 18944:
                case 18992:
                case 19009:
                case 19011:
                case 19023:
                case 19024:
                case 19025:
                case 19038:
                case 19041:
                case 26624:
                case 26645:
                case 26646:
                case 26725:
                case 26736:
                case 26880:
                case 27136:
                case 27139:
                case 27145:
                case 34880:
                case 43264:
                case 43520:
                case 43776:
                case 51200:
                case 51825:
                    break;
                default:
                    result.ydu().Add(sprm);
                    break;
            }
        }
        return result;
    }

    internal bool ApplySprm(Sprm sprm)
    {
        // At the root the entry's bool (cqw) is used directly, with no toggle resolution.
        if (this.parent == null)
        {
            return sprm.cqw();
        }
        // With a parent, the entry's raw byte (cqx) is resolved against the parent's stored bool
        // for the same key. For example, 128 copies the parent's value and 129 inverts it.
        bool inherited = this.parent.Sprms.__n5feceb66ffc86f38d952786c(sprm.crd(), false);
        return ResolveToggle(sprm.cqx(), inherited);
    }

    internal string LookupString(Sprm sprm)
    {
        // An index at or beyond the table's count returns the text built by ColumnCollection.b
        // instead of indexing out of range.
        if (sprm.cqy() >= this.strings.cjn().Count)
        {
            return ColumnCollection.b("", 3);
        }
        return this.strings.cjn()[(int)sprm.cqy()];
    }

    internal BorderWriter ReadIntegerValue(Sprm sprm)
    {
        // Wraps the entry's payload bytes from offset 0; no length check is made here.
        return new BorderWriter(sprm.crc(), 0);
    }

    internal CellFormat2 ReadPropertyValue(Sprm sprm)
    {
        CellFormat2 result = default(CellFormat2);
        byte[] array = sprm.crc();
        // A two-byte payload is read as a single number through cqz, and any other length is
        // parsed as a byte block by gyb. These are the two forms that Shade and ShadingData write.
        if (array.Length != 2)
        {
            result = new CellFormat2();
            result.gyb(array, 0);
        }
        else
        {
            result = new CellFormat2(sprm.cqz());
        }
        return result;
    }

    internal BinaryValue ReadBinaryValue(Sprm sprm)
    {
        BinaryValue result = new BinaryValue();
        byte[] array = sprm.crc();
        if (array != null)
        {
            result.rbi(array);
        }
        return result;
    }

    internal Color ReadColor(Sprm sprm)
    {
        if (this.parent != null)
        {
            ColorConverter.edg(this.parent.Color);
        }
        // Uses the entry's own number from crb. uint.MaxValue sends it down the same second branch
        // as the Color getter.
        uint num = sprm.crb();
        if (num != uint.MaxValue)
        {
            return ColorConverter.edi(num);
        }
        return ColorConverter.edi((int)this.Kern);
    }

    internal void SetFontName(string name)
    {
        // Writes the same index to keys 19023, 19024 and 19025 as new entries passed to ydq,
        // instead of going through the index properties.
        int num = this.strings.cjm(name);
        Sprm sprm;
        if (num >= 0)
        {
            sprm = new Sprm(19023);
            sprm.cqt((ushort)num);
            this.Sprms.ydq(sprm);
            sprm = new Sprm(19024);
            sprm.cqt((ushort)num);
            this.Sprms.ydq(sprm);
            sprm = new Sprm(19025);
            sprm.cqt((ushort)num);
            this.Sprms.ydq(sprm);
            return;
        }
        // For an unknown name, the ASCII entry is built with the current count as its index, then
        // cloned with crg and re-keyed with cre for the other two keys. The name goes to cjr only
        // after the three entries are added.
        num = (ushort)this.strings.cjn().Count;
        Sprm asciiSprm = new Sprm(19023);
        asciiSprm.cqt((ushort)num);
        this.Sprms.ydq(asciiSprm);
        Sprm hAnsiSprm = asciiSprm.crg();
        hAnsiSprm.cre(19024);
        this.Sprms.ydq(hAnsiSprm);
        Sprm complexSprm = asciiSprm.crg();
        complexSprm.cre(19025);
        this.Sprms.ydq(complexSprm);
        this.strings.cjr(name);
    }

    internal void SetStringSprm(string value, int key)
    {
        // The same find-or-append lookup as SetFontName, but the index goes under a single
        // caller-chosen key.
        int num = this.strings.cjm(value);
        Sprm sprm;
        if (num >= 0)
        {
            sprm = new Sprm(key);
            sprm.cqt((ushort)num);
            this.Sprms.ydq(sprm);
            return;
        }
        num = (ushort)this.strings.cjn().Count;
        sprm = new Sprm(key);
        sprm.cqt((ushort)num);
        this.Sprms.ydq(sprm);
        this.strings.cjr(value);
    }

    /// <summary>
    /// The bool, ushort and int helpers load the value with cqt, while the byte and short helpers
    /// use cqp. The caller's key picks the entry, and no range or sentinel checks are made.
    /// </summary>
    internal void AddBoolSprm(int key, bool value)
    {
        Sprm sprm = new Sprm(key);
        sprm.cqt(value);
        this.Sprms.ydq(sprm);
    }

    internal void AddByteSprm(int key, byte value)
    {
        Sprm sprm = new Sprm(key);
        sprm.cqp(value);
        this.Sprms.ydq(sprm);
    }

    internal void AddUShortSprm(int key, ushort value)
    {
        Sprm sprm = new Sprm(key);
        sprm.cqt(value);
        this.Sprms.ydq(sprm);
    }

    internal void AddShortSprm(int key, short value)
    {
        Sprm sprm = new Sprm(key);
        sprm.cqp(value);
        this.Sprms.ydq(sprm);
    }

    internal void AddIntSprm(int key, int value)
    {
        Sprm sprm = new Sprm(key);
        sprm.cqt(value);
        this.Sprms.ydq(sprm);
    }

    /// <summary>
    /// Unlike the Parent setter, a null parent is rejected with ArgumentNullException.
    /// </summary>
    internal void AssignParent(StyleLayer parentLayer)
    {
        int a = 7;
        if (parentLayer == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", a));
        }
        this.parent = parentLayer;
    }

    internal PropertyBag2 ExtractProperties()
    {
        // The caller receives the original bag and this layer switches to a fresh empty one, so
        // later writes here do not reach the returned bag.
        PropertyBag2 result = this.properties;
        this.properties = new PropertyBag2();
        // When the layer is enabled, each entry whose cqv is non-null is cloned with crg into the
        // new bag. The layer therefore keeps copies while the caller owns the originals. A
        // disabled layer is left with an empty bag.
        if (this.Enabled && result != null)
        {
            int count = result.hac();
            for (int num = 0; num < count; num++)
            {
                if (result.haa().ydv(num).cqv() != null)
                {
                    Sprm sprm = result.haa().ydv(num).crg();
                    if (sprm != null)
                    {
                        this.properties.haa().ydq(sprm);
                    }
                }
            }
        }
        return result;
    }

    internal void RemoveSprm(int key)
    {
        // Removes only the first entry with a matching key and returns at once, so the index shift
        // from RemoveAt never affects the loop. Any later duplicates stay.
        List<Sprm> list = this.Sprms.ydu();
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            if (list[i].crd() == key)
            {
                list.RemoveAt(i);
                return;
            }
        }
    }

    internal bool HasProperties()
    {
        // A layer without a bag reports false; otherwise the answer comes from the bag's hat.
        if (this.properties != null)
        {
            return this.properties.hat();
        }
        return false;
    }

    internal Sprm FindSprm(int key)
    {
        Sprm sprm = null;
        // The search covers only the entries after the one keyed 10883 and compares crf, not crd,
        // with the key. For example, a marker at index 3 starts the scan at index 4.
        int start = this.FindStartIndex();
        if (start == -1)
        {
            // With no marker entry the result is null at once, without any scan.
            return sprm;
        }
        int count = this.properties.hac();
        for (int num = start; num < count; num++)
        {
            sprm = this.properties.haa().ydv(num);
            if ((int)sprm.crf() == key)
            {
                return sprm;
            }
        }
        return null;
    }

    private int FindStartIndex()
    {
        // Returns the position just after the marker entry, or -1 when ydw finds no marker.
        Sprm sprm = this.properties.haa().ydw(10883);
        if (sprm != null)
        {
            return this.properties.haa().ydu().IndexOf(sprm) + 1;
        }
        return -1;
    }

    private int SwapRedBlue(int value)
    {
        // Swaps bytes 0 and 2 in the machine byte order of BitConverter. On a little-endian
        // machine 0x00112233 becomes 0x00332211.
        byte[] bytes = BitConverter.GetBytes(value);
        byte b = bytes[0];
        bytes[0] = bytes[2];
        bytes[2] = b;
        return BitConverter.ToInt32(bytes, 0);
    }

    private static bool ResolveToggle(byte value, bool inherited)
    {
        // Codes below 128 are plain values, and only exactly 1 counts as true, so 0 and 2 to 127
        // are false.
        if (value < 128)
        {
            return value == 1;
        }
        if (value == 128)
        {
            return inherited;
        }
        if (value == 129)
        {
            return !inherited;
        }
        // Codes 130 to 255 have no meaning here and raise an Exception, so every caller must pass
        // a byte of at most 129.
        throw new Exception(ColumnCollection.b("", 4));
    }

    public override string ToString()
    {
        return base.ToString();
    }
}
