/*
 * An XFA text field whose Value is read from the form once and cached, with a template value as a
 * fallback.
 */
namespace LanvoDex.Widget
{
    public class XfaTextField : XfaField
    {
		private string fieldValue;
		private string templateValue;

		public XfaTextField(XFAForm xfaForm, string name, string fieldType)
			: base(xfaForm, name, fieldType)
		{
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
				if (string.IsNullOrEmpty(this.fieldValue) && !string.IsNullOrEmpty(this.templateValue))
				{
					// The fallback replaces null or empty text in the cache only; the form is not
					// written.
					this.fieldValue = this.templateValue;
				}
				return this.fieldValue;
			}
			set
			{
				this.fieldValue = value;
				XfaForm[Name] = fieldValue;
			}
		}

		internal void SetTemplateValue(string templateValue)
		{
			this.templateValue = templateValue;
		}

		internal string TemplateValue
		{
			get
			{
				return this.templateValue;
			}

		}
	}
}
