/*
 * Holds the settings of one shape as plain fields that callers fill in and read directly, with no
 * logic beyond the constructor.
 */
using System;
using WelriTec.Documents;

internal class ShapeDescriptor
{
	internal ShapeGeometry Geometry;

	internal int Ordinal;

	internal string Title;

	internal string Description;

	internal string Label;

	internal string Anchor;

	internal string Relation;

	internal string Source;

	internal string Target;

	internal double Left;

	internal double Top;

	internal double Width;

	internal double Height;

	internal string PositionX;

	internal string PositionY;

	internal string RelativeTo;

	internal string WrapText;

	internal string WrapSide;

	internal string FillPattern;

	internal TextWrappingStyle WrappingStyle;

	internal TextWrappingType WrappingType;

	internal string ContentId;

	internal string Alias;

	internal string Keywords;

	internal string Category;

	internal string Version;

	internal string Owner;

	internal string Revision;

	internal string Comment;

	internal string Status;

	internal string Reference;

	internal string Creator;

	internal string Modifier;

	internal string Subject;

	internal string Language;

	internal string Format;

	internal string Encoding;

	internal string Checksum;

	internal string Hyperlink;

	internal bool IsHidden;

	internal string Notes;

	internal string Summary;

	internal string Remarks;

	internal string Footer;

	internal bool IsLocked;

	/// <summary>
	/// Creates the Geometry object up front so that code using a new descriptor can set geometry
	/// values without first checking for null; every other field starts at its default, which is
	/// null for strings, zero for numbers and the zero value for enums, and false for flags.
	/// </summary>
	internal ShapeDescriptor()
	{
		Geometry = new ShapeGeometry();
	}
}
