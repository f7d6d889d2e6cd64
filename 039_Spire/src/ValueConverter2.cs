/*
 * Converts values between runtime types and to and from text, for parsing, display formatting and
 * a quoted markup form. ConvertValue handles nullable targets, direct assignment and enums, and
 * sends strings to ParseStringValue, which tries a fixed sequence of primitive parses before
 * falling back to the type's TypeConverter. FormatValue converts a value through ConvertValue and
 * then renders it with a format string and a provider. FormatForMarkup and TryParseMarkupValue
 * pair that text with a type name, which ResolveTypeName and FindLoadedAssembly turn back into a
 * Type. With suppressErrors set, failures become DBNull; otherwise the exception propagates.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

internal class ValueConverter2
{
	/// <summary>
	/// Cache of GetCachedTypeDefault results keyed by Type; every read and write happens under a
	/// lock on this table, so the cache is shared by all threads.
	/// </summary>
	private static Hashtable typeDefaults = new Hashtable();
	/// <summary>
	/// Process-wide switch read by FormatValue; it is not synchronized, so a change affects every
	/// later call on any thread.
	/// </summary>
	private static bool trimResults = false;

	/// <summary>
	/// All members are static, so the private constructor keeps the class from being instantiated.
	/// </summary>
	private ValueConverter2()
	{
	}

	public static object ConvertValue(object value, Type type, IFormatProvider provider)
	{
		return ConvertValue(value, type, provider, false);
	}

	public static object ConvertValue(object value, Type type, IFormatProvider provider, bool suppressErrors)
	{
		return ConvertValue(value, type, provider, "", suppressErrors);
	}

	/// <summary>
	/// Nullable targets are converted to their underlying type first, and that inner call always
	/// suppresses errors whatever the caller passed. A null value, or one already assignable to the
	/// target, is returned unchanged, except that null becomes "" when the target is string.
	/// </summary>
	public static object ConvertValue(object value, Type type, IFormatProvider provider, string format, bool suppressErrors)
	{
		Type underlyingType = Nullable.GetUnderlyingType(type);
		if (underlyingType != null)
		{
			value = ConvertValue(value, underlyingType, provider, true);
			return PropertyValueHelper.ConvertNullableValue(value, type);
		}

		if (value == null || type.IsAssignableFrom(value.GetType()))
		{
			if ((value == null || value is DBNull) && type == typeof(string))
			{
				return "";
			}

			return value;
		}

		try
		{
			if (value is string)
			{
				// A null format is passed on as "" so that ParseStringValue can read format.Length
				// without a null check.
				if (format == null || format.Length <= 0)
				{
					value = ConvertStringValue((string)value, type, provider, "", suppressErrors);
				}
				else
				{
					value = ConvertStringValue((string)value, type, provider, format, suppressErrors);
				}
			}
			else if (!(value is DBNull))
			{
				if (type.IsEnum)
				{
					// The value goes through int, so an enum value outside the int range throws
					// OverflowException, which becomes DBNull only when errors are suppressed.
					value = Convert.ChangeType(value, typeof(int), provider);
					value = Enum.ToObject(type, (int)value);
				}
				else if (type == typeof(string) && !(value is IConvertible))
				{
					value = value.ToString();
				}
				else
				{
					value = PropertyValueHelper.ConvertValueWithFormat(value, type, provider);
				}
			}
		}
		catch
		{
			if (suppressErrors)
			{
				return Convert.DBNull;
			}
			throw;
		}

		if ((value == null || value is DBNull) && type == typeof(string))
		{
			return "";
		}

		return value;
	}

	public static object ConvertStringValue(string text, Type type, IFormatProvider provider, string format)
	{
		return ConvertStringValue(text, type, provider, format, false);
	}

	/// <summary>
	/// The parse result, which may be DBNull, is always passed through
	/// PropertyValueHelper.ConvertNullableValue with the requested type.
	/// </summary>
	public static object ConvertStringValue(string text, Type type, IFormatProvider provider, string format, bool suppressErrors)
	{
		object value = ParseStringValue(text, type, provider, format, suppressErrors);

		return PropertyValueHelper.ConvertNullableValue(value, type);
	}

	public static object ConvertStringValueWithFormats(string text, Type type, IFormatProvider provider, string[] formats, bool suppressErrors)
	{
		object value = ParseStringValue(text, type, provider, "", formats, suppressErrors);

		return PropertyValueHelper.ConvertNullableValue(value, type);
	}

	private static object ParseStringValue(string text, Type type, IFormatProvider provider, string format, bool suppressErrors)
	{
		return ParseStringValue(text, type, provider, format, null, suppressErrors);
	}

	/// <summary>
	/// Each typed branch returns DBNull for null or empty text. A failed parse returns DBNull right
	/// away only in the branches with a suppressErrors check; otherwise control falls through to
	/// the TypeConverter lookup at the end. Any exception, such as an overflow in
	/// Convert.ChangeType, becomes DBNull.Value under suppressErrors and is rethrown otherwise.
	/// </summary>
	private static object ParseStringValue(string text, Type type, IFormatProvider provider, string format, string[] formats, bool suppressErrors)
	{
		if (type == null)
		{
			return text;
		}

		try
		{
			// IsAssignableFrom on a value type matches only that exact type, so this branch is
			// taken for double alone and the branch order does not depend on widening.
			if (typeof(double).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				double result4;
				// NumberStyles.Any accepts thousands separators, currency symbols and exponents,
				// so with the invariant culture "1,000" parses as 1000.
				if (double.TryParse(text, NumberStyles.Any, provider, out result4))
				{
					return Convert.ChangeType(result4, type, provider);
				}

				if (suppressErrors && (type == typeof(double) || type == typeof(float)))
				{
					return Convert.DBNull;
				}
			}
			else if (typeof(decimal).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				decimal result3;
				if (decimal.TryParse(text, NumberStyles.Any, provider, out result3))
				{
					return Convert.ChangeType(result3, type, provider);
				}
			}
			else if (typeof(System.DateTime).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				// A default list is built when no list was passed, or when the list is empty and a
				// single format was given; the caller's format comes first, followed by six more
				// strings from DecryptString.
				if (formats == null || (formats.Length == 0 && format.Length > 0))
				{
					formats = new string[]
					{
						format,
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11),
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11),
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11),
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11),
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11),
						XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11)
					};
				}

				DateTime result2;
				if (formats.Length > 0 && DateTime.TryParseExact(text, formats, provider, DateTimeStyles.AllowWhiteSpaces, out result2))
				{
					return result2;
				}

				DateTime dt;
				// The result of TryParse is ignored, so text that matches no format and does not
				// parse yields DateTime.MinValue instead of DBNull or an exception.
				DateTime.TryParse(text, provider, DateTimeStyles.AllowWhiteSpaces, out dt);
				return dt;
			}
			else if (typeof(System.TimeSpan).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				TimeSpan ts;
				// No provider is passed here, so TimeSpan text is read with the current culture,
				// not the supplied provider.
				if (TimeSpan.TryParse(text, out ts))
					return ts;
			}
			else if (typeof(bool).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				// Two fixed strings from DecryptString are tested by exact match. "True" and
				// "False" are also matched without regard to case, and any other text falls
				// through to the TypeConverter.
				if (text == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11))
				{
					return true;
				}
				if (text.ToUpper() == bool.TrueString.ToUpper())
				{
					return true;
				}
				if (text == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11))
				{
					return false;
				}
				if (text.ToUpper() == bool.FalseString.ToUpper())
				{
					return false;
				}
			}
			else if (typeof(long).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				long result5;
				if (long.TryParse(text, NumberStyles.Any, provider, out result5))
				{
					return Convert.ChangeType(result5, type, provider);
				}

				if (suppressErrors && type.IsPrimitive && !type.IsEnum)
				{
					return Convert.DBNull;
				}
			}
			else if (typeof(ulong).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				ulong result6;
				if (ulong.TryParse(text, NumberStyles.Any, provider, out result6))
				{
					return Convert.ChangeType(result6, type, provider);
				}

				if (suppressErrors && type.IsPrimitive && !type.IsEnum)
				{
					return Convert.DBNull;
				}
			}
			else if (typeof(int).IsAssignableFrom(type)
				|| typeof(short).IsAssignableFrom(type)
				|| typeof(float).IsAssignableFrom(type)
				|| typeof(uint).IsAssignableFrom(type)
				|| typeof(ushort).IsAssignableFrom(type)
				|| typeof(byte).IsAssignableFrom(type))
			{
				if (IsNullOrEmptyString(text))
				{
					return Convert.DBNull;
				}

				double result7;
				// These smaller types are parsed as double and then narrowed by
				// Convert.ChangeType, which rounds half to even ("2.5" gives 2, "3.5" gives 4) and
				// throws OverflowException out of range ("300" for byte).
				if (double.TryParse(text, NumberStyles.Any, provider, out result7))
				{
					return Convert.ChangeType(result7, type, provider);
				}

				if (suppressErrors && type.IsPrimitive && !type.IsEnum)
				{
					return Convert.DBNull;
				}
			}
			else if (type == typeof(Type))
			{
				// Type.GetType returns null for a name it cannot resolve, and that null is
				// returned as the result.
				return Type.GetType(text);
			}

			//try huntdown TypeConverter
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			// For a nullable type whose converter is a NullableConverter, parsing restarts with
			// the underlying type so that the primitive branches above apply.
			if (converter is NullableConverter)
			{
				Type underlyingType = PropertyValueHelper.GetUnderlyingNullableType(type);
				if (underlyingType != null)
				{
					return ParseStringValue(text, underlyingType, provider, format, formats, suppressErrors);
				}
			}

			// Empty text never reaches the converter; it falls through and returns DBNull.
			if (converter != null && converter.CanConvertFrom(typeof(string)) && text != null && text.Length > 0)
			{
				// Only a CultureInfo can be handed to ConvertFrom; any other provider is dropped,
				// and the converter then uses the current culture.
				if (provider is CultureInfo)
				{
					return converter.ConvertFrom(null, (CultureInfo)provider, text);
				}

				return converter.ConvertFrom(text);
			}

			return Convert.DBNull;
		}
		catch
		{
			if (suppressErrors)
			{
				return DBNull.Value;
			}
			throw;
		}
	}

	/// <summary>
	/// Strings are returned unchanged and byte arrays as "". Other values are first converted to
	/// the given type, with errors suppressed, and the result is then rendered as text. format must
	/// not be null, because its Length is read for IFormattable values.
	/// </summary>
	public static string FormatValue(object value, Type type, string format, CultureInfo culture, NumberFormatInfo numberFormat)
	{
		if (value is string)
		{
			return (string)value;
		}

		if (value is byte[])
		{
			return "";
		}

		object converted;
		if (value == null || type == null || value.GetType() == type)
		{
			converted = value;
		}
		else
		{
			try
			{
				converted = ConvertValue(value, type, culture, true);
			}
			catch (Exception ex)
			{
				converted = value;
				// A failed conversion leaves the original value to be formatted only when the
				// error is a FormatException, directly or as the inner exception; any other
				// exception propagates.
				if (!(ex is FormatException) && !(ex.InnerException is FormatException))
				{
					throw;
				}
			}
		}

		string text;
		if (converted == null || converted is DBNull)
		{
			text = string.Empty;
		}
		else if (converted is IFormattable)
		{
			IFormattable formattable = (IFormattable)converted;
			IFormatProvider formatProvider = null;
			// numberFormat takes precedence except for DateTime values, which use the culture's
			// DateTimeFormat; other values fall back to culture.NumberFormat, and with neither
			// given the provider stays null.
			if (numberFormat != null && !(converted is DateTime))
			{
				formatProvider = numberFormat;
			}
			else if (culture != null)
			{
				if (converted is DateTime)
				{
					formatProvider = culture.DateTimeFormat;
				}
				else
				{
					formatProvider = culture.NumberFormat;
				}
			}

			// With an empty format and no numberFormat the parameterless ToString is used, which
			// formats with the current culture and ignores the culture argument.
			if (format.Length > 0 || numberFormat != null)
			{
				text = formattable.ToString(format, formatProvider);
			}
			else
			{
				text = formattable.ToString();
			}
		}
		else
		{
			// Values that are not IFormattable go first to their TypeConverter, then to
			// Convert.ToString when IConvertible, and finally to ToString.
			TypeConverter converter = TypeDescriptor.GetConverter(converted.GetType());
			if (converter.CanConvertTo(typeof(string)))
			{
				text = (string)converter.ConvertTo(null, culture, converted, typeof(string));
			}
			else if (converted is IConvertible)
			{
				text = Convert.ToString(converted, culture);
			}
			else
			{
				text = converted.ToString();
			}
		}

		if (text == null)
		{
			text = string.Empty;
		}

		if (trimResults)
		{
			// An empty character array makes TrimEnd remove trailing white space.
			text = text.TrimEnd(new char[0]);
		}

		return text;
	}

	public static bool TrimResults
	{
		get
		{
			return trimResults;
		}
		set
		{
			trimResults = value;
		}
	}

	/// <summary>
	/// Returns a sample value for a type, found by its full name in a lazily built table of sixteen
	/// DecryptString keys. Full names not in the table, and types without a full name, map to "".
	/// Each result is cached per type, so the DateTime.Now sample keeps the time of the first call.
	/// A null type returns a DecryptString value and is not cached.
	/// </summary>
	public static object GetCachedTypeDefault(Type type)
	{
		if (type == null)
		{
			return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10);
		}

		lock (typeDefaults)
		{
			if (typeDefaults.Contains(type))
			{
				return typeDefaults[type];
			}

			object obj = "";
			string fullName;
			if ((fullName = type.FullName) != null)
			{
				// The shared name table is built only once, while the typeDefaults lock is held.
				if (FunctionNameIndexTables.FunctionNameIndexA == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(16);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 0);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 1);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 2);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 3);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 4);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 5);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 6);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 7);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 8);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 9);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 10);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 11);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 12);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 13);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 14);
					table.Add(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10), 15);
					FunctionNameIndexTables.FunctionNameIndexA = table;
				}

				int value;
				if (FunctionNameIndexTables.FunctionNameIndexA.TryGetValue(fullName, out value))
				{
					switch (value)
					{
						case 0:
						case 1:
						case 2:
							obj = 123.4567;
							break;
						case 3:
							obj = true;
							break;
						case 4:
							obj = string.Empty;
							break;
						case 5:
							obj = DateTime.Now;
							break;
						case 6:
						case 7:
						case 8:
						case 9:
						case 10:
						case 11:
						case 12:
						case 13:
							obj = 123;
							break;
						case 14:
							obj = 'A';
							break;
						case 15:
							obj = Convert.DBNull;
							break;
						default:
							obj = "";
							break;
					}
				}
			}

			typeDefaults[type] = obj;
			return obj;
		}
	}

	/// <summary>
	/// Text wrapped in double quotes yields the inner string. Text that starts with "[" and
	/// contains "::" after at least one character takes the name before "::": "null" gives null and
	/// "NULL" gives DBNull. For any other name, the rest after the first colon of "::" is trimmed
	/// and must itself be quoted. The method returns false, with result set to the text as it
	/// stands at that point, when nothing matched or the type cannot be resolved.
	/// </summary>
	public static bool TryParseMarkupValue(string text, out object result, bool deserializeBinary)
	{
		result = null;

		if (text.StartsWith("\"") && text.EndsWith("\""))
		{
			result = text.Substring(1, text.Length - 2);
			return true;
		}

		int num;
		if (text.StartsWith("[") && (num = text.IndexOf("::")) > 1)
		{
			string typeName = text.Substring(1, num - 1);
			if (typeName == "null")
			{
				result = null;
				return true;
			}

			if (typeName == "NULL")
			{
				result = DBNull.Value;
				return true;
			}

			text = text.Substring(num + 1).Trim();
			if (text.StartsWith("\"") && text.EndsWith("\""))
			{
				text = text.Substring(1, text.Length - 2);
				Type type = ResolveTypeName(typeName);
				if (type != null)
				{
					bool deserialized = false;
					if (deserializeBinary)
					{
						// When base64 decoding is chosen and the converter accepts byte[] or
						// MemoryStream, its result is used; otherwise the text is parsed with the
						// invariant culture.
						deserialized = TryDeserializeBase64(type, text, out result);
					}

					if (!deserialized)
					{
						result = ConvertStringValue(text, type, CultureInfo.InvariantCulture, "");
					}

					return true;
				}
			}
		}

		result = text;
		return false;
	}

	/// <summary>
	/// Returns false, leaving value null, when the converter accepts neither byte[] nor
	/// MemoryStream. Text that is not valid base64 makes Convert.FromBase64String throw
	/// FormatException, which is not caught here.
	/// </summary>
	public static bool TryDeserializeBase64(Type type, string text, out object value)
	{
		bool result = false;
		value = null;
		TypeConverter converter = TypeDescriptor.GetConverter(type);
		if (converter != null)
		{
			if (converter.CanConvertFrom(typeof(byte[])))
			{
				byte[] source = Convert.FromBase64String(text);
				value = converter.ConvertFrom(source);
				result = true;
			}
			else if (converter.CanConvertFrom(typeof(MemoryStream)))
			{
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(text));
				value = converter.ConvertFrom(memoryStream);
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// Prepares parameter values for saving
	/// </summary>
	public static string FormatForMarkup(object value, bool serializeBinary)
	{
		if (value is string)
		{
			return "\"" + (string)value + "\"";
		}

		// DBNull gives an empty string with no quotes, while null gives a pair of quotes, so the
		// two stay distinguishable in the output.
		if (value is DBNull)
		{
			return "";
		}

		if (value == null)
		{
			return "\"\"";
		}

		string text = null;
		if (serializeBinary)
		{
			text = SerializeToBase64(value);
		}

		if (text == null)
		{
			text = FormatValue(value, typeof(string), "", CultureInfo.InvariantCulture, null);
		}

		// The result has the shape "TypeName::text" inside double quotes, using the name from
		// GetQualifiedTypeName.
		return "\"" + GetQualifiedTypeName(value.GetType()) + "::" + text + "\"";
	}

	/// <summary>
	/// Returns null when the value's converter can produce neither byte[] nor MemoryStream, and
	/// FormatForMarkup then falls back to plain text.
	/// </summary>
	public static string SerializeToBase64(object value)
	{
		string result = null;
		TypeConverter converter = TypeDescriptor.GetConverter(value);
		if (converter != null)
		{
			if (converter.CanConvertTo(typeof(byte[])))
			{
				byte[] inArray = (byte[])converter.ConvertTo(value, typeof(byte[]));
				result = Convert.ToBase64String(inArray);
			}
			else if (converter.CanConvertTo(typeof(MemoryStream)))
			{
				MemoryStream memoryStream = (MemoryStream)converter.ConvertTo(value, typeof(MemoryStream));
				result = Convert.ToBase64String(memoryStream.ToArray());
			}
		}

		return result;
	}

	public static string GetQualifiedTypeName(Type type)
	{
		// Types from the core library module, and primitives, keep their bare full name. Others
		// get a comma and the module file name without its extension, so a type in Widgets.dll
		// becomes "Ns.Type,Widgets", which ResolveTypeName splits back apart.
		if (type.Module != typeof(object).Module && !type.IsPrimitive)
		{
			return type.FullName + "," + Path.GetFileNameWithoutExtension(type.Module.ScopeName);
		}

		return type.FullName;
	}

	public static Type ResolveTypeName(string typeName)
	{
		string[] array = typeName.Split(',');
		// Only a name with exactly one comma is looked up among loaded assemblies. If that
		// assembly is found but lacks the type, null is returned without trying Type.GetType.
		if (array.Length == 2)
		{
			Assembly assembly = FindLoadedAssembly(null, new ResolveEventArgs(array[1].Trim()));
			if (assembly != null)
			{
				return assembly.GetType(array[0]);
			}
		}

		return Type.GetType(typeName);
	}

	/// <summary>
	/// Scans the assemblies already loaded in the current AppDomain and returns the first whose
	/// simple name equals args.Name exactly, or null; it never loads an assembly. Its signature
	/// fits ResolveEventHandler.
	/// </summary>
	public static Assembly FindLoadedAssembly(object sender, ResolveEventArgs args)
	{
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		int num = 0;
		while (true)
		{
			if (num < assemblies.Length)
			{
				if (assemblies[num].GetName().Name == args.Name)
				{
					break;
				}

				num++;
				continue;
			}

			return null;
		}

		return assemblies[num];
	}

	public static bool IsNullOrEmptyString(string text)
	{
		if (text != null)
		{
			return text.Length == 0;
		}

		return true;
	}
}
