/*
 * Base for the XFA field wrappers: holds the form, field name and type, while subclasses use the
 * name as the key for form reads and writes and set isLoaded once a value is cached.
 */
namespace LanvoDex.Widget
{
    public class XfaField
    {
		private XFAForm xfaForm;
		private string name;
		private string fieldType;
		internal bool isLoaded;

		public XfaField(XFAForm xfaForm, string name, string fileType)
		{
			this.xfaForm = xfaForm;
			this.name = name;
			this.fieldType = fileType;
		}

		public string Name
		{
			get
			{
				return this.name;
			}

		}

		public XFAForm XfaForm
		{
			get
			{
				return this.xfaForm;
			}

		}

		/// <summary>
		/// Gets the type of field.
		/// </summary>
		public string FieldType
		{
			get
			{
				return this.fieldType;
			}

		}
	}
}
