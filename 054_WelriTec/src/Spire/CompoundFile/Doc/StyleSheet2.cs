using System;
using System.Collections.Generic;

namespace Spire.CompoundFile.Doc
{
    [CLSCompliant(false)]
    internal partial class StyleSheet2
    {
        internal const string DefaultFontName = "Times New Roman";
        private const string NORMAL_TEMPLATE_STYLE_NAME = "Normal";
        private const string DEFAULT_STYLE_NAME = "Default Paragraph Font";
        private const string DEFAULT_SYMBOL_FONT_NAME = "Wingdings";
        private const int FIRST_USER_DEFINED_STYLE = 15;
        internal bool IsPrimary;
        internal bool IsCustom;
        internal string StyleId;
        internal string StyleName;
        private List<string> names;
        private Dictionary<string, int> nameIndexes;
        private string[] defaultNames;
        private List<ListOverrideHandle> styles;
        private int defaultStyleIndex;
        private Dictionary<string, string> properties;
        private Dictionary<int, string> namesByIndex;
        internal StyleSheet2()
        {
            StyleId = string.Empty;
            StyleName = string.Empty;
            this.names = new List<string>();
            this.nameIndexes = new Dictionary<string, int>();
            this.defaultNames = new string[] { "FixedIndDef", "FixedIndEmp", "FixedIndHang", "FixedIndLeft", "FixedIndRight", "FixedIndRight0" };
            this.styles = new List<ListOverrideHandle>();
            ListOverrideHandle objSty = new ListOverrideHandle(this, "");
            objSty.ec(0);
            this.defaultStyleIndex = AppendStyle(objSty);
            AddNames(this.defaultNames);
            objSty.ej().FontIndex = 0;
            for (int i = 0; i < 14; ++i)
            {
                AppendDefaultStyle();
            }
        }
        internal StyleSheet2(bool synthesized)
        {
            StyleId = string.Empty;
            StyleName = string.Empty;
            this.names = new List<string>();
            this.nameIndexes = new Dictionary<string, int>();
            this.defaultNames = new string[] { "Point", "Pt0001", "Pt0002", "Pt0003", "Pt0004", "Pt0005" };
            this.styles = new List<ListOverrideHandle>();
            ListOverrideHandle objSty = new ListOverrideHandle(this, "");
            objSty.ec(0);
            this.defaultStyleIndex = AppendStyle(objSty);
            AddNames(this.defaultNames);

            int i;
            if (synthesized == true)
            {
                for (i = 1; i < 10; ++i)
                {
                    AppendDefaultStyle();
                }

                ListOverrideHandle newSty = new ListOverrideHandle(this, "");
                newSty.ec(65);
                newSty.eh(true);
                newSty.ef(4095);
                newSty.em(true);
                AppendStyle(newSty);

                for (i = 11; i < 15; ++i)
                {
                    AppendDefaultStyle();
                }
            }
            else
            {
                for (i = 0; i < 14; i++)
                {
                    AppendDefaultStyle();
                }
            }
        }

        [CLSCompliant(false)]
        internal Dictionary<int, string> GetNamesByIndex()
        {
            return namesByIndex = namesByIndex ?? (new Dictionary<int, string>());
        }

        [CLSCompliant(false)]
        internal Dictionary<string, string> GetProperties()
        {
            return properties = properties ?? (new Dictionary<string, string>());
        }

        [CLSCompliant(false)]
        internal void SetProperties(Dictionary<string, string> value)
        {
            properties = value;
        }

        [CLSCompliant(false)]
        internal List<string> GetNames()
        {
            return names;
        }

        [CLSCompliant(false)]
        internal List<ListOverrideHandle> GetStyles()
        {
            return styles;
        }

        [CLSCompliant(false)]
        internal int GetDefaultStyleIndex()
        {
            return defaultStyleIndex;
        }

        [CLSCompliant(false)]
        internal int GetStyleCount()
        {
            return this.styles.Count;
        }

        internal ListOverrideHandle AddStyle(string name)
        {
            return CreateStyle(name, false);
        }

        internal ListOverrideHandle CreateStyle(string name, bool uda)
        {
            ListOverrideHandle newStyle = new ListOverrideHandle(this, name, uda);
            AppendStyle(newStyle);
            return newStyle;
        }

        internal ListOverrideHandle InsertStyle(string name, int index)
        {
            if (index < 15)
            {
                throw new ArgumentOutOfRangeException("DefaultStyleModified([HeadingBase, TOCIndex, IndexBase, IndexHeader, " + "Head3, Head2, Head1, Head4, Head5, Head6, Head7, Head8, Head9])");
            }

            while (this.GetStyleCount() < index)
            {
                AppendDefaultStyle();
            }

            ListOverrideHandle newStyle = new ListOverrideHandle(this, name);
            AppendStyle(newStyle);
            return newStyle;
        }

