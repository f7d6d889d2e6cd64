		/// <summary>
		/// Each CreateLayout call returns a new PlainLayoutFactory instance.
		/// </summary>
		internal class PlainLayoutFactory : ChildItem
		{
			public override ColorItem CreateLayout()
			{
				return new PlainLayoutFactory();
			}
		}
