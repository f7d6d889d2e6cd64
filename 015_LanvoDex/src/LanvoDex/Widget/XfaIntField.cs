/*
 * An XFA numeric field read once as an int and cached; text that fails to parse, including
 * decimals, yields 0, and assignments are written back as text.
 */
namespace LanvoDex.Widget
{
    public class XfaIntField : XfaField
    {
		private int fieldValue;
		public XfaIntField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

		public int Value
		{
			get
			{
				if (!this.isLoaded)
				{
					int.TryParse(XfaForm[Name], out this.fieldValue);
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
