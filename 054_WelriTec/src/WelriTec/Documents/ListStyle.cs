using WelriTec.Documents.XML;

namespace WelriTec.Documents
{
	/// <summary>
	/// A list definition: a name and nine levels.
	/// </summary>
	public class ListStyle : DocumentSerializable
	{
		internal const int LevelCount = 9;

		private readonly WelriTec.Collections.ListLevelCollection m_levels = new WelriTec.Collections.ListLevelCollection();

		private string m_name;

		private string m_baseListStyleName;

		private ListType m_listType = ListType.Numbered;

		private bool m_isSimple;

		private bool m_isHybrid;

		public ListStyle(Document doc)
			: base(doc)
		{
		}

		/// <summary>
		/// A list of <paramref name="listType" /> with nine levels of the usual bullets or numbers.
		/// </summary>
		public ListStyle(Document doc, ListType listType)
			: this(doc)
		{
			m_listType = listType;
			for (int i = 0; i < LevelCount; i++)
			{
				ListLevel level = new ListLevel(this);
				level.TextPosition = 18f * (i + 1);
				level.NumberPosition = -18f;
				if (listType == ListType.Bulleted)
				{
					level.PatternType = ListPatternType.Bullet;
					level.BulletCharacter = "\u2022";
				}
				else
				{
					level.PatternType = ListPatternType.Arabic;
					level.NumberSufix = ".";
				}
				m_levels.Add(level);
			}
		}

		/// <summary>
		/// A list read from a .doc list table (LSTF): its lsid, kind of levels and tplc; the reader adds the levels.
		/// </summary>
		internal ListStyle(Document doc, int listDefId, ListLevelsType levelsType, int templateCode)
			: this(doc)
		{
			ListDefId = listDefId;
			ListLevelsType = levelsType;
			TemplateCode = templateCode;
		}

		/// <summary>
		/// A list of <paramref name="listType" /> whose levels (one for a simple list, else nine) are blank for a reader to fill.
		/// </summary>
		internal static ListStyle CreateEmptyListStyle(Document doc, ListType listType, bool isSimple)
		{
			ListStyle style = new ListStyle(doc);
			style.m_listType = listType;
			style.m_isSimple = isSimple;
			int count = isSimple ? 1 : LevelCount;
			for (int i = 0; i < count; i++)
			{
				style.m_levels.Add(new ListLevel(style));
			}
			return style;
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public WelriTec.Collections.ListLevelCollection Levels
		{
			get { return m_levels; }
		}

		/// <summary>
		/// The list style this one is based on, by name.
		/// </summary>
		public string BaseListStyleName
		{
			get { return m_baseListStyleName; }
			set { m_baseListStyleName = value; }
		}

		/// <summary>
		/// The id an RTF list table gives the list (\listid); the RTF reader finds the list by it.
		/// </summary>
		internal string ListStyleId { get; set; }

		public ListType ListType
		{
			get { return m_listType; }
			set { m_listType = value; }
		}

		/// <summary>
		/// True for a list of one level.
		/// </summary>
		public bool IsSimple
		{
			get { return m_isSimple; }
			set { m_isSimple = value; }
		}

		public bool IsHybrid
		{
			get { return m_isHybrid; }
			set { m_isHybrid = value; }
		}

		/// <summary>
		/// Single-level, multilevel or hybrid (ECMA-376 w:multiLevelType), over IsSimple and IsHybrid (the LSTF's fSimpleList and fHybrid).
		/// </summary>
		public ListLevelsType ListLevelsType
		{
			get
			{
				if (m_isHybrid)
				{
					return ListLevelsType.HybridMultiLevel;
				}
				return m_isSimple ? ListLevelsType.SingleLevel : ListLevelsType.MultiLevel;
			}
			set
			{
				m_isSimple = value == ListLevelsType.SingleLevel;
				m_isHybrid = value == ListLevelsType.HybridMultiLevel;
			}
		}

		/// <summary>
		/// The list's template code (LSTF tplc, w:tmpl).
		/// </summary>
		internal int TemplateCode { get; set; }

		/// <summary>
		/// The list's id (LSTF lsid, w:nsid).
		/// </summary>
		internal int ListDefId { get; set; }

		/// <summary>
		/// The numbering style this list defines (w:styleLink), by name.
		/// </summary>
		internal string StyleLink { get; set; }

		/// <summary>
		/// True for the list of a built-in style; the docx writer then names the owner paragraph's style.
		/// </summary>
		internal bool IsBuiltInStyle { get; set; }

		/// <summary>
		/// A copy of the list with copies of its levels, in the same document.
		/// </summary>
		public object Clone()
		{
			ListStyle copy = new ListStyle(Document);
			copy.m_name = m_name;
			copy.m_baseListStyleName = m_baseListStyleName;
			copy.m_listType = m_listType;
			copy.m_isSimple = m_isSimple;
			copy.m_isHybrid = m_isHybrid;
			copy.ListStyleId = ListStyleId;
			copy.TemplateCode = TemplateCode;
			copy.ListDefId = ListDefId;
			copy.StyleLink = StyleLink;
			copy.IsBuiltInStyle = IsBuiltInStyle;
			foreach (ListLevel level in m_levels)
			{
				copy.m_levels.Add(level.Clone(copy));
			}
			return copy;
		}

		/// <summary>
		/// The level for <paramref name="levelNumber" />, or the last level when the list has fewer.
		/// </summary>
		public ListLevel GetNearLevel(int levelNumber)
		{
			if (m_levels.Count == 0)
			{
				return null;
			}
			if (levelNumber < 0)
			{
				levelNumber = 0;
			}
			return m_levels[levelNumber < m_levels.Count ? levelNumber : m_levels.Count - 1];
		}
	}
}
