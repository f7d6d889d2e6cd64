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
