// Written from its callers (the field-code writers WordMlWriter and DocxPackageWriter.RegisterKeyword): the
// merge field's date format (\@) and number format (\#) switches, written after \b and \f (the text case (\*) is Field.TextFormat).
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class MergeField
	{
		private string m_dateFormat = string.Empty;

		private string m_numberFormat = string.Empty;


		public string DateFormat
		{
			get { return m_dateFormat; }
			set { m_dateFormat = value; }
		}

		public string NumberFormat
		{
			get { return m_numberFormat; }
			set { m_numberFormat = value; }
		}
	}
}
