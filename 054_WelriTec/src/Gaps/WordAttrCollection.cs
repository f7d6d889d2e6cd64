namespace WelriTec.Formatting
{
	/// <summary>
	/// A format kept on its own or inside another format under a key (borders, shading, preferred widths).
	/// </summary>
	public abstract class WordAttrCollection : FormatBase
	{
		protected WordAttrCollection()
		{
		}

		protected WordAttrCollection(Document doc)
			: base(doc)
		{
		}

		protected WordAttrCollection(FormatBase owner, int elementID)
			: base(owner, elementID)
		{
		}
	}
}