        internal int AppendStyle(ListOverrideHandle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException("Style");
            }

            this.styles.Add(style);
            return this.styles.Count - 1;
        }

        internal int AppendDefaultStyle()
        {
            int result = styles.Count;
            styles.Add(ListOverrideHandle.dr);
            return result;
        }

        internal int IndexOfStyle(string name, bool uda)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Name");
            }

            int result = 0;
            int count = styles.Count;
            while (result < count)
            {
                ListOverrideHandle style = styles[result];
                if (style.eg() == uda)
                {
                    if (style.ei() == name)
                    {
                        return result;
                    }
                }

                result++;
            }

            return -1;
        }

        internal int IndexOfNamedStyle(string name, bool uda)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Name");
            }

            int result = 0;
            int count = styles.Count;
            while (result < count)
            {
                ListOverrideHandle style = styles[result];
                if (style.eg() == uda)
                {
                    if (style.eh() == name)
                    {
                        return result;
                    }
                }

                result++;
            }

            return -1;
        }

        internal int IndexOfStyleId(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Name");
            }

            int result = 0;
            int count = styles.Count;
            while (result < count)
            {
                ListOverrideHandle style = styles[result];
                if (style.ei() == name)
                {
                    return result;
                }

                result++;
            }

            return -1;
        }

        internal int GetNameIndex(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("Name");
            }
            if (nameIndexes.ContainsKey(name))
            {
                return nameIndexes[name];
            }
            return -1;
        }

        internal ListOverrideHandle GetStyle(int index)
        {
            if (index < 0)
            {
                index = 0;
            }
            if (index > styles.Count - 1)
            {
                index = 0;
            }
            return styles[index];
        }

        internal ListOverrideHandle SetStyle(int index, string name)
        {
            ListOverrideHandle result;
            if (index < 0 || index > GetStyleCount() - 1)
            {
                throw new ArgumentOutOfRangeException(string.Format("Index must be 0(for {0}) and greater", GetStyleCount() - 1));
            }
            if ((result = GetStyle(index)) == ListOverrideHandle.dr)
            {
                styles[index] = (result = new ListOverrideHandle(this, name));
            }
            else
            {
                result.ei(name);
            }
            return result;
        }

#if WELRITEC_STYLESHEET2_COPYFROM_UNUSED // CopyFrom(StyleSheet2): called by no file; FormatSource and ParagraphProperties2.mkd are declared nowhere, BitWriter is LanvoDex-internal
        internal void CopyFrom(StyleSheet2 A_0)
        {
            for (int i = 0; i < 15; i++)
            {
                ListOverrideHandle style = A_0.styles[i];
                if ((object)style == ListOverrideHandle.dr)
                    continue;
                ListOverrideHandle thisStyle = SetStyle(i, style.ei());
                FormatSource styleShading;
                if ((styleShading = style.ek().mkd()) != null)
                {
                    thisStyle.ei(new BitWriter(styleShading));
                }
            }

            for (int i = 15; i < A_0.GetStyleCount(); i++)
            {
                ListOverrideHandle style = A_0.styles[i];
                if ((object)style == ListOverrideHandle.dr)
                    continue;
                string styleId = style.ei();
                int styleAltIndex = IndexOfStyle(styleId, style.eg());
                if (styleAltIndex == -1)
                {
                    AppendStyle(style);
                    continue;
                }

                ListOverrideHandle thisStyle = SetStyle(styleAltIndex, styleId);
                FormatSource styleShading;
                if ((styleShading = style.ek().mkd()) != null)
                {
                    thisStyle.ei(new BitWriter(styleShading));
                }
            }
        }
#endif

        internal void RemoveStyle(int index)
        {
            styles.RemoveAt(index);
        }

        internal void InsertStyleAt(int index, ListOverrideHandle style)
        {
            styles.Insert(index, style);
        }

        internal void AddProperty(StringRecord fonts)
        {
            if (fonts.Suffix == null || fonts.Suffix == string.Empty)
            {
                return;
            }
            if (GetProperties().ContainsKey(fonts.Text) == true)
            {
                GetProperties()[fonts.Text] = fonts.Suffix;
                return;
            }
            properties.Add(fonts.Text, fonts.Suffix);
        }

        internal void AddName(string name)
        {
            string[] names = { name };
            AddNames(names);
        }

        internal void AddNames(string[] names)
        {
            this.names.AddRange(names);
            int i = 0;
            while (i < names.Length)
            {
                if (nameIndexes.ContainsKey(names[i]))
                {
                    i++;
                    continue;
                }

                nameIndexes.Add(names[i], nameIndexes.Count);
                ++i;
            }
        }

        internal void ClearNames()
        {
            this.names.Clear();
            nameIndexes.Clear();
        }
    }
}
