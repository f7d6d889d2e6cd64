/*
 * Keeps one data-label accessor per series index, and every accessor created here shares the
 * single defaults object.
 */
using System;
using System.Collections;

internal class ItemRegistry
{
	private readonly DataLabelDefaults defaults = new DataLabelDefaults();
	private readonly Hashtable labels = new Hashtable();
	private ElementConfig format = null;

	internal DataLabelDefaults Provider()
	{
		return defaults;
	}

	public ElementConfig Format()
	{
		if (format == null)
			format = new ElementConfig();

		return format;
	}

	/// <summary>
	/// Replaces any accessor already stored under the same index.
	/// </summary>
	internal void Register(DataLabelAccessor value)
	{
		labels[value.Index] = value;
	}

	/// <summary>
	/// A new accessor is stored at once, so later calls return the same instance.
	/// </summary>
	internal DataLabelAccessor GetOrCreate(int serIdx)
	{
		if (labels[serIdx]==null)
		{
			DataLabelAccessor label;
			label = new DataLabelAccessor(defaults);
			label.Index = serIdx;
			labels[serIdx] = label;
		}
		
		return (DataLabelAccessor)labels[serIdx];
	}
}
