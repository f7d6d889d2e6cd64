using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// A text input form field: its kind (text, number, date, ...), default text, format and maximum length.
	/// </summary>
	public partial class TextFormField : FormField
	{
		private TextFormFieldType m_textFieldType = TextFormFieldType.RegularText;
		private string m_defaultText = string.Empty;
		private string m_stringFormat = string.Empty;
		private int m_maximumLength;
		private TextRange m_textRange;

		public TextFormField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldFormTextInput;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TextFormField; }
		}

		public override FormFieldType FormFieldType
		{
			get { return FormFieldType.TextInput; }
		}

		public TextFormFieldType TextFieldType
		{
			get { return m_textFieldType; }
			set { m_textFieldType = value; }
		}

		public string DefaultText
		{
			get { return m_defaultText; }
			set { m_defaultText = value ?? string.Empty; }
		}

		/// <summary>
		/// Number or date format of the field.
		/// </summary>
		public string StringFormat
		{
			get { return m_stringFormat; }
			set { m_stringFormat = value ?? string.Empty; }
		}

		/// <summary>
		/// Longest text the field takes; 0 for no limit.
		/// </summary>
		public int MaximumLength
		{
			get { return m_maximumLength; }
			set { m_maximumLength = value; }
		}

		/// <summary>
		/// The text range that shows the field's value.
		/// </summary>
		public TextRange TextRange
		{
			get
			{
				if (m_textRange == null)
				{
					m_textRange = new TextRange(Document);
					m_textRange.Text = Text;
				}
				return m_textRange;
			}
			set { m_textRange = value; }
		}
	}
}
