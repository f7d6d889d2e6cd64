/*
 * An XFA numeric field read once as a double and cached; text that fails to parse yields 0, and
 * assignments are written back as their string form.
 */
namespace LanvoDex.Widget
{
    public class XfaDoubleField : XfaField
    {
		private double fieldValue;
		public XfaDoubleField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

		public double Value
		{
			get
			{
				if (!this.isLoaded)
				{
					double.TryParse(XfaForm[Name], out this.fieldValue);
					this.isLoaded = true;
				}
				return this.fieldValue;
			}
			set
			{
				this.fieldValue = value;
				XfaForm[Name] = fieldValue.ToString();
			}
		}        
    }
}
