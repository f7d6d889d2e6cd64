/*
 * String constants spelling type names. Most match .NET type names such as Int32, DateTime and
 * Decimal. The rest are Empty, ArrayList, Color, Font, Size, Point, IniSettings and IniSection.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class TypeNames
    {
        internal const string TypeEmpty = "Empty";
        internal const string TypeString = "String";
        internal const string TypeBoolean = "Boolean";
        internal const string TypeByte = "Byte";
        internal const string TypeChar = "Char";
        internal const string TypeDateTime = "DateTime";
        internal const string TypeDecimal = "Decimal";
        internal const string TypeDouble = "Double";
        internal const string TypeInt16 = "Int16";
        internal const string TypeInt32 = "Int32";
        internal const string TypeInt64 = "Int64";
        internal const string TypeSingle = "Single";
        internal const string TypeUInt16 = "UInt16";
        internal const string TypeUInt32 = "UInt32";
        internal const string TypeUInt64 = "UInt64";
        /// <summary>
        /// Holds the same text as SettingsSchema.ArrayListNode.
        /// </summary>
        internal const string TypeArrayList = "ArrayList";
        /// <summary>
        /// Color, Font, Size and Point match the System.Drawing type names of the same spelling.
        /// </summary>
        internal const string TypeColor = "Color";
        internal const string TypeFont = "Font";
        internal const string TypeSize = "Size";
        internal const string TypePoint = "Point";
        internal const string TypeIniSettings = "IniSettings";
        internal const string TypeIniSection = "IniSection";
    }
}
