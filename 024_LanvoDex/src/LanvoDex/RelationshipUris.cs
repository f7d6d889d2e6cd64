/*
 * Holds Open Packaging Conventions relationship-type URIs as constants. They cover the
 * package-level property parts and the word-processing parts: styles, numbering, fonts, notes,
 * comments, settings and images.
 */
namespace LanvoDex
{


	internal class RelationshipUris
	{
		/// <summary>
		/// This relationship and the two property-related ones that follow are package-level
		/// relationships.
		/// </summary>
		public const string CorePropertiesRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

		public const string OfficeDocumentRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

		public const string ExtendedPropertiesRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";

		/// <summary>
		/// This is the only type here in the Microsoft-specific namespace rather than the ISO/ECMA
		/// Open XML one.
		/// </summary>
		public const string KeyMapCustomizationsRelationType = "http://schemas.microsoft.com/office/2006/relationships/keyMapCustomizations";

		public const string StylesRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";

		public const string NumberingRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";

		public const string FontTableRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/fontTable";

		/// <summary>
		/// This one targets an individual embedded font part, unlike fontTable, which targets the
		/// font table part.
		/// </summary>
		public const string FontRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/font";

		public const string FootnotesRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";

		public const string EndnotesRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes";

		public const string CommentsRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";

		public const string SettingsRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";

		public const string WebSettingsRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/webSettings";

		public const string ImageRelationType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
	}
}
