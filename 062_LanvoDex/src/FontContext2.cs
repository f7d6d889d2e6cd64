/// <summary>
/// Shared context that hands out sequential object ids and gives access to parts of the owning
/// document. Each accessor forwards to one document getter, and the context also holds one
/// GraphicsWriter built with itself. The id counter starts at zero and is pre-incremented, so the
/// first NextId call returns 1 and each later call returns the next number.
/// </summary>
internal class FontContext2
{
	private int lastId;

	private PdfDocument2 document;

	private GraphicsWriter graphicsWriter;

	public FontContext2(PdfDocument2 document)
	{
		this.document = document;
		// Built once per context, so FontCache always returns this same instance.
		graphicsWriter = new GraphicsWriter(this);
	}

	internal int NextId()
	{
		return ++lastId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprặ Catalog()
	{
		return document.GetOptions();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal spr᫄ Resources()
	{
		return document.GetPageItems();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶎ Objects()
	{
		return document.GetPageTreeRoot();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶌ Pages()
	{
		return document.GetResourceRegistry();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ResourceTree Names()
	{
		return document.GetPageList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal XmpMetadata2 Encoding()
	{
		return document.GetNameMap();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GraphicsWriter FontCache()
	{
		return graphicsWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PdfRc4SecurityHandler Metadata()
	{
		return document.GetDocumentExtras();
	}
}
