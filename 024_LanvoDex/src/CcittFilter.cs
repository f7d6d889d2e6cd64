/*
 * Writes the dictionary entries of a CCITT image filter: the constructor stores the CCITT variant,
 * and WriteEntries emits the base entries, then names and unsigned values, one of them computed
 * from that variant.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.Actions;
using System;

internal class CcittFilter : PdfResources
{
	private PdfImageCompressionCore codec;

	internal CcittFilter(PdfImageCompressionCore codec)
	{
		this.codec = codec;
	}
	
	internal override MemoryStream Transform(MemoryStream memoryStream)
	{
		return memoryStream;
	}

	internal override void WriteEntries(PdfWriter2 writer)
	{
		base.WriteEntries(writer);
		writer.WriteName(PdfNamedAction.b("", 9));
		writer.WriteUnsigned(PdfNamedAction.b("", 9), this.BuildDecodeParamsString());
		writer.WriteUnsigned(PdfNamedAction.b("", 9), 173);
		writer.WriteName(PdfNamedAction.b("", 9));
	}

	protected override RawFilter CreateReader(Stream stream)
	{
		return null;
	}

	/// <summary>
	/// Maps the stored variant to an integer, Ccitt3 giving 0 and Ccitt4 giving -1; any other enum
	/// value throws, so WriteEntries fails for it.
	/// </summary>
	private int BuildDecodeParamsString()
	{
		PdfImageCompressionCore codec = this.codec;
		int result;
		switch (codec)
		{
		case PdfImageCompressionCore.Ccitt3:
			result = 0;
			return result;
		case PdfImageCompressionCore.Ccitt4:
			result = -1;
			return result;
		default:
			throw new Exception("Not expected Enum value");
		}
	}

	protected override string GetFilterName()
	{
		return PdfNamedAction.b("", 2);
	}
}
