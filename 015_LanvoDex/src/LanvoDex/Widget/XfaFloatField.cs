/*
 * An XFA numeric field read once as a float and cached; text that fails to parse yields 0, and
 * assignments are written back as their string form.
 */
namespace LanvoDex.Widget
{
    public class XfaFloatField : XfaField
    {
        private float fieldValue;
        public XfaFloatField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

		public float Value
		{
			get
			{
				if (!this.isLoaded)
				{
					float.TryParse(XfaForm[Name], out this.fieldValue);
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
