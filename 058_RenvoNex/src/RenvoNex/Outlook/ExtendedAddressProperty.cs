/*
 * Calendar property named EXTENDED-ADDRESS carrying one string value; the value-taking
 * constructors route it through the overridable SetValue, and GetValue returns exactly what was
 * stored, or null if nothing was set.
 */
namespace RenvoNex.Outlook
{
	internal class ExtendedAddressProperty : CalendarProperty, IPostalCode
	{
		public ExtendedAddressProperty() : base("EXTENDED-ADDRESS")
		{
		}

		public ExtendedAddressProperty(string value) : base("EXTENDED-ADDRESS")
		{
			this.SetValue(value);
		}

		public ExtendedAddressProperty(NamedNodeList parameters, string value) : base("EXTENDED-ADDRESS", parameters)
		{
			this.SetValue(value);
		}

		protected internal override void SetValue(string value)
		{
			this.extendedAddress = value;
		}

		protected internal override string GetValue()
		{
			return this.extendedAddress;
		}

		private string extendedAddress;
	}
}
