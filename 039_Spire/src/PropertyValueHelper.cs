/*
 * Decides which property types count as simple or persistable and converts values to a target
 * type. Nullable<T> targets are unwrapped first: a string the helper reports as null or empty
 * becomes null, and a DBNull result becomes null. Both public conversion paths end in
 * ConverterFallback, which tries the source value's TypeConverter first, then enum parsing, then
 * Convert.ChangeType.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class PropertyValueHelper
{
	/// <summary>
	/// Properties declared on System.Type itself are never convertible.
	/// </summary>
	internal static bool IsConvertibleProperty(PropertyDescriptor descriptor)
	{
		if (descriptor.ComponentType == typeof(Type))
		{
			return false;
		}
		Type type = descriptor.PropertyType;
		return IsSimpleType(type);
	}

	/// <summary>
	/// Nullable types are unwrapped first. For example, int? becomes int, which is primitive, so
	/// the result is false. Object, decimal, DateTime, Type, string, Guid, enums and primitives all
	/// give false; any other type, such as List&lt;int&gt;, gives true.
	/// </summary>
	public static bool IsSimpleType(Type type)
	{
		Type underlyingType = GetUnderlyingNullableType(type);
		if (underlyingType != null)
		{
			type = underlyingType;
		}
		if (type == typeof(object) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Type) || type == typeof(string) || type == typeof(Guid))
		{
			return false;
		}
		if (type.BaseType == typeof(Enum) || type.IsPrimitive)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only enumerable types that pass IsSimpleType and are not byte[] qualify. For example,
	/// List&lt;int&gt; is not an array and gives true, int[] has primitive elements and gives
	/// false, and string[] gives true.
	/// </summary>
	public static bool IsPersistableProperty(PropertyDescriptor descriptor)
	{
		Type type = descriptor.PropertyType;
		if (!IsSimpleType(type))
		{
			return false;
		}
		if (typeof(byte[]).IsAssignableFrom(type))
		{
			return false;
		}
		if (type == typeof(string))
		{
			return false;
		}
		if (!typeof(IEnumerable).IsAssignableFrom(type))
		{
			return false;
		}
		if (!type.IsArray)
		{
			return true;
		}
		return !type.GetElementType().IsPrimitive;
	}

	public static object ConvertValue(object value, Type type)
	{
		Type underlyingType = Nullable.GetUnderlyingType(type);
		if (underlyingType != null)
		{
			if (value is string && underlyingType != typeof(string) && ValueConverter2.IsNullOrEmptyString((string)value))
			{
				return null;
			}
			value = ConvertValue(value, underlyingType);
			if (value is DBNull)
			{
				return null;
			}
			return value;
		}
		// Interface targets are returned unchanged, because no conversion to an interface is
		// attempted.
		if (type.IsInterface)
		{
			return value;
		}
		return ConverterFallback.ConvertWithDefaults(value, type);
	}

	/// <summary>
	/// Works like ConvertValue, but passes the provider on to Convert.ChangeType and has no
	/// interface shortcut.
	/// </summary>
	public static object ConvertValueWithFormat(object value, Type type, IFormatProvider provider)
	{
		Type underlyingType = Nullable.GetUnderlyingType(type);
		if (underlyingType != null)
		{
			if (value is string && underlyingType != typeof(string) && ValueConverter2.IsNullOrEmptyString((string)value))
			{
				return null;
			}
			value = ConvertValueWithFormat(value, underlyingType, provider);
			if (value is DBNull)
			{
				return null;
			}
			return value;
		}
		return ConverterFallback.ConvertWithConverter(value, type, provider);
	}

	public static bool IsNullableType(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 2));
		}
		// An open definition such as typeof(Nullable<>) gives false; a closed int? gives true.
		if (!type.IsGenericType || type.IsGenericTypeDefinition)
		{
			return false;
		}
		return type.GetGenericTypeDefinition() == typeof(Nullable<>);
	}

	public static object ConvertNullableValue(object value, Type type)
	{
		if (type == null)
		{
			return value;
		}
		Type underlyingType = Nullable.GetUnderlyingType(type);
		if (underlyingType != null && value is DBNull)
		{
			return null;
		}
		// A non-nullable value type target returns the value as is, even when it is DBNull.
		if (type.IsValueType)
		{
			return value;
		}
		if (value is DBNull)
		{
			return null;
		}
		return value;
	}

	public static Type GetUnderlyingNullableType(Type type)
	{
		if (type != null)
		{
			return Nullable.GetUnderlyingType(type);
		}
		return null;
	}

	private class ConverterFallback
	{
		public static object ConvertWithDefaults(object value, Type type)
		{
			return ConvertWithConverter(value, type, null);
		}

		/// <summary>
		/// A converter match returns at once, and its ConvertTo call does not receive the provider.
		/// For example, "3" to int skips the string converter and reaches Convert.ChangeType, which
		/// gives 3.
		/// </summary>
		public static object ConvertWithConverter(object value, Type type, IFormatProvider provider)
		{
			if (value == null)
			{
				return null;
			}
			TypeConverter typeConverter = TypeDescriptor.GetConverter(value.GetType());
			if (typeConverter != null && typeConverter.CanConvertTo(type))
			{
				return typeConverter.ConvertTo(value, type);
			}
			// DBNull is passed back as DBNull.Value so that the nullable callers can map it to
			// null.
			if (value is DBNull)
			{
				return DBNull.Value;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, Convert.ToString(value));
			}
			return Convert.ChangeType(value, type, provider);
		}
	}
}
