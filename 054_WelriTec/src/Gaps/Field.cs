using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A field: its kind, its code (the instruction between the field start and the separator), its result
	/// text and the marks that close it.
	/// </summary>
	public class Field : TextRange, IField
	{
		private FieldType m_type = FieldType.FieldUnknown;

		private string m_code = string.Empty;

		private string m_formattingString = string.Empty;

		private bool m_isLocked;

		private FieldMark m_separator;

		private FieldMark m_end;

		private int m_sourceFieldType = (int)FieldType.FieldUnknown;

		public Field(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Field; }
		}

		public FieldType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		/// <summary>
		/// The field instruction, e.g. "MERGEFIELD Name \* MERGEFORMAT".
		/// </summary>
		public string Code
		{
			get { return m_code; }
			set { m_code = value ?? string.Empty; }
		}

		/// <summary>
		/// The switches of the field code that format the result (\* and \@).
		/// </summary>
		public string FormattingString
		{
			get { return m_formattingString; }
			set { m_formattingString = value ?? string.Empty; }
		}

		/// <summary>
		/// The result of the field.
		/// </summary>
		public string Value
		{
			get { return Text; }
		}

		/// <summary>
		/// True when the result is not to be updated.
		/// </summary>
		public bool IsLocked
		{
			get { return m_isLocked; }
			set { m_isLocked = value; }
		}

		public FieldMark Separator
		{
			get { return m_separator; }
			set { m_separator = value; }
		}

		public FieldMark End
		{
			get { return m_end; }
			set { m_end = value; }
		}

		/// <summary>
		/// Set by the readers while the items of the field (code and result) are being gathered, until its end mark.
		/// </summary>
		internal bool IsFieldRange { get; set; }

		/// <summary>
		/// The field type code (flt) a binary reader found for a field whose kind is unknown here; the .doc writers
		/// put it back in the field begin character so the code survives a round trip.
		/// </summary>
		internal int SourceFieldType
		{
			get { return m_sourceFieldType; }
			set { m_sourceFieldType = value; }
		}
	}
}
