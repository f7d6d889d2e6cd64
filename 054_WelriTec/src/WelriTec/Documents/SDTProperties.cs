using WelriTec.Documents.XML;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// The properties of a content control: id, tag, title (alias), kind, locking and the settings of its kind.
	/// </summary>
	public class SDTProperties : DocumentSerializable
	{
		private int m_id;
		private string m_tag = string.Empty;
		private string m_alias = string.Empty;
		private SdtType m_sdtType = SdtType.RichText;
		private LockSettingsType m_lockSettings = LockSettingsType.UnLocked;
		private SdtControlProperties m_controlProperties;
		private bool m_isShowingPlaceHolder;
		private bool m_isTemporary;
		private CharacterFormat m_characterFormat;
		private bool m_repeatingSection;
		private bool m_repeatingSectionItem;
		private bool m_bibliograph;
		private DataBindingInfo m_dataBinding;
		private string m_docPart;

		internal SDTProperties(DocumentObject owner)
			: base(owner.Document, owner)
		{
		}

		public int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string Tag
		{
			get { return m_tag; }
			set { m_tag = value ?? string.Empty; }
		}

		/// <summary>
		/// The title of the content control.
		/// </summary>
		public string Alias
		{
			get { return m_alias; }
			set { m_alias = value ?? string.Empty; }
		}

		/// <summary>
		/// The kind of content control; setting control properties sets the kind they are for.
		/// </summary>
		public SdtType SDTType
		{
			get { return m_sdtType; }
			set { m_sdtType = value; }
		}

		public LockSettingsType LockSettings
		{
			get { return m_lockSettings; }
			set { m_lockSettings = value; }
		}

		public SdtControlProperties ControlProperties
		{
			get { return m_controlProperties; }
			set
			{
				m_controlProperties = value;
				if (value != null)
				{
					value.SetOwner(this);
					SdtType type = value.GetSdtType();
					if (type != SdtType.None)
					{
						m_sdtType = type;
					}
				}
			}
		}

		/// <summary>
		/// True while the control shows its placeholder text.
		/// </summary>
		public bool IsShowingPlaceHolder
		{
			get { return m_isShowingPlaceHolder; }
			set { m_isShowingPlaceHolder = value; }
		}

		/// <summary>
		/// True when the control is removed once its content is edited.
		/// </summary>
		public bool IsTemporary
		{
			get { return m_isTemporary; }
			set { m_isTemporary = value; }
		}

		/// <summary>
		/// True for a repeating section control (w15:repeatingSection).
		/// </summary>
		public bool RepeatingSection
		{
			get { return m_repeatingSection; }
			set { m_repeatingSection = value; }
		}

		/// <summary>
		/// True for one item of a repeating section (w15:repeatingSectionItem).
		/// </summary>
		public bool RepeatingSectionItem
		{
			get { return m_repeatingSectionItem; }
			set { m_repeatingSectionItem = value; }
		}

		/// <summary>
		/// True when the control holds a bibliography (w:bibliography).
		/// </summary>
		public bool Bibliograph
		{
			get { return m_bibliograph; }
			set { m_bibliograph = value; }
		}

		/// <summary>
		/// The custom XML element the control's content is bound to, or null.
		/// </summary>
		public DataBindingInfo DataBinding
		{
			get { return m_dataBinding; }
			set { m_dataBinding = value; }
		}

		/// <summary>
		/// The building block the control's placeholder text comes from.
		/// </summary>
		public string DocPart
		{
			get { return m_docPart; }
			set { m_docPart = value; }
		}

		/// <summary>
		/// The format of the text typed into the control.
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
	}
}
