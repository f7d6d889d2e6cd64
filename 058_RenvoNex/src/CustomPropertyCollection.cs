/*
 * Adds user-defined properties of string, integer, date, boolean or double value. Each new
 * property is passed to the base Add under the user-defined group, with an id one above the
 * highest id already held.
 */
using System;

using RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties;

/// <summary>
/// User-defined document properties.
/// </summary>
internal class CustomPropertyCollection : PropertyCollectionBase
{
	private const int MaxAutomaticPropertyId = 1;

	internal CustomPropertyCollection()
	{
	}

	// Methods

	public CustomProperty AddCustom(string name, string value)
	{
		ArgumentGuard.CheckIsNullOrEmpty(name, "name");
		// Only the string overload checks its value for null, because the other value types cannot
		// be null.
		ArgumentGuard.CheckIsNull(value, "value");

		return Add(PropertyGroup.UserDefined, GetMaxOid(), name, value, false);
	}

	public CustomProperty AddCustom(string name, int value)
	{
		ArgumentGuard.CheckIsNullOrEmpty(name, "name");

		return Add(PropertyGroup.UserDefined, GetMaxOid(), name, value, false);
	}

	public CustomProperty AddCustom(string name, DateTime value)
	{
		ArgumentGuard.CheckIsNullOrEmpty(name, "name");

		return Add(PropertyGroup.UserDefined, GetMaxOid(), name, value, false);
	}

	public CustomProperty AddCustom(string name, bool value)
	{
		ArgumentGuard.CheckIsNullOrEmpty(name, "name");

		return Add(PropertyGroup.UserDefined, GetMaxOid(), name, value, false);
	}

	public CustomProperty AddCustom(string name, double value)
	{
		ArgumentGuard.CheckIsNullOrEmpty(name, "name");

		return Add(PropertyGroup.UserDefined, GetMaxOid(), name, value, false);
	}

	/// <summary>
	/// Returns one more than the largest Oid present, with a floor of 1, so an empty collection
	/// yields 2 and Oids 2 and 5 yield 6; each call scans the whole collection.
	/// </summary>
	private int GetMaxOid()
	{
		int oid = 1;
		foreach (CustomProperty property in this)
			oid = Math.Max(oid, property.Oid);

		return ++oid;
	}
}
