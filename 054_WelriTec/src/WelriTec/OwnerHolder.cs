namespace WelriTec
{
	/// <summary>
	/// Base of everything that belongs to a document: keeps the document and the object it hangs on.
	/// </summary>
	public class OwnerHolder
	{
		private Document m_doc;

		private OwnerHolder m_owner;

		internal OwnerHolder()
		{
		}

		internal OwnerHolder(Document doc)
			: this(doc, null)
		{
		}

		internal OwnerHolder(OwnerHolder owner)
			: this(owner != null ? owner.Document : null, owner)
		{
		}

		internal OwnerHolder(Document doc, OwnerHolder owner)
		{
			m_doc = doc;
			m_owner = owner;
		}

		/// <summary>
		/// The document this object belongs to; a document is its own document.
		/// </summary>
		public Document Document
		{
			get
			{
				if (m_doc != null)
				{
					return m_doc;
				}
				if (m_owner != null && m_owner != this)
				{
					return m_owner.Document;
				}
				return this as Document;
			}
		}

		internal OwnerHolder OwnerBase
		{
			get { return m_owner; }
		}

		internal void SetOwner(OwnerHolder owner)
		{
			m_owner = owner;
			if (owner != null && owner.Document != null)
			{
				m_doc = owner.Document;
			}
		}

		internal void SetOwner(Document doc, OwnerHolder owner)
		{
			m_doc = doc;
			m_owner = owner;
		}

		internal void ᜀ(OwnerHolder owner)
		{
			SetOwner(owner);
		}

		/// <summary>
		/// Moves a clone into <paramref name="doc" /> under <paramref name="nextOwner" />; subclasses carry their
		/// own links (styles, lists, pictures) across.
		/// </summary>
		internal virtual void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
		{
			m_doc = doc;
			if (nextOwner != null)
			{
				m_owner = nextOwner;
			}
		}

		internal virtual void Close()
		{
			m_owner = null;
		}
	}
}
