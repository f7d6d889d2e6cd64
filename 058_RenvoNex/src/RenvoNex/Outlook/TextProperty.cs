/*
 * General string-valued calendar property whose name the caller supplies, unlike the fixed-name
 * property classes; the value is stored and returned unchanged.
 */
namespace RenvoNex.Outlook
{
	internal class TextProperty : CalendarProperty, IPostalCode
	{
		public TextProperty(string name) : base(name)
		{
		}

		public TextProperty(string name, string value) : base(name)
		{
			this.SetValue(value);
		}

		public TextProperty(string name, NamedNodeList parameters, string value) : base(name, parameters)
		{
			this.SetValue(value);
		}

		protected internal override void SetValue(string value)
		{
			this.value = value;
		}

		protected internal override string GetValue()
		{
			return this.value;
		}

		private string value;
	}
}
