/*
 * Groups an item list with three coordinate sets and copies them from another instance.
 */
using System.Collections;


internal class SeriesFormat
{
	internal ArrayList Items;

	internal Coordinates Header;

	internal Coordinates Values;

	internal Coordinates Labels;

	/// <summary>
	/// Null members of other are skipped and keep this instance's values; Items gets a new list of
	/// the same element references, while each Coordinates is cloned.
	/// </summary>
	internal void CopyFrom(SeriesFormat other)
	{
		if (other.Items != null)
		{
			Items = new ArrayList();
			Items.AddRange(other.Items);
		}

		if (other.Header != null)
		{
			Header = new Coordinates();
			Header.CopyFrom(other.Header);
		}

		if (other.Values != null)
		{
			Values = new Coordinates();
			Values.CopyFrom(other.Values);
		}

		if (other.Labels != null)
		{
			Labels = new Coordinates();
			Labels.CopyFrom(other.Labels);
		}
	}
}
