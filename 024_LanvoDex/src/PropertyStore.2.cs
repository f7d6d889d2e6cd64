/*
 * Stores named values in a dictionary. Every access first checks the name against the NameIndex2
 * exposed by Index, via ahti, and calls CodedException.Throw with NotFound when that check fails.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;

internal class PropertyStore
{
	private readonly NameIndex2 children;

	private Dictionary<string, object> attributes;

	internal PropertyStore()
	{
		this.children = new NameIndex2();
		this.attributes = new Dictionary<string, object>();
	}

	public void SetValue(string name, object value)
	{
		if (!this.Index.ahti(name)) {
			CodedException.Throw(ExceptionCode.NotFound);
		}
		// ValidateValue returns true for any name that passes the index check.
		if (!this.ValidateValue(name, value)) {
			CodedException.Throw(ExceptionCode.NotSupported);
		}
		this.attributes[name] = value;
	}

	public object GetValue(string name)
	{
		if (!this.Index.ahti(name)) {
			CodedException.Throw(ExceptionCode.NotFound);
		}
		// A name that is in the index but was never set is not in the dictionary, so the
		// Dictionary indexer throws KeyNotFoundException.
		return this.attributes[name];
	}

	public bool ValidateValue(string name, object value)
	{
		if (!this.Index.ahti(name)) {
			CodedException.Throw(ExceptionCode.NotFound);
		}
		return true;
	}

	public NameIndex2 Index
	{
		get
		{
			return this.children;
		}
	}
}
