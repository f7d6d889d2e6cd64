/*
 * Pairs a property's group, id, name and value type, and maps that type to a default value.
 */
using System;

using RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties;

/// <summary>
/// Describes a supported document property.
/// </summary>
internal class DocumentProperty
{
	internal PropertyGroup Group;
	internal int Id;
	internal string Name;
	internal SsPropertyType Type;

	internal DocumentProperty(PropertyGroup group, int id, string name, SsPropertyType type)
	{
		Group = group;
		Id = id;
		Name = name;
		Type = type;
	}

	/// <summary>
	/// Gets the default value for the property type.
	/// </summary>
	internal object DefaultValue
	{
		get
		{
			switch (Type)
			{
				case SsPropertyType.Boolean:
					return false;
				case SsPropertyType.DateTime:
					return DateTime.MinValue;
				case SsPropertyType.Double:
					// Double and Number box different types: 0d is a double and 0 an int, which
					// matters to any caller that unboxes the result.
					return 0d;
				case SsPropertyType.Number:
					return 0;
				case SsPropertyType.String:
					return string.Empty;
				case SsPropertyType.Other:
					return null;
			}

			// Any type without a case above ends here with an ArgumentException.
			throw new ArgumentException("None property type.");
		}
	}
}
