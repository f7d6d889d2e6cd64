using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Collections
{
	/// <summary>
	/// The styles of a document, in the order they were added. Names compare without case; a style added under
	/// the name of one already there takes its place.
	/// </summary>
	public partial class StyleCollection : IEnumerable
	{
		private readonly Document m_doc;

		private readonly List<Style> m_styles = new List<Style>();

		private ParagraphStyle m_defaultParaStyle;

		internal StyleCollection(Document doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// The document the styles belong to.
		/// </summary>
		internal Document Document
		{
			get { return m_doc; }
		}

		public int Count
		{
			get { return m_styles.Count; }
		}

		public IStyle this[int index]
		{
			get { return m_styles[index]; }
		}

		/// <summary>
		/// The paragraph style paragraphs without a style of their own take; "Normal" when none was set; a document
		/// without one (made in code) takes a new built-in Normal, as the layout's tab code does (TabLayout.cs:295-297).
		/// </summary>
		internal ParagraphStyle DefaultParaStyle
		{
			get { return m_defaultParaStyle ?? FindByName("Normal", StyleType.ParagraphStyle) as ParagraphStyle ?? (ParagraphStyle)Style.CreateBuiltinStyle(StyleIdentifier.Normal, m_doc); }
			set { m_defaultParaStyle = value; }
		}

		/// <summary>
		/// The built-in identifiers (sti) of the styles held: StyleNameApplier makes a second style of a taken one a user style.
		/// </summary>
		internal List<StyleIdentifier> InnerList
		{
			get
			{
				List<StyleIdentifier> ids = new List<StyleIdentifier>(m_styles.Count);
				foreach (Style style in m_styles)
				{
					ids.Add(style.StyleIdentifier);
				}
				return ids;
			}
		}

		/// <summary>
		/// The style index (istd) a style without a fixed one takes: the next after those held, past the 15 MS-DOC STSH reserves.
		/// </summary>
		internal int AllocateStyleIndex()
		{
			int next = Math.Max(m_styles.Count, 15);
			foreach (Style style in m_styles)
			{
				if (style.Istd != 4095 && style.Istd >= next)
				{
					next = style.Istd + 1;
				}
			}
			return next;
		}

		/// <summary>
		/// The styles as the binary writers reach them (by istd, by name); the same collection.
		/// </summary>
		internal StyleCollection DocStyleCollection
		{
			get { return this; }
		}

		/// <summary>
		/// Whether the .doc style sheet held a style at the reserved istd 13 / 14, and its name: the .doc reader keeps them
		/// so the .doc writer puts them back at the same place.
		/// </summary>
		internal bool FixedIndex13HasStyle { get; set; }

		internal bool FixedIndex14HasStyle { get; set; }

		internal string FixedIndex13StyleName { get; set; }

		internal string FixedIndex14StyleName { get; set; }

		/// <summary>
		/// The style with that istd, null when none has it or for 4095 (istdNil, no style). The callers all pass false for the
		/// flag; what true asks for no caller shows.
		/// </summary>
		internal Style ᜀ(int istd, bool flag)
		{
			if (istd == 4095)
			{
				return null;
			}
			foreach (Style style in m_styles)
			{
				if (style.Istd == istd)
				{
					return style;
				}
			}
			return null;
		}

		/// <summary>
		/// The istd of the style, 4095 (istdNil) for none.
		/// </summary>
		internal int GetStyleIndex(Style style)
		{
			return style != null ? style.Istd : 4095;
		}

		internal int ᜁ(Style style)
		{
			return GetStyleIndex(style);
		}

		/// <summary>
		/// The same call as GetStyleIndex / ᜁ(Style) in the other renderings of the list-style writers (ParagraphSprmProcessor,
		/// ParagraphSprmReader), which put the same statement where the docx writer puts Insert.
		/// </summary>
		internal int Insert(Style style)
		{
			return GetStyleIndex(style);
		}

		/// <summary>
		/// The istd of the style of that name, 4095 (istdNil) when there is none.
		/// </summary>
		internal int ᜁ(string name)
		{
			return GetStyleIndex(FindByName(name));
		}

		/// <summary>
		/// The style of that name and type; else the one stored under that id if it is of that type.
		/// </summary>
		internal Style FindStyle(string name, string styleId, StyleType styleType)
		{
			Style style = FindByName(name, styleType);
			if (style == null)
			{
				style = FindByStyleId(styleId);
				if (style != null && style.StyleType != styleType)
				{
					style = null;
				}
			}
			return style;
		}

		public int Add(IStyle style)
		{
			Style item = (Style)style;
			Style old = FindByName(item.Name);
			if (old != null && old != item)
			{
				int index = m_styles.IndexOf(old);
				m_styles[index] = item;
				item.SetOwner(m_doc);
				return index;
			}
			if (old == null)
			{
				m_styles.Add(item);
				item.SetOwner(m_doc);
			}
			return m_styles.IndexOf(item);
		}

		public Style FindByName(string name)
		{
			if (name == null)
			{
				return null;
			}
			foreach (Style style in m_styles)
			{
				if (string.Equals(style.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return style;
				}
			}
			return null;
		}

		public Style FindByName(string name, StyleType styleType)
		{
			if (name == null)
			{
				return null;
			}
			foreach (Style style in m_styles)
			{
				if (style.StyleType == styleType && string.Equals(style.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return style;
				}
			}
			return null;
		}

		public Style FindById(string styleId)
		{
			return FindByStyleId(styleId);
		}

		public Style FindByStyleId(string styleId)
		{
			if (styleId == null)
			{
				return null;
			}
			foreach (Style style in m_styles)
			{
				if (style.StyleId == styleId)
				{
					return style;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return m_styles.GetEnumerator();
		}
	}
}
