/*
 * String constants naming the value types that the settings code handles. These are the System
 * primitives, ArrayList, the System.Drawing Color, Font, Size and Point, IniSettings and
 * IniSection, plus Empty.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TypeNames
{
	
	internal const string EmptyTypeName = "Empty";
	
	/// <summary>
	/// Each name matches Type.Name of the matching type, for example typeof(int).Name is Int32. So
	/// the constants can be compared with a runtime type's simple name.
	/// </summary>
	internal const string StringTypeName = "String";
	
	internal const string BooleanTypeName = "Boolean";
	
	internal const string ByteTypeName = "Byte";
	
	internal const string CharTypeName = "Char";
	
	internal const string DateTimeTypeName = "DateTime";
	
	internal const string DecimalTypeName = "Decimal";
	
	internal const string DoubleTypeName = "Double";
	
	internal const string Int16TypeName = "Int16";
	
	internal const string Int32TypeName = "Int32";
	
	internal const string Int64TypeName = "Int64";
	
	internal const string SingleTypeName = "Single";
	
	internal const string UInt16TypeName = "UInt16";
	
	internal const string UInt32TypeName = "UInt32";
	
	internal const string UInt64TypeName = "UInt64";
	
	internal const string ArrayListTypeName = "ArrayList";
	
	/// <summary>
	/// These four match Type.Name of the System.Drawing structs and classes, whose simple names
	/// carry no namespace.
	/// </summary>
	internal const string ColorTypeName = "Color";
	
	internal const string FontTypeName = "Font";
	
	internal const string SizeTypeName = "Size";
	
	internal const string PointTypeName = "Point";
	
	internal const string IniSettingsTypeName = "IniSettings";
	
	internal const string IniSectionTypeName = "IniSection";
}
