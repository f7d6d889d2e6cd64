/*
 * Holds small helpers for data export. BooleanCellRecord keeps a boolean or converted value in
 * bytes 6 and 7 of its record buffer. HtmlStyleNames supplies CSS fragments with {0} placeholders,
 * HTML snippets and option key names. ShortNameRegistry cuts long names to ten characters and adds
 * a numbered suffix when a cut name repeats. StyleEntryCollection looks up sprgl entries by code,
 * and the remaining types are plain value holders and a formula token with constant text.
 */
using System;
using System.Collections;
using System.Text;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.XLS.Formula;
using MellaRio.File;

    /// <summary>
    /// Cell record whose value sits in bytes 6 and 7 of the buffer from ai(). Byte 7 is a flag that
    /// decides how byte 6 is read.
    /// </summary>
    internal class BooleanCellRecord : sprdr
    {
        // Methods
        public BooleanCellRecord(spraz owner, ushort row, ushort column, byte[] data) : base(owner, row, column, data)
        {
        }

        protected override BiffCellType c()
        {
            return BiffCellType.Boolean;
        }

        protected override bool g()
        {
            // Any nonzero byte counts as true, not just 1.
            if (base.ai()[6] != 0)
            {
                return true;
            }
            return false;
        }

        protected override void b(bool value)
        {
            // Clearing the flag byte first makes a() read byte 6 back as a bool rather than
            // passing it through sprhx.a.
            base.ai()[7] = 0;
            if (value)
            {
                base.ai()[6] = 1;
            }
            else
            {
                base.ai()[6] = 0;
            }
        }

        protected override object a()
        {
            // A set flag means byte 6 holds a code stored from a string, so it is mapped back
            // through sprhx.a instead of being returned as a bool.
            if (base.ai()[7] != 0)
            {
                return sprhx.a(base.ai()[6]);
            }
            return this.g();
        }

        protected override void a(object value)
        {
            if (value is bool)
            {
                this.b((bool) value);
                return;
            }
            if (value is string)
            {
                // The string path sets the flag and stores sprhx.f's byte, the reverse of the
                // mapping in a().
                base.ai()[7] = 1;
                base.ai()[6] = sprhx.f(value as string);
                return;
            }
            if (value != null)
            {
                throw new Exception(string.Format(ResManager.GetResourceManager().GetString("DISPARES_2097"), value.ToString()));
            }
            // Null and any type other than bool or string both throw the same resource message,
            // with an empty string filling the placeholder for null.
            throw new Exception(string.Format(ResManager.GetResourceManager().GetString("DISPARES_2097"), string.Empty));
        }
    }

    /// <summary>
    /// Format strings here are meant for string.Format with one argument, for example
    /// string.Format(FontSizeStyle, 10) gives "font-size: 10pt;".
    /// </summary>
    internal abstract class HtmlStyleNames
    {
        // Methods
        protected HtmlStyleNames()
        {
        }

        
        public const string ColorStyle = "color: {0};";
        public const string OddRowBgColorKey = "Odd_row-bgcolor";
        public const string BorderColorKey = "Border-color";
        public const string BackgroundColorStyle = "background-color: {0};";
        public const string Normal = "normal";
        public const string Bold = "bold";
        public const string Italic = "italic";
        public const string FontWeightStyle = "font-weight: {0};";
        public const string FontStyleStyle = "font-style: {0};";
        public const string NoDecoration = "none";
        public const string Underline = "underline";
        public const string TextDecorationStyle = "text-decoration: {0};";
        public const string FontSizeStyle = "font-size: {0}pt;";
        public const string FontFamilyStyle = "font-family: {0};";
        public const string AlignAttribute = "align=\"{0}\"";
        public const string CheckedCheckbox = "<input type=\"checkbox\" checked disabled>";
        public const string UncheckedCheckbox = "<input type=\"checkbox\" disabled>";
        public const string HtmlOptionsSection = "HTML options";
        public const string BackgroundColorKey = "Background-color";
        public const string FontColorKey = "Font-color";
        public const string FontFamilyKey = "Font-family";
        public const string LinkColorKey = "LinkColor";
        public const string VisitedLinkColorKey = "VLinkColor";
        public const string ActiveLinkColorKey = "ALinkColor";
        public const string TableOptionsSection = "Table options";
        public const string HeaderBgColorKey = "Header-bgcolor";
        public const string HeaderColorKey = "Header-color";
        public const string TableColorKey = "Table-color";
        public const string EvenRowBgColorKey = "Even_row-bgcolor";
    }

    /// <summary>
    /// The names list stays sorted by case-insensitive name so that BinarySearch and the insert at
    /// ~index stay consistent.
    /// </summary>
    internal class ShortNameRegistry
    {
        // Fields
        private ArrayList names = new ArrayList();

        // Methods
        public ShortNameRegistry()
        {
        }

        private string FormatSuffix(int number)
        {
            return string.Format(HyperlinksCollectionEditor.b("?\">_X\"~)`#[{ += t!h", 8), number);
        }

        public string GetUniqueName(string name)
        {
            // Names of ten characters or fewer are returned unchanged and never recorded, so they
            // never get a suffix.
            if (name.Length <= 10)
            {
                return name;
            }
            name = name.Remove(10, name.Length - 10);
            ShortNameRegistry.NameEntry entry = new ShortNameRegistry.NameEntry(name);
            int index = this.names.BinarySearch(entry, new NameEntryComparer());
            // A cut name seen before gets its counter raised and a suffix written into it. The
            // first repeat uses 1 because Count starts at 0.
            if (index >= 0)
            {
                entry = (ShortNameRegistry.NameEntry) this.names[index];
                entry.Count++;
                string str = this.FormatSuffix(entry.Count);
                StringBuilder builder = new StringBuilder(name);
                // The suffix goes in just before the last character. For a 10-character name and a
                // 2-character suffix, indices 7 and 8 are removed, index 9 is kept, and the suffix
                // is added after it. The result has characters 0 to 6, then character 9, then the
                // suffix. The suffixed result is not recorded itself.
                builder.Remove((builder.Length - str.Length) - 1, str.Length);
                builder.Append(str);
                return builder.ToString();
            }
            // A first-seen cut name is inserted at the complement of BinarySearch's negative
            // result, which keeps the list in order.
            this.names.Insert(~index, entry);
            return name;
        }

        // Nested Types
        private class NameEntry
        {
            // Fields
            public string Name = string.Empty;
            public int Count;

            // Methods
            public NameEntry(string name)
            {
                this.Name = name;
            }
        }

        private class NameEntryComparer : IComparer
        {
            // Methods
            int IComparer.Compare(object x, object y)
            {
                // Case-insensitive, so names that differ only in letter case share one entry and
                // one counter.
                return string.Compare((x as ShortNameRegistry.NameEntry).Name, (y as ShortNameRegistry.NameEntry).Name, true);
            }
        }
    }

    internal class StyleEntryCollection : IEnumerable
    {
        // Fields
        private ArrayList items = new ArrayList();

        // Methods
        public StyleEntryCollection()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public int Add(sprgl item)
        {
            return this.items.Add(item);
        }

        /// <summary>
        /// Linear scan that returns the first entry whose c().a() equals code, or -1 when none
        /// does.
        /// </summary>
        public int IndexOf(ushort code)
        {
            for (int num = 0; num < this.Count; num++)
            {
                if (this[num].c().a() == code)
                {
                    return num;
                }
            }
            return -1;
        }

        public ushort FindCode(int first, int second)
        {
            for (int num = 0; num < this.Count; num++)
            {
                // The first parameter is matched against b() and the second against a(), which is
                // the reverse of their order in the signature.
                if (this[num].a() == second && this[num].b() == first)
                {
                    return this[num].c().a();
                }
            }
            // When no entry matches, 15 is returned in place of a found code.
            return 15;
        }

        // Properties
        public sprgl this[int index]
        {
            get
            {
                // Items can only come in through Add or the setter, both typed sprgl, so this cast
                // yields the stored entry.
                return (this.items[index] as sprgl);
            }
            set
            {
                this.items[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }
    }

    internal struct UIntPair
    {
        // Fields
        public uint First;
        public uint Second;

        // Methods
        public UIntPair(uint first, uint second)
        {
            this.First = first;
            this.Second = second;
        }
    }

    internal struct UInt64Value
    {
        // Fields
        public ulong Value;

        // Methods
        public UInt64Value(ulong value)
        {
            this.Value = value;
        }
    }

    internal class FixedTextFormulaToken : sprat
    {
        // Methods
        public FixedTextFormulaToken(FormulaTokenCode code) : base(code)
        {
        }

        public override string a()
        {
            // The text is the same for every instance: the literal passes through
            // HyperlinksCollectionEditor.b with key 0, and the token code given to the constructor
            // does not change it.
            return HyperlinksCollectionEditor.b("0-%6}\b#  " + " +)y -699", 0);
        }
    }
