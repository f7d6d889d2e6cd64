/*
 * Converts arbitrary values and strings to a requested Type and turns values back into display
 * strings, with an option to substitute DBNull instead of throwing when conversion fails.
 * ConvertObject, ConvertObjectAllowNull and ConvertStringWithFormat all funnel into
 * ConvertObjectWithFormat or ConvertStringChecked, and those reach the type-by-type parser
 * ParseString for string input. FormatValue runs the reverse direction, converting first and then
 * choosing a format provider. TryParseLiteral and FormatObject handle a marker-delimited text form
 * that carries a type name with its value. Two static fields are shared by every caller: a
 * per-type cache of sample defaults and a global switch for trimming formatted output.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using XamlGeneratedNamespace;

/// <summary>
/// Converts an object to a specified data type and formats values as strings.
/// </summary>
internal class ValueConverter
{
    /// <summary>
    /// Maps each Type to the sample value computed for it; it is read and written only under a lock
    /// on itself in GetCachedDefault.
    /// </summary>
    private static Hashtable defaultValueCache = new Hashtable();
    /// <summary>
    /// Process-wide switch read by FormatValue; changing it through SetTrimResults affects every
    /// later call from any caller.
    /// </summary>
    private static bool trimResults = false;

    /// <summary>
    /// Private so the class cannot be instantiated; every member is static.
    /// </summary>
    private ValueConverter()
    {
    }

    public static object ConvertObject(object objValue, Type type, IFormatProvider formatProvider)
    {
        // Conversion errors propagate here because dbNullIfError is false.
        return ConvertObjectAllowNull(objValue, type, formatProvider, false);
    }

    public static object ConvertObjectAllowNull(object objValue, Type type, IFormatProvider formatProvider, bool dbNullIfError)
    {
        // An empty format string makes date parsing fall back to the built-in format list in
        // ParseString.
        return ConvertObjectWithFormat(objValue, type, formatProvider, "", dbNullIfError);
    }

    public static object ConvertObjectWithFormat(object objValue, Type type, IFormatProvider formatProvider, string valueformatstring, bool dbNullIfError)
    {
        // Non-null only for Nullable<T>, so a nullable target is converted to T first and then
        // passed on.
        Type nt = Nullable.GetUnderlyingType(type);
        if (nt != null)
        {
            //The type is nullable - convert to the underlying type first
            objValue = ConvertObjectAllowNull(objValue, nt, formatProvider, true);
            // The recursive call passes true for dbNullIfError, so a failed conversion to T yields
            // DBNull here rather than an exception, whatever the caller asked for.
            return ItemTypeResolver.a(objValue, type);
        }

        // Null, and any value already assignable to the target, skip conversion entirely; DBNull
        // is likewise left untouched below.
        if (objValue != null && !type.IsAssignableFrom(objValue.GetType()))
        {
            try
            {
                if (objValue is string)
                {
                    // A null format is passed on as "", so ParseString never receives a null
                    // valueformatstring from this path.
                    if (valueformatstring == null || valueformatstring.Length <= 0)
                        objValue = ConvertStringChecked((string)objValue, type, formatProvider, "", dbNullIfError);
                    else
                        objValue = ConvertStringChecked((string)objValue, type, formatProvider, valueformatstring, dbNullIfError);
                }
                else if (!(objValue is DBNull))
                {
                    if (type.IsEnum)
                    {
                        // Enums are reached through int, so 2.0 becomes 2 and then the enum member
                        // with that value; a value outside the int range throws OverflowException,
                        // which the catch below may turn into DBNull.
                        objValue = Convert.ChangeType(objValue, typeof(int), formatProvider);
                        objValue = Enum.ToObject(type, (int)objValue);
                    }
                    else if (type == typeof(string) && !(objValue is IConvertible))
                    {
                        // Only non-IConvertible objects take this route; IConvertible values fall
                        // through to the general branch.
                        objValue = objValue.ToString();
                    }
                    else
                    {
                        objValue = ItemTypeResolver.a(objValue, type, formatProvider);
                    }
                }
            }
            catch
            {
                // Any exception from the steps above becomes DBNull when the caller asked for it;
                // otherwise it is rethrown with its original stack.
                if (dbNullIfError)
                    return Convert.DBNull;
                throw;
            }
        }

        // String targets never receive null or DBNull; both become the empty string.
        if ((objValue == null || objValue is DBNull) && type == typeof(string))
            return "";
        return objValue;
    }

    public static object ConvertStringWithFormat(string strValue, Type type, IFormatProvider formatProvider, string valueformatstring)
    {
        //Convert it!
        return ConvertStringChecked(strValue, type, formatProvider, valueformatstring, false);
    }

    public static object ConvertStringChecked(string strValue, Type type, IFormatProvider culture, string valueformatstring, bool dbNullIfError)
    {
        // Parsing errors become DBNull here when dbNullIfError is set, because ParseString catches
        // them itself.
        object objValue = ParseString(strValue, type, culture, valueformatstring, dbNullIfError);
        return ItemTypeResolver.a(objValue, type);
    }

    public static object ConvertStringWithFormats(string strValue, Type type, IFormatProvider culture, string[] valueformatstrings, bool dbNullIfError)
    {
        // Passes "" as the single format so the caller's list is used as given; an empty list
        // leaves DateTime parsing to DateTime.Parse.
        object objValue = ParseString(strValue, type, culture, "", valueformatstrings, dbNullIfError);
        return ItemTypeResolver.a(objValue, type);
    }

    private static object ParseString(string strValue, Type type, IFormatProvider formatProvider, string valueformatstring, bool dbNullIfError)
    {
        // A null format list makes the DateTime branch build its own list around
        // valueformatstring.
        return ParseString(strValue, type, formatProvider, valueformatstring, null, dbNullIfError);
    }

    /// <summary>
    /// The branches are tested in order and the first match wins, so only the exact double,
    /// decimal, long and ulong types reach their own branches and float falls into the shared
    /// integer group further down.
    /// </summary>
    private static object ParseString(string strValue, Type type, IFormatProvider culture, string valueformatstring, string[] valueformatstrings, bool dbNullIfError)
    {
        object returnVal;

        //Don't blow if there is no type... just return the string.
        if (type == null)
        {
            // With no target type the input string is returned unchanged, even when null.
            returnVal = strValue;
            return returnVal;
        }

        try
        {
            if (typeof(double).IsAssignableFrom(type))
            {
                double doubleOut;
                // Null or empty text maps to DBNull in every numeric, date and bool branch,
                // whatever dbNullIfError is; whitespace-only text is not treated as empty.
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (double.TryParse(strValue, NumberStyles.Any, culture, out doubleOut))
                    returnVal = Convert.ChangeType(doubleOut, type, culture);
                else if (dbNullIfError && (type == typeof(double) || type == typeof(float)))
                    returnVal = Convert.DBNull;
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(decimal).IsAssignableFrom(type))
            {
                // Unlike the double branch there is no dbNullIfError test here; a failed parse
                // reaches Convert.ChangeType, which throws, and the outer catch turns that into
                // DBNull when requested.
                decimal decimalOut;
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (decimal.TryParse(strValue, NumberStyles.Any, culture, out decimalOut))
                    returnVal = Convert.ChangeType(decimalOut, type, culture);
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(DateTime).IsAssignableFrom(type))
            {
                if (IsNullOrEmpty(strValue))
                {
                    returnVal = Convert.DBNull;
                }
                else
                {
                    // A list is built only when none was given, or when an empty list was given
                    // together with a non-empty single format; the caller's format is tried first,
                    // ahead of six built-in ones.
                    if (valueformatstrings == null || (valueformatstrings.Length == 0 && valueformatstring.Length > 0))
                    {
                        valueformatstrings = new string[]
                        {
                            valueformatstring,
                            GeneratedInternalTypeHelper.DecryptString("", 1),
                            GeneratedInternalTypeHelper.DecryptString("", 1),
                            GeneratedInternalTypeHelper.DecryptString("", 1),
                            GeneratedInternalTypeHelper.DecryptString("", 1),
                            GeneratedInternalTypeHelper.DecryptString("", 1),
                            GeneratedInternalTypeHelper.DecryptString("", 1)
                        };
                    }

                    DateTime dateOut;
                    // TryParseExact tries each format in turn; if none matches, or the list is
                    // empty, DateTime.Parse applies the culture's general rules and throws on text
                    // it cannot read.
                    if (valueformatstrings.Length > 0 && DateTime.TryParseExact(strValue, valueformatstrings, culture, DateTimeStyles.AllowWhiteSpaces, out dateOut))
                        returnVal = dateOut;
                    else
                        returnVal = DateTime.Parse(strValue, culture, DateTimeStyles.AllowWhiteSpaces);
                }
            }
            else if (typeof(bool).IsAssignableFrom(type))
            {
                // Each literal is compared exactly, while "true" and "false" match in any letter
                // case through ToUpper; any other text goes to Convert.ChangeType, which throws
                // FormatException.
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (strValue == GeneratedInternalTypeHelper.DecryptString("", 1) || strValue.ToUpper() == bool.TrueString.ToUpper())
                    returnVal = true;
                else if (strValue == GeneratedInternalTypeHelper.DecryptString("", 1) || strValue.ToUpper() == bool.FalseString.ToUpper())
                    returnVal = false;
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(long).IsAssignableFrom(type))
            {
                long longOut;
                // NumberStyles.Any accepts signs, thousands separators, currency symbols and
                // parentheses, so "(1,234)" under the invariant culture parses as -1234.
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (long.TryParse(strValue, NumberStyles.Any, culture, out longOut))
                    returnVal = Convert.ChangeType(longOut, type, culture);
                else if (dbNullIfError && type.IsPrimitive && !type.IsEnum)
                    returnVal = Convert.DBNull;
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(ulong).IsAssignableFrom(type))
            {
                ulong valueUlongParsed;
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (ulong.TryParse(strValue, NumberStyles.Any, culture, out valueUlongParsed))
                    returnVal = Convert.ChangeType(valueUlongParsed, type, culture);
                else if (dbNullIfError && type.IsPrimitive && !type.IsEnum)
                    returnVal = Convert.DBNull;
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(int).IsAssignableFrom(type)
                || typeof(short).IsAssignableFrom(type)
                || typeof(float).IsAssignableFrom(type)
                || typeof(uint).IsAssignableFrom(type)
                || typeof(ushort).IsAssignableFrom(type)
                || typeof(byte).IsAssignableFrom(type))
            {
                // These types are parsed as double and then converted, so fractions are rounded:
                // "2.7" gives 3 for int, and "2.5" gives 2 because Convert rounds halves to even.
                // Out-of-range text such as "300" for byte parses fine but ChangeType throws
                // OverflowException, which the outer catch turns into DBNull when requested.
                double numberOut;
                if (IsNullOrEmpty(strValue))
                    returnVal = Convert.DBNull;
                else if (double.TryParse(strValue, NumberStyles.Any, culture, out numberOut))
                    returnVal = Convert.ChangeType(numberOut, type, culture);
                else if (dbNullIfError && type.IsPrimitive && !type.IsEnum)
                    returnVal = Convert.DBNull;
                else
                    returnVal = Convert.ChangeType(strValue, type, culture);
            }
            else if (typeof(System.Enum).IsAssignableFrom(type))
            {
                // Enum.Parse is case-sensitive here and throws on an unknown name or null input.
                returnVal = Enum.Parse(type, strValue);
            }
            else if (type == typeof(System.Type))
            {
                // Type.GetType returns null for a name it cannot resolve, so this branch can yield
                // null without an exception.
                returnVal = Type.GetType(strValue);
            }
            else
            {
                // Any other type is left to Convert.ChangeType, which needs the target to be a
                // type that a string converts to through IConvertible.
                returnVal = Convert.ChangeType(strValue, type, culture);
            }
        }
        catch
        {
            // Turns every exception from the branches above into DBNull when requested, including
            // overflow and bad format.
            if (dbNullIfError)
                returnVal = Convert.DBNull;
            else
                throw;
        }
        return returnVal;
    }

    /// <summary>
    /// Formats a value for display: strings are returned almost untouched, other values are
    /// converted to type, optionally reinterpreted as dates, then formatted with the provider
    /// picked below.
    /// </summary>
    public static string FormatValue(object objValue, Type type, string valueformatstring, CultureInfo culture, NumberFormatInfo numberFormat)
    {
        if (objValue is string)
        {
            string text = (string)objValue;
            // A single leading apostrophe is removed when it is the only one in the text: "'007"
            // returns "007", while "'it's" is returned unchanged.
            if (!string.IsNullOrEmpty(text) && text[0] == '\'' && !text.Substring(1).Contains('\''))
                return text.Substring(1);
            return text;
        }

        // Byte arrays always format as the empty string.
        if (objValue is byte[])
            return "";

        object converted;
        // Conversion is skipped when there is nothing to convert to or the value already has the
        // exact target type.
        if (objValue == null || type == null || objValue.GetType() == type)
        {
            converted = objValue;
        }
        else
        {
            try
            {
                // dbNullIfError is true, so most conversion failures yield DBNull and format as
                // the empty string.
                converted = ConvertObjectAllowNull(objValue, type, culture, true);
            }
            catch (Exception ex)
            {
                converted = objValue;
                // Format errors, direct or wrapped, keep the unconverted value for formatting; any
                // other exception is rethrown.
                if (!(ex is FormatException) && !(ex.InnerException is FormatException))
                    throw;
            }
        }

        // When the format matches the pattern and the value is not already a DateTime, the
        // original value's text is read as an OLE Automation date, so 2.5 becomes the moment two
        // and a half days after that scheme's base date.
        if (valueformatstring != string.Empty
            && !(converted is DateTime)
            && Regex.IsMatch(valueformatstring, GeneratedInternalTypeHelper.DecryptString("", 7), RegexOptions.IgnorePatternWhitespace))
        {
            double oaDate;
            if (objValue != null && double.TryParse(objValue.ToString(), out oaDate))
                converted = DateTime.FromOADate(oaDate);
        }

        string result;
        if (converted == null || converted is DBNull)
        {
            result = string.Empty;
        }
        else if (converted is IFormattable)
        {
            IFormattable formattable = (IFormattable)converted;
            IFormatProvider provider = null;
            // A supplied NumberFormatInfo is used for everything except dates; otherwise dates
            // take the culture's DateTimeFormat and other values its NumberFormat, and with
            // neither given the provider stays null, meaning the current culture.
            if (numberFormat != null && !(converted is DateTime))
                provider = numberFormat;
            else if (culture != null)
                provider = converted is DateTime ? (IFormatProvider)culture.DateTimeFormat : culture.NumberFormat;

            // With no format string and no numberFormat, the parameterless ToString is used, which
            // formats with the current thread culture.
            if (valueformatstring.Length <= 0 && numberFormat == null)
                result = formattable.ToString();
            else
                result = formattable.ToString(valueformatstring, provider);
        }
        else if (converted is IConvertible)
        {
            // Non-formattable IConvertible values such as bool and char are still rendered through
            // the supplied culture.
            result = Convert.ToString(converted, culture);
        }
        else
        {
            result = converted.ToString();
        }

        if (result == null)
            result = string.Empty;
        // TrimEnd with an empty array removes trailing white space.
        if (trimResults)
            result = result.TrimEnd(new char[0]);
        return result;
    }

    public static bool GetTrimResults()
    {
        return trimResults;
    }

    public static void SetTrimResults(bool value)
    {
        trimResults = value;
    }

    /// <summary>
    /// Returns a fixed sample value per type name, computing it once per Type and reusing it
    /// afterwards.
    /// </summary>
    public static object GetCachedDefault(Type type)
    {
        // A null type returns a constant string without touching the cache.
        if (type == null)
            return GeneratedInternalTypeHelper.DecryptString("", 7);

        // The lock spans the lookup and the insert, so concurrent first calls for one type cannot
        // compute and store two values.
        lock (defaultValueCache)
        {
            if (defaultValueCache.ContainsKey(type))
                return defaultValueCache[type];

            object defaultValue;
            // FullName is null for generic parameters and some open generic types; those get "".
            string typeName = type.FullName;
            if (typeName == null)
                defaultValue = "";
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = 123.4567;
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = true;
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = string.Empty;
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = DateTime.Now;
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7)
                || typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = 123;
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = 'A';
            else if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                defaultValue = Convert.DBNull;
            else
                defaultValue = "";

            // DateTime.Now is stored when a type is first seen, so later calls return that same
            // earlier moment rather than the current time.
            defaultValueCache[type] = defaultValue;
            return defaultValue;
        }
    }

    /// <summary>
    /// Reads a literal in one of two forms: text wrapped in a marker, returned without its first
    /// and last characters, or a prefix, a type name up to a separator and a wrapped value
    /// converted to that type. Returns true when one form matched.
    /// </summary>
    public static bool TryParseLiteral(string strValue, out object result, bool useCustomParser)
    {
        result = null;

        if (strValue.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 7))
            && strValue.EndsWith(GeneratedInternalTypeHelper.DecryptString("", 7)))
        {
            result = strValue.Substring(1, strValue.Length - 2);
            return true;
        }

        if (strValue.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 7)))
        {
            int typeEnd = strValue.IndexOf(GeneratedInternalTypeHelper.DecryptString("", 7));
            // typeEnd > 1 requires at least one character of type name between the prefix and the
            // separator.
            if (typeEnd > 1)
            {
                string typeName = strValue.Substring(1, typeEnd - 1);
                if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                {
                    result = null;
                    return true;
                }
                if (typeName == GeneratedInternalTypeHelper.DecryptString("", 7))
                {
                    result = DBNull.Value;
                    return true;
                }

                // The text after the separator is trimmed and must itself be wrapped before any
                // conversion is tried.
                strValue = strValue.Substring(typeEnd + 1).Trim();
                if (strValue.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 7))
                    && strValue.EndsWith(GeneratedInternalTypeHelper.DecryptString("", 7)))
                {
                    strValue = strValue.Substring(1, strValue.Length - 2);
                    Type type = ResolveType(typeName);
                    if (type != null)
                    {
                        bool parsed = false;
                        // TryFormatLiteral returns false, so conversion always ends in
                        // ConvertStringWithFormat.
                        if (useCustomParser)
                            parsed = TryFormatLiteral(type, strValue, out result);
                        // The invariant culture is used so a literal reads the same on every
                        // machine; a failed conversion throws, because dbNullIfError is false on
                        // this path.
                        if (!parsed)
                            result = ConvertStringWithFormat(strValue, type, CultureInfo.InvariantCulture, "");
                        // Returns true once the type resolves, even when the value is converted by
                        // the fallback.
                        return true;
                    }
                }
            }
        }

        // result receives strValue as it stands at this point, which after the typed path may be
        // the trimmed remainder or the unwrapped inner text rather than the original input.
        result = strValue;
        return false;
    }

    public static bool TryFormatLiteral(Type type, string strValue, out object result)
    {
        // Sets result to null and reports that no custom parse took place.
        result = null;
        return false;
    }

    /// <summary>
    /// Builds a marker-delimited text form: strings are wrapped, DBNull is "#N/A", null is "", and
    /// other values are written as marker, full type name, marker, invariant-culture text and
    /// marker.
    /// </summary>
    public static string FormatObject(object objValue, bool useCustomFormat)
    {
        if (objValue is string)
            return GeneratedInternalTypeHelper.DecryptString("", 14) + (string)objValue + GeneratedInternalTypeHelper.DecryptString("", 14);
        if (objValue is DBNull)
            return "#N/A";
        if (objValue == null)
            return "";

        string text = null;
        // GetNullString returns null, so the text always comes from FormatValue.
        if (useCustomFormat)
            text = GetNullString(objValue);
        if (text == null)
            text = FormatValue(objValue, typeof(string), "", CultureInfo.InvariantCulture, null);

        return GeneratedInternalTypeHelper.DecryptString("", 14) + GetFullTypeName(objValue.GetType())
            + GeneratedInternalTypeHelper.DecryptString("", 14) + text
            + GeneratedInternalTypeHelper.DecryptString("", 14);
    }

    public static string GetNullString(object objValue)
    {
        return null;
    }

    public static string GetFullTypeName(Type type)
    {
        // FullName leaves out the assembly, so ResolveType can find the type again only in the
        // calling assembly or the core library.
        return type.FullName;
    }

    public static Type ResolveType(string typeName)
    {
        // Returns null rather than throwing when the name does not resolve.
        return Type.GetType(typeName);
    }

    public static bool IsNullOrEmpty(string strValue)
    {
        // Same result as string.IsNullOrEmpty; white space counts as content.
        if (strValue == null)
            return true;
        return strValue.Length == 0;
    }
}
