#region

using System.IO;

#endregion

internal class DctFilter : PdfStreamFilter
{
	/// <summary>
	///     Encodes the specified input stream.
	/// </summary>
	/// <param name="input">The input stream.</param>
	/// <returns>Encoded stream.</returns>
	internal override MemoryStream Encode(MemoryStream input)
	{
		return input;
	}

	/// <summary>
	///     Encodes the specified source.
	/// </summary>
	/// <param name="output">The source.</param>
	protected override ForwardingStream CreateEncoder(Stream output)
	{
		return null;
	}

	/// <summary>
	///     Gets the name of this filter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected override string FilterName()
	{
		return "DCTDecode";
	}
}
