/*
 * Wraps an XFA barcode field: Value is read from the form under the field name once and cached,
 * and each assignment is trimmed to a positive Length before being written back. StartChar and
 * EndChar stay in memory only.
 */
namespace LanvoDex.Widget
{
    public class XfaBarcodeField : XfaField
    {
		private int length;
		private string fieldValue;
		private char startChar;
        private char endChar;
		public XfaBarcodeField(XFAForm xfaForm, string name, string fieldType)
            : base(xfaForm, name, fieldType)
        {
        }

		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				this.length = value;
			}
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
				// Example: Length 5 turns "ABCDEFG" into "ABCDE"; a Length of 0 disables the cap.
				if (length > 0 && fieldValue.Length > length)
				{
					this.fieldValue = fieldValue.Substring(0, length);
				}
				XfaForm[Name] = fieldValue.ToString();
			}
		}

		public char StartChar
		{
			get
			{
				return this.startChar;
			}
			set
			{
				this.startChar = value;
			}
		}

        public char EndChar
        {
            get
            {
                return this.endChar;
            }
            set
            {
                this.endChar = value;
            }
        }
	}
}
