/*
 * Helpers for an exporter that writes a document as XML through a MarkupWriter. The writer and
 * namespaceMap fields are shared by the element-writing code, and CreateWriter supplies a writer
 * built on that same map. Two counters live on the instance: cursor feeds generated id names and
 * InitialLevel feeds revision numbers. The enum-to-name switches and the RGB comparison turn
 * formatting values into what the markup needs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

internal partial class DocumentExporter : global::System.IDisposable
{
	/// <summary>
	/// Writes one outer element holding up to two children, each carrying a single attribute; -1
	/// means that side is left out. Height is written before width, so (100, -1) yields the outer
	/// element with only the height child.
	/// </summary>
	private void WriteDimensions(int width, int height)
	{
		// The outer element is opened before either check, so it is still written, empty, when
		// both values are -1; the EndElement at the end closes it.
		writer.StartElement(string.Empty, namespaceMap[string.Empty]);
		if (height != -1)
		{
			writer.StartElement(string.Empty, namespaceMap[string.Empty]);
			writer.WriteAttribute(string.Empty, string.Empty, namespaceMap[string.Empty], height.ToString());
			writer.EndElement();
		}
		if (width != -1)
		{
			writer.StartElement(string.Empty, namespaceMap[string.Empty]);
			writer.WriteAttribute(string.Empty, string.Empty, namespaceMap[string.Empty], width.ToString());
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Returns true when the format itself holds value 2, even if it has no document. Otherwise it
	/// returns false when the format has no document or that document has GrammarSpellingData. Only
	/// after those checks does key 0 decide the result.
	/// </summary>
	private bool IsCharacterFormatNeeded(CharacterFormat format)
	{
		if (format.HasValue(2))
		{
			return true;
		}
		if (format.Document == null)
		{
			return false;
		}
		if (format.Document.GrammarSpellingData != null)
		{
			return false;
		}
		return format.HasKey(0);
	}

	/// <summary>
	/// The writer gets default XmlWriterSettings and is built over namespaceMap, so later
	/// StartElement calls resolve namespaces from that map. The namespace is declared before
	/// anything else is written.
	/// </summary>
	private MarkupWriter CreateWriter(Stream stream)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		MarkupWriter result = new MarkupWriter(stream, xmlWriterSettings, namespaceMap);
		result.DeclareNamespace(string.Empty, string.Empty);
		return result;
	}

	private XmlReader CreateReader(Stream stream)
	{
		// Rewinding lets a stream that was just written be read from the start. A stream that
		// cannot seek throws here.
		stream.Position = 0L;
		XmlReader result = XmlReader.Create(stream);
		result.Read();
		// Skips the XML declaration and any leading whitespace, so the caller starts on the first
		// meaningful node. On an empty stream Read returns false, NodeType becomes None and the
		// loop ends at once.
		while (result.NodeType == XmlNodeType.XmlDeclaration || result.NodeType == XmlNodeType.Whitespace)
		{
			result.Read();
		}
		return result;
	}

	/// <summary>
	/// Call this before a run of NextIdName calls so the generated names start again from 1.
	/// </summary>
	private void ResetIdCounter()
	{
		cursor = 0;
	}

	private string NextIdName()
	{
		// Pre-increment means the first name after a reset formats 1 and the next formats 2.
		cursor++;
		return string.Format(string.Empty, cursor);
	}

	private int NextRevision()
	{
		// Increments the shared field and returns the new value. If InitialLevel is 5, this
		// returns 6 and leaves the field at 6.
		return ++InitialLevel;
	}

	/// <summary>
	/// Maps each texture style to its markup name. Several shading levels share one case, for
	/// example 2.5, 5 and 7.5 percent. Values not listed fall to the default branch.
	/// </summary>
	private string TextureStyleName(TextureStyle style)
	{
		switch (style)
		{
		case TextureStyle.TextureSolid:
			return string.Empty;
		case TextureStyle.Texture5Percent:
		case TextureStyle.Texture2Pt5Percent:
		case TextureStyle.Texture7Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture10Percent:
			return string.Empty;
		case TextureStyle.Texture20Percent:
			return string.Empty;
		case TextureStyle.Texture25Percent:
		case TextureStyle.Texture27Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture30Percent:
		case TextureStyle.Texture32Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture40Percent:
		case TextureStyle.Texture42Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture50Percent:
		case TextureStyle.Texture52Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture60Percent:
			return string.Empty;
		case TextureStyle.Texture70Percent:
		case TextureStyle.Texture72Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture75Percent:
		case TextureStyle.Texture77Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture80Percent:
		case TextureStyle.Texture82Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture90Percent:
		case TextureStyle.Texture92Pt5Percent:
			return string.Empty;
		case TextureStyle.TextureDarkHorizontal:
			return string.Empty;
		case TextureStyle.TextureDarkVertical:
			return string.Empty;
		case TextureStyle.TextureDarkDiagonalDown:
			return string.Empty;
		case TextureStyle.TextureDarkDiagonalUp:
			return string.Empty;
		case TextureStyle.TextureDarkCross:
			return string.Empty;
		case TextureStyle.TextureDarkDiagonalCross:
			return string.Empty;
		case TextureStyle.TextureHorizontal:
			return string.Empty;
		case TextureStyle.TextureVertical:
			return string.Empty;
		case TextureStyle.TextureDiagonalDown:
			return string.Empty;
		case TextureStyle.TextureDiagonalUp:
			return string.Empty;
		case TextureStyle.TextureCross:
			return string.Empty;
		case TextureStyle.TextureDiagonalCross:
			return string.Empty;
		case TextureStyle.Texture12Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture15Percent:
			return string.Empty;
		case TextureStyle.Texture17Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture35Percent:
			return string.Empty;
		case TextureStyle.Texture37Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture45Percent:
		case TextureStyle.Texture47Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture55Percent:
		case TextureStyle.Texture57Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture62Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture65Percent:
		case TextureStyle.Texture67Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture85Percent:
			return string.Empty;
		case TextureStyle.Texture87Pt5Percent:
			return string.Empty;
		case TextureStyle.Texture95Percent:
		case TextureStyle.Texture97Pt5Percent:
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Single and Hairline share one result. Cleared has its own case, and styles not listed go to
	/// the default branch.
	/// </summary>
	private string BorderStyleName(BorderStyle style)
	{
		switch (style)
		{
		case BorderStyle.None:
			return string.Empty;
		case BorderStyle.Single:
		case BorderStyle.Hairline:
			return string.Empty;
		case BorderStyle.Thick:
			return string.Empty;
		case BorderStyle.Double:
			return string.Empty;
		case BorderStyle.Dot:
			return string.Empty;
		case BorderStyle.DashLargeGap:
			return string.Empty;
		case BorderStyle.DotDash:
			return string.Empty;
		case BorderStyle.DotDotDash:
			return string.Empty;
		case BorderStyle.Triple:
			return string.Empty;
		case BorderStyle.ThinThickSmallGap:
			return string.Empty;
		case BorderStyle.ThickThinSmallGap:
			return string.Empty;
		case BorderStyle.ThinThickThinSmallGap:
			return string.Empty;
		case BorderStyle.ThinThickMediumGap:
			return string.Empty;
		case BorderStyle.ThickThinMediumGap:
			return string.Empty;
		case BorderStyle.ThinThickThinMediumGap:
			return string.Empty;
		case BorderStyle.ThinThickLargeGap:
			return string.Empty;
		case BorderStyle.ThickThinLargeGap:
			return string.Empty;
		case BorderStyle.ThinThickThinLargeGap:
			return string.Empty;
		case BorderStyle.Wave:
			return string.Empty;
		case BorderStyle.DoubleWave:
			return string.Empty;
		case BorderStyle.DashSmallGap:
			return string.Empty;
		case BorderStyle.DashDotStroker:
			return string.Empty;
		case BorderStyle.Emboss3D:
			return string.Empty;
		case BorderStyle.Engrave3D:
			return string.Empty;
		case BorderStyle.Outset:
			return string.Empty;
		case BorderStyle.Inset:
			return string.Empty;
		case BorderStyle.TwistedLines1:
			return string.Empty;
		case BorderStyle.Cleared:
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Each listed underline style has its own case. Any other value, including one added to the
	/// enum later, takes the default branch.
	/// </summary>
	private string UnderlineStyleName(UnderlineStyle style)
	{
		switch (style)
		{
		case UnderlineStyle.Single:
			return string.Empty;
		case UnderlineStyle.Words:
			return string.Empty;
		case UnderlineStyle.Double:
			return string.Empty;
		case UnderlineStyle.Dotted:
			return string.Empty;
		case UnderlineStyle.Thick:
			return string.Empty;
		case UnderlineStyle.Dash:
			return string.Empty;
		case UnderlineStyle.DotDash:
			return string.Empty;
		case UnderlineStyle.DotDotDash:
			return string.Empty;
		case UnderlineStyle.Wavy:
			return string.Empty;
		case UnderlineStyle.DottedHeavy:
			return string.Empty;
		case UnderlineStyle.DashHeavy:
			return string.Empty;
		case UnderlineStyle.DotDashHeavy:
			return string.Empty;
		case UnderlineStyle.DotDotDashHeavy:
			return string.Empty;
		case UnderlineStyle.WavyHeavy:
			return string.Empty;
		case UnderlineStyle.DashLong:
			return string.Empty;
		case UnderlineStyle.DashLongHeavy:
			return string.Empty;
		case UnderlineStyle.WavyDouble:
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Compares only the red, green and blue channels. Two colors that differ only in alpha
	/// therefore count as equal. Named and known-color identity, which Color equality also
	/// compares, is ignored here.
	/// </summary>
	private bool ColorsEqual(Color first, Color second)
	{
		return first.B == second.B && first.R == second.R && first.G == second.G;
	}
}
