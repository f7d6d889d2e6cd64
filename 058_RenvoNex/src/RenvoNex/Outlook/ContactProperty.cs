/*
 * Calendar property named CONTACT whose value is a plain string; the parameter-list constructor
 * passes the parameters to the base, and SetValue and GetValue store and return the text
 * unchanged.
 */
namespace RenvoNex.Outlook
{
	internal class ContactProperty : CalendarProperty, IPostalCode
	{
		public ContactProperty() : base("CONTACT")
		{
		}

		public ContactProperty(string value) : base("CONTACT")
		{
			this.SetValue(value);
		}

		public ContactProperty(NamedNodeList parameters, string value) : base("CONTACT", parameters)
		{
			this.SetValue(value);
		}

		protected internal override void SetValue(string value)
		{
			this.contact = value;
		}

		protected internal override string GetValue()
		{
			return this.contact;
		}

		private string contact;
	}
}
