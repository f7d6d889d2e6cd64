using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// A check box form field: checked or not, its default, and its size in points.
	/// </summary>
	public class CheckBoxFormField : FormField
	{
		private bool m_checked;
		private bool m_defaultCheckBoxValue;
		private int m_checkBoxSize = 10;
		private CheckBoxSizeType m_sizeType = CheckBoxSizeType.Auto;

		public CheckBoxFormField(Document doc)
			: base(doc)
		{
			Type = FieldType.FieldFormCheckBox;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.CheckBox; }
		}

		public override FormFieldType FormFieldType
		{
			get { return FormFieldType.CheckBox; }
		}

		public bool Checked
		{
			get { return m_checked; }
			set { m_checked = value; }
		}

		public bool DefaultCheckBoxValue
		{
			get { return m_defaultCheckBoxValue; }
			set { m_defaultCheckBoxValue = value; }
		}

		/// <summary>
		/// Size of the box in points when SizeType is Exactly.
		/// </summary>
		public int CheckBoxSize
		{
			get { return m_checkBoxSize; }
			set { m_checkBoxSize = value; }
		}

		public CheckBoxSizeType SizeType
		{
			get { return m_sizeType; }
			set { m_sizeType = value; }
		}
	}
}
