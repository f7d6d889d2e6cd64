	/// <summary>
	/// Holds one string, read and replaced through the two Value overloads.
	/// </summary>
	internal class TextHolder2
	{
		private string value;

		public string Value()
		{
			return value;
		}

		public void Value(string text)
		{
			value = text;
		}
	}
