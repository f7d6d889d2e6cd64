#region

using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

#endregion

internal abstract class PdfStreamFilter
{
	/// <summary>
	///     Gets the name of this filter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected abstract string FilterName();

	/// <summary>
	///     Encodes the specified source.
	/// </summary>
	/// <param name="output">The source.</param>
	protected abstract ForwardingStream CreateEncoder(Stream output);

	/// <summary>
	///     Encodes the specified input stream.
	/// </summary>
	/// <param name="input">The input stream.</param>
	/// <returns>Encoded stream.</returns>
	internal virtual MemoryStream Encode(MemoryStream input)
	{
		var output = new MemoryStream();
		ForwardingStream binaryWriter = CreateEncoder(output);
		input.WriteTo(binaryWriter);
		return output;
	}

	/// <summary>
	///     Adds the filter entry to the container dictionary.
	/// </summary>
	/// <param name="container">The container dictionary.</param>
	internal virtual void AddFilterEntry(ContentWriter container)
	{
		container.adlp("Filter", "/" + FilterName());
	}

	/// <summary>
	///     Factory, create filters according to its type.
	/// </summary>
	/// <param name="filterType">Type of the filter.</param>
	/// <param name="compression">Compression level.</param>
	/// <returns>Created filter.</returns>
	internal static PdfStreamFilter Create(PdfFilterType filterType,
		PdfImageCompressionCore compression)
	{
		switch (filterType)
		{
			case PdfFilterType.None:
				return null;
			case PdfFilterType.DCTDecode:
				return new DctFilter();
			case PdfFilterType.FlateDecode:
				return new FlateFilter();
			case PdfFilterType.ASCIIHexDecode:
			case PdfFilterType.ASCII85Decode:
			case PdfFilterType.JBIG2Decode:
				break;
			case PdfFilterType.LZWDecode:
				return new NamedActionParser2();
			case PdfFilterType.RunLengthDecode:
				return new LzwFilter();
			case PdfFilterType.CCITTFaxDecode:
				return new CcittCompressionFilter(compression);
		}

		throw new Exception("Unknown filter.");
	}
}
