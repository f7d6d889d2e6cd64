/*
 * Calendar property named DESCRIPTION holding free text; the constructors optionally take
 * parameters for the base and a value, which SetValue stores without change and GetValue returns
 * as is.
 */
namespace RenvoNex.Outlook
{
	internal class DescriptionProperty : CalendarProperty, IPostalCode
	{
		public DescriptionProperty() : base("DESCRIPTION")
		{
		}

		public DescriptionProperty(string value) : base("DESCRIPTION")
		{
			this.SetValue(value);
		}

		public DescriptionProperty(NamedNodeList parameters, string value) : base("DESCRIPTION", parameters)
		{
			this.SetValue(value);
		}

		protected internal override void SetValue(string value)
		{
			this.description = value;
		}

		protected internal override string GetValue()
		{
			return this.description;
		}

		private string description;
	}
}
