/*
 * Holds the string and character constants used to build an XML data packet: the XML declaration,
 * the DATAPACKET wrapper, the METADATA, FIELDS, ROWDATA and ROW element names, and attribute
 * templates for fields.
 */
using System;

internal abstract class DataPacketXmlTags
{
	public const string YesText = "yes";
	public const string NoText = "no";
	public const string EncodingFormat = "encoding=\"{0}\" ";
	/// <summary>
	/// Takes the version, then either the formatted EncodingFormat fragment (which already ends in
	/// a space) or nothing, then a yes or no text for standalone.
	/// </summary>
	public const string XmlDeclarationFormat = "<?xml version=\"{0}\" {1}standalone=\"{2}\"?>";
	public const string DataPacketStartTag = "<DATAPACKET Version=\"2.0\">";
	public const string DataPacketEndTag = "</DATAPACKET>";
	public const string MetadataElement = "METADATA";
	public const string FieldsElement = "FIELDS";
	public const string RowDataElement = "ROWDATA";
	public const string RowElement = "ROW";
	public const string ATTRIBUTE_FORMAT = "{0}=\"{1}\"";
	public const string FieldElement = "FIELD";
	public const string FieldNameAttributeFormat = "FieldName=\"{0}\"";
	public const string DisplayLabelAttributeFormat = "DisplayLabel=\"{0}\"";
	public const string FieldTypeAttributeFormat = "FieldType=\"{0}\"";
	public const string FieldClassAttributeFormat = "FieldClass=\"{0}\"";
	public const char OpenAngleChar = '<';
	public const char CloseAngleChar = '>';
	public const char SlashChar = '/';
	public const char EqualsChar = '=';
	public const char SpaceChar = ' ';
}
