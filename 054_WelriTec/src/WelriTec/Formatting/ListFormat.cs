using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The list a paragraph (or paragraph style) belongs to: the list style by name and the level in it.
	/// </summary>
	public partial class ListFormat : WordAttrCollection
	{
		internal const int ListLevelNumberKey = 0;
		internal const int ListTypeKey = 1;
		internal const int CustomStyleNameKey = 2;
		internal const int LFOStyleNameKey = 3;
		internal const int IsEmptyListKey = 4;
		internal const int IsRestartNumberingKey = 5;
		internal const int NewStyleNameKey = 6;
		internal const int NewLfoStyleNameKey = 7;
		internal const int NewListLevelNumberKey = 8;

		public ListFormat(Document doc)
			: base(doc)
		{
		}

		public ListFormat(Paragraph owner)
			: base(owner.Document)
		{
			SetOwner(owner);
		}

		internal Paragraph OwnerParagraph
		{
			get { return OwnerBase as Paragraph; }
		}

		/// <summary>
		/// Level of the paragraph in its list (0 to 8).
		/// </summary>
		public int ListLevelNumber
		{
			get { return (int)this[ListLevelNumberKey]; }
			set { this[ListLevelNumberKey] = value; }
		}

		public ListType ListType
		{
			get { return (ListType)this[ListTypeKey]; }
			set { this[ListTypeKey] = value; }
		}

		/// <summary>
		/// Name of the list style applied.
		/// </summary>
		public string CustomStyleName
		{
			get { return (string)this[CustomStyleNameKey]; }
			set { this[CustomStyleNameKey] = value; }
		}

		/// <summary>
		/// Name of the list override applied, if any.
		/// </summary>
		public string LFOStyleName
		{
			get { return (string)this[LFOStyleNameKey]; }
			set { this[LFOStyleNameKey] = value; }
		}

		/// <summary>
		/// True when the paragraph was taken out of a list it would inherit from its style.
		/// </summary>
		public bool IsEmptyList
		{
			get { return (bool)this[IsEmptyListKey]; }
			set { this[IsEmptyListKey] = value; }
		}

		public bool IsRestartNumbering
		{
			get { return (bool)this[IsRestartNumberingKey]; }
			set { this[IsRestartNumberingKey] = value; }
		}

		/// <summary>
		/// The applied list style, found by name in the document; null when none is applied.
		/// </summary>
		public ListStyle CurrentListStyle
		{
			get
			{
				string name = CustomStyleName;
				if (string.IsNullOrEmpty(name) || Document == null)
				{
					return null;
				}
				return Document.ListStyles.FindByName(name);
			}
		}

		/// <summary>
		/// The level of the applied list style the paragraph is at.
		/// </summary>
		public ListLevel CurrentListLevel
		{
			get
			{
				ListStyle style = CurrentListStyle;
				return style != null ? style.GetNearLevel(ListLevelNumber) : null;
			}
		}

		/// <summary>
		/// Puts the paragraph in the list style named <paramref name="styleName" />.
		/// </summary>
		public void ApplyStyle(string styleName)
		{
			CustomStyleName = styleName;
			IsEmptyList = false;
			ListStyle style = CurrentListStyle;
			if (style != null)
			{
				ListType = style.ListType;
			}
		}

		/// <summary>
		/// The list style, list override and level of the paragraph's revised list (the .doc reader's second ilfo/ilvl pair).
		/// </summary>
		internal string NewStyleName
		{
			get { return (string)this[NewStyleNameKey]; }
			set { this[NewStyleNameKey] = value; }
		}

		internal string NewLfoStyleName
		{
			get { return (string)this[NewLfoStyleNameKey]; }
			set { this[NewLfoStyleNameKey] = value; }
		}

		internal int NewListLevelNumber
		{
			get { return (int)this[NewListLevelNumberKey]; }
			set { this[NewListLevelNumberKey] = value; }
		}

		/// <summary>
		/// Takes the paragraph out of its list.
		/// </summary>
		public void RemoveList()
		{
			Remove(CustomStyleNameKey);
			Remove(LFOStyleNameKey);
			Remove(ListLevelNumberKey);
			ListType = ListType.NoList;
			IsEmptyList = true;
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case ListLevelNumberKey:
				case NewListLevelNumberKey:
					return 0;
				case ListTypeKey:
					return ListType.NoList;
				case IsEmptyListKey:
				case IsRestartNumberingKey:
					return false;
			}
			return base.GetDefValue(key);
		}
	}
}
