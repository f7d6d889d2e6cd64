/*
 * Exposes an XFA field as a double, parsed from the form string on first read and written back as
 * text on every set.
 */
namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA double field.
    /// </summary>
    public class XfaDoubleField : XfaField
    {
        private double value;
        public XfaDoubleField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }
        public double Value
        {
            get
            {
                if (this.isLoaded == false)
                {
                    // When the stored string is null or not a number, TryParse leaves 0 in value,
                    // so a blank field reads as 0.
                    double.TryParse(this.XfaForm[this.Name], out this.value);
                    this.isLoaded = true;
                }
                return this.value;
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
