/// <summary>
/// Each of the twenty static getters takes no arguments and returns whatever the named type's
/// static factory gives back. Most types use GetInstance or Instance, and TokenReaderCache uses ᜁ.
/// Nothing is cached or checked here, so each call goes straight to that factory. The getter names
/// do not match the types they return, so callers should go by the return type. Every getter
/// carries SpecialName, which flags it as special to compilers and tools.
/// </summary>
class ServiceLocator
{
	[System.Runtime.CompilerServices.SpecialName]
	internal static UpcEanSymbology GetTableSaver()
	{
		return UpcEanSymbology.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static UpcESymbology GetTableFormatter()
	{
		return UpcESymbology.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Code128Symbology2 GetFileReader()
	{
		return Code128Symbology2.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static SymbolTable GetAaProvider()
	{
		return SymbolTable.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static SymbolTable2 GetSymbolMapper()
	{
		return SymbolTable2.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TokenReaderCache GetTokenReader()
	{
		return TokenReaderCache.ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Code128Symbology GetDjWriter()
	{
		return Code128Symbology.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static StandardCodeSet GetTextNormalizer()
	{
		return StandardCodeSet.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static BarPatternTable GetStringBuilder()
	{
		return BarPatternTable.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Interleaved2Of5Symbology GetCursorSource()
	{
		return Interleaved2Of5Symbology.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Code39Symbology2 GetRecordIndex()
	{
		return Code39Symbology2.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static CompactCodeSet GetEntryWriter()
	{
		return CompactCodeSet.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static ChecksumlessSymbology GetBlockReader()
	{
		return ChecksumlessSymbology.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static PrimaryCodeSet GetPayloadParser()
	{
		return PrimaryCodeSet.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static ExtendedCode39Symbology GetRangeTable()
	{
		return ExtendedCode39Symbology.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Code39Symbology GetBufferPool()
	{
		return Code39Symbology.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static ExtendedCodeSet GetCharWidth()
	{
		return ExtendedCodeSet.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static Code93Encoder4 GetDecodeBuffer()
	{
		return Code93Encoder4.Instance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static PostalBarcodeEncoder GetLineReader()
	{
		return PostalBarcodeEncoder.GetInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static CodeEncoder GetFrameWriter()
	{
		return CodeEncoder.GetInstance();
	}
}
