/*
 * Exposes an XFA field as a float, read from the form string on first access and stored back with
 * float.ToString on each set.
 */
namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA Float field.
    /// </summary>
    public class XfaFloatField : XfaField
    {
        private float value;
        public XfaFloatField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }
        public float Value
        {
            get
            {
                if (isLoaded == false)
                {
                    // TryParse writes its default on failure, so a null or unparsable stored
                    // string yields 0.
                    float.TryParse(XfaForm[Name], out value);
                    isLoaded = true;
                }
                return value;
            }
            set
            {
                this.value = value;
                this.XfaForm[this.Name] = this.value.ToString();
                return;
            }
        }
    }
}
