/*
 * Keeps styles in a mu collection, added under their integer identifier and readable either by
 * StyleIdentifier or by position.
 */
using WelriTec.Documents;

internal class StyleTable
{
	internal StyleTable Clone()
	{
		StyleTable table = (StyleTable)MemberwiseClone();
		// MemberwiseClone alone would leave both tables sharing one mu, so the clone gets its own
		// collection.
		table.styles = new mu();
		for (int i = 0; i < styles.ᜆ(); i++)
		{
			sprᱪ style = (sprᱪ)styles.ᜁ(i);
			table.styles.ᜂ(styles.ᜅ(i), style.ᜁ());
		}
		return table;
	}

	internal void Add(sprᱪ style)
	{
		styles.ᜁ((int)style.ᜄ(), style);
	}

	internal void Clear()
	{
		styles.ᜃ();
	}

	internal sprᱪ this[StyleIdentifier identifier]
	{
		get
		{
			return (sprᱪ)styles.ᜇ((int)identifier);
		}
	}

	internal sprᱪ this[int index]
	{
		get
		{
			return (sprᱪ)styles.ᜁ(index);
		}
	}

	internal int Count
	{
		get
		{
			return styles.ᜆ();
		}
	}

	private mu styles = new mu();
}
