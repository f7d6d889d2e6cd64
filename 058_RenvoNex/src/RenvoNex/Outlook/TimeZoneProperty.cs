/*
 * TZID calendar property holding a zone identifier string; unlike the sibling text properties it
 * does not implement IPostalCode, and it stores and returns the value unchanged.
 */
namespace RenvoNex.Outlook
{
	internal class TimeZoneProperty : CalendarProperty
	{
		public TimeZoneProperty() : base("TZID")
		{
		}

		public TimeZoneProperty(string value) : base("TZID")
		{
			this.SetValue(value);
		}

		public TimeZoneProperty(NamedNodeList parameters, string value) : base("TZID", parameters)
		{
			this.SetValue(value);
		}

		protected internal override void SetValue(string value)
		{
			this.zoneId = value;
		}

		protected internal override string GetValue()
		{
			return this.zoneId;
		}

		private string zoneId;
	}
}
