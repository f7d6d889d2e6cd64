/*
 * Maps FormatAttributeEnum keys to arbitrary values in a Hashtable, exposing add, lookup, count
 * and remove by enum key.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FormatAttributeCollection
{
	private readonly Hashtable attributes = new Hashtable();

	/// <summary>
	/// Hashtable.Add throws ArgumentException when the key is already present.
	/// </summary>
	internal void Add(FormatAttributeEnum key, object value)
	{
		this.attributes.Add(key, value);
	}
	internal bool ContainsKey(FormatAttributeEnum key)
	{
		return this.attributes.ContainsKey(key);
	}
	/// <summary>
	/// A missing key yields null, as Hashtable's indexer does.
	/// </summary>
	internal object this[FormatAttributeEnum key]
	{
		get
		{
			return this.attributes[key];
		}
	}
	[SpecialName]
	internal int GetCount()
	{
		return this.attributes.Count;
	}
	/// <summary>
	/// Unlike Hashtable.Remove, a missing key throws ArgumentException.
	/// </summary>
	internal void Remove(FormatAttributeEnum key)
	{
		if (!this.ContainsKey(key))
		{
			throw new ArgumentException("");
		}
		this.attributes.Remove(key);
	}
}
