namespace WelriTec.Formatting
{
	/// <summary>
	/// A format kept on its own or inside another format under a key (borders, shading, preferred widths).
	/// </summary>
	public abstract partial class WordAttrCollection : FormatBase
	{
		protected WordAttrCollection()
		{
		}

		protected WordAttrCollection(Document doc)
			: base(doc)
		{
		}

		protected WordAttrCollection(FormatBase owner, int elementID)
			: base(owner, elementID)
		{
		}

		private global::FormatRevision2 m_formatRevision;

		private bool m_isChangedFormat;

		/// <summary>
		/// The tracked formatting change (w:rPrChange, w:pPrChange, ...): the format as it was before the change, with
		/// its author and time; null when the format carries none.
		/// </summary>
		internal global::FormatRevision2 FormatRevision
		{
			get { return m_formatRevision; }
			set { m_formatRevision = value; }
		}

		/// <summary>
		/// Whether the format was changed with change tracking on (the readers set it with FormatRevision).
		/// </summary>
		internal bool IsChangedFormat
		{
			get { return m_isChangedFormat; }
			set { m_isChangedFormat = value; }
		}

		private PropertyCollection m_sprms;

		/// <summary>
		/// The format's sprm list as the binary document reader left it (null when the format did not come from one);
		/// the binary writer reads and fills it.
		/// </summary>
		internal PropertyCollection Sprms
		{
			get { return m_sprms; }
			set { m_sprms = value; }
		}

		internal bool HasFormatRevision
		{
			get { return m_formatRevision != null; }
		}
	}
}
