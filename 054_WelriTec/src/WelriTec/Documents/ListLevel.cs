using WelriTec.Documents.XML;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// One level of a list: its number pattern and text, where the number and the text stand, and the formats of
	/// the number and of the paragraph. Positions are in points.
	/// </summary>
	public partial class ListLevel : DocumentSerializable
	{
		private ListPatternType m_patternType = ListPatternType.Arabic;
		private int m_startAt = 1;
		private string m_numberPrefix = string.Empty;
		private string m_numberSufix = string.Empty;
		private string m_bulletCharacter = string.Empty;
		private string m_levelText;
		private ListNumberAlignment m_numberAlignment = ListNumberAlignment.Left;
		private FollowCharacterType m_followCharacter = FollowCharacterType.Tab;
		private int m_levelNumber;
		private float m_numberPosition;
		private float m_textPosition;
		private float m_tabSpaceAfter;
		private string m_paraStyleName;
		private bool m_noRestartByHigher;
		private bool m_isLegalStyleNumbering;
		private bool m_usePrevLevelPattern;
		private bool m_word6Legacy;
		private int m_legacySpace;
		private int m_legacyIndent;
		private CharacterFormat m_characterFormat;
		private ParagraphFormat m_paragraphFormat;
		private WelriTec.Fields.DocPicture m_picBullet;
		private short m_picBulletId;
		private bool m_isEmptyPicture;

		public ListLevel(ListStyle listStyle)
			: base(listStyle != null ? listStyle.Document : null, listStyle)
		{
		}

		/// <summary>
		/// A level of no list yet: the list readers build it from a list table and then put it in its list.
		/// </summary>
		internal ListLevel(Document doc)
			: base(doc)
		{
		}

		internal ListStyle OwnerListStyle
		{
			get { return OwnerBase as ListStyle; }
		}

		/// <summary>
		/// A copy of the level, with copies of its number and paragraph formats, for the list <paramref name="owner" />.
		/// </summary>
		internal ListLevel Clone(ListStyle owner)
		{
			ListLevel copy = (ListLevel)MemberwiseClone();
			copy.SetOwner(owner);
			if (m_characterFormat != null)
			{
				copy.m_characterFormat = (CharacterFormat)m_characterFormat.Clone();
				copy.m_characterFormat.SetOwner(copy);
			}
			if (m_paragraphFormat != null)
			{
				copy.m_paragraphFormat = (ParagraphFormat)m_paragraphFormat.Clone();
				copy.m_paragraphFormat.SetOwner(copy);
			}
			return copy;
		}

		public ListPatternType PatternType
		{
			get { return m_patternType; }
			set { m_patternType = value; }
		}

		public int StartAt
		{
			get { return m_startAt; }
			set { m_startAt = value; }
		}

		/// <summary>
		/// Text before the number, e.g. "(" in "(1)".
		/// </summary>
		public string NumberPrefix
		{
			get { return m_numberPrefix; }
			set { m_numberPrefix = value ?? string.Empty; }
		}

		/// <summary>
		/// Text after the number, e.g. ")" in "(1)".
		/// </summary>
		public string NumberSufix
		{
			get { return m_numberSufix; }
			set { m_numberSufix = value ?? string.Empty; }
		}

		public string BulletCharacter
		{
			get { return m_bulletCharacter; }
			set { m_bulletCharacter = value ?? string.Empty; }
		}

		/// <summary>
		/// The number text as stored in the file (placeholders %1..%9 for the level numbers).
		/// </summary>
		public string LevelText
		{
			get { return m_levelText; }
			set { m_levelText = value; }
		}

		/// <summary>
		/// True when the level shows no number text; setting it empties the level text (clearing it unsets an empty one).
		/// </summary>
		public bool NoLevelText
		{
			get { return m_levelText != null && m_levelText.Length == 0; }
			set
			{
				if (value)
				{
					m_levelText = string.Empty;
				}
				else if (m_levelText != null && m_levelText.Length == 0)
				{
					m_levelText = null;
				}
			}
		}

		public ListNumberAlignment NumberAlignment
		{
			get { return m_numberAlignment; }
			set { m_numberAlignment = value; }
		}

		public FollowCharacterType FollowCharacter
		{
			get { return m_followCharacter; }
			set { m_followCharacter = value; }
		}

		/// <summary>
		/// Index of this level in its list (0 to 8).
		/// </summary>
		public int LevelNumber
		{
			get { return m_levelNumber; }
			set { m_levelNumber = value; }
		}

		public float NumberPosition
		{
			get { return m_numberPosition; }
			set { m_numberPosition = value; }
		}

		public float TextPosition
		{
			get { return m_textPosition; }
			set { m_textPosition = value; }
		}

		public float TabSpaceAfter
		{
			get { return m_tabSpaceAfter; }
			set { m_tabSpaceAfter = value; }
		}

		/// <summary>
		/// The paragraph style linked to this level.
		/// </summary>
		public string ParaStyleName
		{
			get { return m_paraStyleName; }
			set { m_paraStyleName = value; }
		}

		/// <summary>
		/// True when a higher level does not restart the numbering of this one.
		/// </summary>
		public bool NoRestartByHigher
		{
			get { return m_noRestartByHigher; }
			set { m_noRestartByHigher = value; }
		}

		/// <summary>
		/// True when the level text holds no level placeholder (the level readers set it when they find none).
		/// </summary>
		internal bool NoPlaceholder { get; set; }

		/// <summary>
		/// True when the numbers of higher levels are shown in arabic digits (legal numbering).
		/// </summary>
		public bool IsLegalStyleNumbering
		{
			get { return m_isLegalStyleNumbering; }
			set { m_isLegalStyleNumbering = value; }
		}

		public bool UsePrevLevelPattern
		{
			get { return m_usePrevLevelPattern; }
			set { m_usePrevLevelPattern = value; }
		}

		public bool Word6Legacy
		{
			get { return m_word6Legacy; }
			set { m_word6Legacy = value; }
		}

		public int LegacySpace
		{
			get { return m_legacySpace; }
			set { m_legacySpace = value; }
		}

		public int LegacyIndent
		{
			get { return m_legacyIndent; }
			set { m_legacyIndent = value; }
		}

		/// <summary>
		/// The picture shown as the bullet, or null.
		/// </summary>
		public WelriTec.Fields.DocPicture PicBullet
		{
			get { return m_picBullet; }
			set { m_picBullet = value; }
		}

		/// <summary>
		/// Index of the picture bullet in the document's list of picture bullets.
		/// </summary>
		internal short PicBulletId
		{
			get { return m_picBulletId; }
			set { m_picBulletId = value; }
		}

		/// <summary>
		/// True when the level has a picture bullet whose picture is empty.
		/// </summary>
		internal bool IsEmptyPicture
		{
			get { return m_isEmptyPicture; }
			set { m_isEmptyPicture = value; }
		}

		internal bool HasPictureBullet
		{
			get { return m_picBullet != null; }
		}

		/// <summary>
		/// The format of the number.
		/// </summary>
		public CharacterFormat CharacterFormat
		{
			get
			{
				if (m_characterFormat == null)
				{
					m_characterFormat = new CharacterFormat(Document);
					m_characterFormat.SetOwner(this);
				}
				return m_characterFormat;
			}
		}

		/// <summary>
		/// The indents of the paragraphs at this level.
		/// </summary>
		public ParagraphFormat ParagraphFormat
		{
			get
			{
				if (m_paragraphFormat == null)
				{
					m_paragraphFormat = new ParagraphFormat(Document);
					m_paragraphFormat.SetOwner(this);
				}
				return m_paragraphFormat;
			}
		}
	}
}
