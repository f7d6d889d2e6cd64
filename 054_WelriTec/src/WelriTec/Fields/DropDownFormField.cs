using WelriTec.Collections;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// A drop-down form field: its entries and the one selected.
	/// </summary>
	public class DropDownFormField : FormField
	{
		private readonly DropDownCollection m_dropDownItems = new DropDownCollection();

		private int m_dropDownSelectedIndex;

		private int m_defaultDropDownValue;

		public DropDownFormField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldFormDropDown;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.DropDownFormField; }
		}

		public override FormFieldType FormFieldType
		{
			get { return FormFieldType.DropDown; }
		}

		public DropDownCollection DropDownItems
		{
			get { return m_dropDownItems; }
		}

		public int DropDownSelectedIndex
		{
			get { return m_dropDownSelectedIndex; }
			set { m_dropDownSelectedIndex = value; }
		}

		/// <summary>
		/// Index of the entry selected by default.
		/// </summary>
		public int DefaultDropDownValue
		{
			get { return m_defaultDropDownValue; }
			set { m_defaultDropDownValue = value; }
		}

		/// <summary>
		/// Text of the selected entry, or empty.
		/// </summary>
		public string DropDownValue
		{
			get
			{
				return m_dropDownSelectedIndex >= 0 && m_dropDownSelectedIndex < m_dropDownItems.Count
					? m_dropDownItems[m_dropDownSelectedIndex].Text
					: string.Empty;
			}
		}
	}
}
