/*
 * Holds fixed message texts for Type1 font and parser errors; {0} and {1} are composite-format
 * placeholders filled in where the messages are used.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using Spire.License;
using System.Web;
using System.Security.Cryptography;

internal  class Type1ErrorMessages
{
	public const string UnexpectedType1Font="Unexpected Type1 font.";
	public const string GlyphMetricsParseError="Error parsing glyph {0} metrics";
	/// <summary>
	/// {0} and {1} take the two glyphs of a pair.
	/// </summary>
	public const string GlyphPairParseError="Error parsing glyph1: {0}; glyph2: {1}";
	public const string ArrayParseError="Error parsing array: {0}";
	public const string ParseError="Error parsing {0}";
	public const string ParserContentEmpty="The parser {0} parsing content is empty";
	public const string SectionAbsent="Section {0} is absent";
	public const string UnsupportedFormat="\'{0}\' is not supporded";
	public const string UnsupportedEncoding="The encoding is not supporded";
	public const string SubsetCreationFailed="Subset could not be created";
	public const string MetricFontNotSupported="Metric font is not supporded";
	/// <summary>
	/// Same text as MetricFontNotSupported, so callers get identical wording through either name.
	/// </summary>
	public const string MetricFontNotSupportedAlt="Metric font is not supporded";
}
