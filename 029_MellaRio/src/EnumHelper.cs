using System;
using System.ComponentModel;
using System.Reflection;

internal sealed class EnumHelper
{
	private EnumHelper()
	{
	}

	internal static string GetDescription(Enum value)
	{
		FieldInfo field = value.GetType().GetField(value.ToString());
		DescriptionAttribute[] array = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
		if (array.Length > 0)
		{
			return array[0].Description;
		}
		return value.ToString();
	}

	internal static object ParseEnum(Type enumType, string value)
	{
		return ParseEnum(enumType, value, false);
	}

	internal static object ParseEnum(Type enumType, string value, bool ignoreCase)
	{
		if (ignoreCase)
		{
			value = value.ToLower();
		}
		foreach (Enum item in Enum.GetValues(enumType))
		{
			string description = GetDescription(item);
			if (ignoreCase)
			{
				description = description.ToLower();
			}
			if (description == value)
			{
				return item;
			}
		}
		return Enum.Parse(enumType, value, ignoreCase);
	}
}
