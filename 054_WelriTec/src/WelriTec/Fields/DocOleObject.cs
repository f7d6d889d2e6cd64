using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// An OLE object in a paragraph: the object's data, its program id and kind, and the picture that shows it.
	/// </summary>
	public partial class DocOleObject : ParagraphBase
	{
		private DocPicture m_olePicture;

		private byte[] m_nativeData;

		private string m_progId = string.Empty;

		private OleObjectType m_objectType = OleObjectType.Undefined;

		private bool m_displayAsIcon;

		private bool m_isLinked;

		private string m_linkPath;

		public DocOleObject(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.OleObject; }
		}

		/// <summary>
		/// The picture shown for the object.
		/// </summary>
		public DocPicture OlePicture
		{
			get
			{
				if (m_olePicture == null)
				{
					m_olePicture = new DocPicture(Document);
					m_olePicture.SetOwner(this);
				}
				return m_olePicture;
			}
		}

		public void SetOlePicture(DocPicture picture)
		{
			m_olePicture = picture;
			picture.SetOwner(this);
		}

		/// <summary>
		/// The object's own data (the file it was made from, for an embedded package).
		/// </summary>
		public byte[] NativeData
		{
			get { return m_nativeData; }
			set { m_nativeData = value; }
		}

		/// <summary>
		/// The program id (the readers test OleObjectType right after setting it: the kind follows from it).
		/// </summary>
		public string ProgId
		{
			get { return m_progId; }
			set { m_progId = value ?? string.Empty; m_objectType = OleObjectMapper.ParseOleObjectType(m_progId); }
		}

		/// <summary>
		/// The program id again, under the name the readers and writers of every format use.
		/// </summary>
		public string ObjectType
		{
			get { return ProgId; }
			set { ProgId = value; }
		}

		/// <summary>
		/// Name of the object's storage in the document's object pool (or of its embedding part).
		/// </summary>
		internal string OleStorageName { get; set; }

		internal OleObjectType OleObjectType
		{
			get { return m_objectType; }
			set { m_objectType = value; }
		}

		public bool DisplayAsIcon
		{
			get { return m_displayAsIcon; }
			set { m_displayAsIcon = value; }
		}

		public bool IsLinked
		{
			get { return m_isLinked; }
			set { m_isLinked = value; }
		}

		/// <summary>
		/// Embedded or linked, as IsLinked says.
		/// </summary>
		internal OleLinkType LinkType
		{
			get { return m_isLinked ? OleLinkType.Link : OleLinkType.Embed; }
			set { m_isLinked = value == OleLinkType.Link; }
		}

		internal void SetLinkType(OleLinkType linkType)
		{
			LinkType = linkType;
		}

		/// <summary>
		/// The linked file, for a linked object.
		/// </summary>
		public string LinkPath
		{
			get { return m_linkPath; }
			set { m_linkPath = value; }
		}
	}
}
