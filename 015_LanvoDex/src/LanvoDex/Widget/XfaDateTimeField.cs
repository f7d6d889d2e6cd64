/*
 * An XFA date/time field whose Value is read once from the form under its name and cached, with
 * each assignment written straight back; the picture given at construction is exposed unchanged as
 * DateTimeFormats.
 */
namespace LanvoDex.Widget
{
    public class XfaDateTimeField : XfaField
    {
		private string dateTimeFormats;
		private string fieldValue;
		public XfaDateTimeField(XFAForm xfaForm, string name, string fieldType, string picture)
			: base(xfaForm, name, fieldType)
		{
			this.dateTimeFormats = picture;
		}

		public string Value
		{
			get
			{
				if (!this.isLoaded)
				{
					this.fieldValue = XfaForm[Name];
					this.isLoaded = true;
				}
				return this.fieldValue;
			}
			set
			{
				this.fieldValue = value;
				XfaForm[Name] = fieldValue;
			}
		}

		public string DateTimeFormats
		{
			get
			{
				return this.dateTimeFormats;
			}

		}
	}
}
