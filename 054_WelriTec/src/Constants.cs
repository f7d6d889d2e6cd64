// Written from its callers (DocxPackageWriter.WriteCustomProperties, DocxPackageWriter.WriteFrame, PropertyFormatter): the names the docx
// package writer and the shape property formatter write. Values: the ECMA-376 Part 1 literal where the name and the use agree
// (22.2 extended properties, 22.3 custom properties, 22.4 variant types, ST_TabTlc, ST_TabJc), else the twin renderings'
// literals (055 WelriTec/Writing14/xsdhk1Parts.cs for the part writer, ValueFormatter for PropertyFormatter).
// Members whose one name stands for several blanked literals (an element, an attribute and a namespace prefix at once) keep
// the empty stand-in, as the blanked literals around them do. (055 Constants.cs, a colour table under the same name, is out.)
internal static class Constants
{
	internal const string EMPTYSTR = "";

	// package parts and the namespace maps the writer takes for them (the part name, as the twin keys them)
	internal const string CustomPropertiesKey = "docProps/custom.xml";
	internal const string CustomPropertiesPartName = "docProps/custom.xml";
	internal const string AppPropertiesKey = "docProps/app.xml";
	internal const string AppPropertiesPartName = "docProps/app.xml";

	// root element and the variant-types namespace declaration (xmlns:vt)
	internal const string PropertiesElement = "Properties";
	internal const string XmlnsPrefix = "xmlns";
	internal const string GUIDAttribute = "vt";

	// custom properties (22.3)
	internal const string PropertyElement = "property";
	internal const string FormatIdAttribute = "fmtid";
	internal const string PropertyFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
	internal const string NameAttribute = "name";
	internal const string PidAttribute = "pid";

	// variant types (22.4)
	internal const string StringValueElement = "lpwstr";
	internal const string IntegerValueElement = "i4";
	internal const string Int32ValueElement = "i4";
	internal const string BoolValueElement = "bool";
	internal const string DoubleValueElement = "r8";
	internal const string DateTimeValueElement = "filetime";

	// the property text escape (the twin's normalize)
	internal const string SpaceTag = "%";
	internal const string UnderLineTag = "%25";

	// extended properties (22.2); AppVersion is "XX.YYYY"
	internal const string Template = "Template";
	internal const string TotalTime = "TotalTime";
	internal const string Pages = "Pages";
	internal const string Words = "Words";
	internal const string Characters = "Characters";
	internal const string CharactersWithSpaces = "CharactersWithSpaces";
	internal const string ApplicationName = "Application";
	internal const string DocSecurity = "DocSecurity";
	internal const string Lines = "Lines";
	internal const string Paragraphs = "Paragraphs";
	internal const string Manager = "Manager";
	internal const string Company = "Company";
	internal const string AppVersion = "AppVersion";
	internal const string AppVersionSuffix = ".0000";

	// ST_TabTlc
	internal const string LeaderDotted = "dot";
	internal const string LeaderHyphenated = "hyphen";
	internal const string LeaderSingle = "underscore";
	internal const string LeaderHeavy = "heavy";
	internal const string LeaderMiddleDot = "middleDot";
	internal const string LeaderDefault = "none";

	// ST_TabJc
	internal const string TabLeft = "left";
	internal const string TabCentered = "center";
	internal const string TabRight = "right";
	internal const string TabDecimal = "decimal";
	internal const string TabBar = "bar";
	internal const string TabList = "num";
	internal const string TabDefault = "clear";

	// DocxPackageWriter.WriteFrame (language ids, on/off flags): each name stands for an element or attribute name and a prefix key
	internal const string rFonts = "";
	internal const string Attr_eastAsia = "";
	internal const string _hAnsi = "";
	internal const string Attr_cs = "";
	internal const string pprTab = "";
	internal const string pprTabVal = "";
	internal const string start = "";

	// PropertyFormatter (VML shape property text; the twin ValueFormatter's literals)
	internal const string PropertySeparator = "\x00a8";
	internal const string StyleSeparator = "\"";
	internal const string DefaultShapeNameFormat = "{0}_{1}";
	internal const string Inline = "Inline";
	internal const string Shape = "Float";
	internal const string True = "true";
	internal const string False = "false";
	internal const string FixedSuffix = "pt";
	internal const string GradientStopFormat = "{0} {1},";
	internal const string PointFormat = "{0},{1}";
	internal const string CoordinatesFormat = "{0},{1}";
	internal const string Zero = "0";
	internal const string Twips = "pt";
	internal const string MeasurePrefix = "@"; // the formula-reference prefix BookmarkNameParser.ParseValue strips
}
