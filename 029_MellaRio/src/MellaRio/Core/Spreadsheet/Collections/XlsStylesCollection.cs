// Class held by no folder: the workbook's named styles, written from its callers: the workbook adds its default
// and registered styles (Add, Contains), the cell formats find the style of an XF (GetByXFIndex), XlsRange looks
// styles up by name and creates a missing built-in one (CreateBuiltInStyle), the readers add the styles they read;
// Clone copies it for a cloned workbook. Names compare as Excel compares them (case ignored).
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsStylesCollection : CollectionExtended<IStyle>, IStyles
    {
        private Dictionary<string, IStyle> m_byName = new Dictionary<string, IStyle>(System.StringComparer.OrdinalIgnoreCase);

        internal XlsStylesCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        private XlsWorkbook Workbook
        {
            get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook), true); }
        }

        IStyle IStyles.this[int index]
        {
            get { return this[index]; }
        }

        // The style of that name, or null.
        public IStyle this[string name]
        {
            get
            {
                IStyle style;
                return name != null && m_byName.TryGetValue(name, out style) ? style : null;
            }
        }

        public bool Contains(string name)
        {
            return name != null && m_byName.ContainsKey(name);
        }

        // Adds a style; a style of the same name already there stays (it is replaced when replace is true).
        public new IStyle Add(IStyle style)
        {
            return Add(style, false);
        }

        public IStyle Add(IStyle style, bool replace)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            string name = style.Name;
            IStyle present;
            if (m_byName.TryGetValue(name, out present))
            {
                if (!replace)
                    return present;
                Remove(present);
            }
            base.Add(style);
            m_byName[name] = style;
            return style;
        }

        // A style read from a file (its STYLE record), made through the factory.
        internal IStyle Add(StyleRecord2 record)
        {
            return Add(((AppHost)AppImplementation).CreateStyle(Workbook, record));
        }

        // A new user style of that name, its look copied from the style named basedOn (the Normal style when
        // basedOn names none).
        public IStyle Add(string name, object basedOn)
        {
            XlsStyle baseStyle = this[basedOn as string] as XlsStyle;
            return Add(((AppHost)AppImplementation).CreateStyle(Workbook, name, baseStyle));
        }

        // The style whose XF is that index, or null.
        public XlsStyle GetByXFIndex(int xfIndex)
        {
            foreach (IStyle style in InnerList)
            {
                XlsStyle xlsStyle = style as XlsStyle;
                if (xlsStyle != null && xlsStyle.Index == xfIndex)
                    return xlsStyle;
            }
            return null;
        }

        // Makes and adds the built-in style of that name (one of XlsStyle.DEF_DEFAULT_STYLES).
        public XlsStyle CreateBuiltInStyle(string name)
        {
            XlsWorkbook book = Workbook;
            XlsStyle style = ((AppHost)AppImplementation).CreateStyle(book, name, true);
            Add(style);
            return style;
        }

        // Whether two styles have the same look (their XFs compare equal).
        public static bool CompareStyles(IStyle first, IStyle second)
        {
            AddtionalFormatWrapper a = first as AddtionalFormatWrapper;
            AddtionalFormatWrapper b = second as AddtionalFormatWrapper;
            if (a == null || b == null)
                return ReferenceEquals(first, second);
            return a.Wrapped.CompareFormats(b.Wrapped) == 0;
        }

        protected override void OnRemoveComplete(int index, IStyle value)
        {
            base.OnRemoveComplete(index, value);
            if (value != null && value.Name != null && m_byName.TryGetValue(value.Name, out IStyle held) && held == value)
                m_byName.Remove(value.Name);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            m_byName.Clear();
        }

        // A copy for a cloned workbook: each style is copied under the new workbook.
        public override object Clone(object parent)
        {
            XlsStylesCollection clone = (XlsStylesCollection)base.Clone(parent);
            clone.m_byName = new Dictionary<string, IStyle>(System.StringComparer.OrdinalIgnoreCase);
            List<IStyle> styles = new List<IStyle>(clone.InnerList);
            clone.InnerList.Clear();
            foreach (IStyle style in styles)
            {
                IStyle copy = (IStyle)((AddtionalFormatWrapper)style).Clone(clone);
                clone.InnerList.Add(copy);
                clone.m_byName[copy.Name] = copy;
            }
            return clone;
        }
    }
}
