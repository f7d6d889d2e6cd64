/*
 * Exposes an XFA field as an int, parsed from the form on first read and written back as text
 * whenever it is set.
 */
namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents an XFA int field.
    /// </summary>
    public class XfaIntField : XfaField
    {
        private int value;
        public XfaIntField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        { 
        }
        public int Value
        {
            get
            {
                if (isLoaded == false)
                {
                    // Stored text that is null, non-numeric or fractional fails TryParse and reads
                    // as 0, so "12.5" gives 0, not 12.
                    int.TryParse(XfaForm[Name], out value);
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
