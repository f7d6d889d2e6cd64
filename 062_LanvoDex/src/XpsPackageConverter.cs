/*
 * Converts content into package entries and ties each resource to the page image being built.
 * CreatePageImage adds a new entry per page and makes it current. The overridden GetPartName and
 * GetOrAddPart let the base class resolve a part, then record its name as a property on that
 * current image, so one of them can only run after CreatePageImage. Initialize copies the tracked
 * entries and the cached parts into the package.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class XpsPackageConverter : XpsConverterBase
{
	private readonly XpsPackage package;

	private EmbeddedFile2 currentImage;

	private ConfiguredRange currentPage;

	[System.Runtime.CompilerServices.SpecialName]
	internal XpsPackage GetResources()
	{
		return this.package;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EmbeddedFile2 GetCurrentImage()
	{
		return this.currentImage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ConfiguredRange GetCurrentPage()
	{
		return this.currentPage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCurrentPage(ConfiguredRange page)
	{
		this.currentPage = page;
	}

	internal override string GetPartName(FontMetrics font)
	{
		int obj = 6;
		string text = base.GetPartName(font);
		// The name is stored on the current page image. currentImage stays null until
		// CreatePageImage has run.
		this.currentImage.Store().SetProperty(PdfNamedAction.DecryptString("瘀氂쒄궆興床", obj), text, false);
		return text;
	}

	internal override ResourcePart GetOrAddPart(byte[] data, CropMargins margins)
	{
		int obj = 10;
		ResourcePart part = base.GetOrAddPart(data, margins);
		this.currentImage.Store().SetProperty(PdfNamedAction.DecryptString("瘀氂쒄궆興床", obj), part.get_Name(), false);
		return part;
	}

	/// <summary>
	/// Each tracker entry is wrapped by EncryptedStreamFactory with its key as the name. Each
	/// cached part then becomes an embedded file holding its raw bytes.
	/// </summary>
	internal override void Initialize()
	{
		foreach (DictionaryEntry dictionaryEntry in this.get_Tracker())
		{
			this.package.Entries().Add(EncryptedStreamFactory.Create((LookupBase)dictionaryEntry.Value, (string)dictionaryEntry.Key));
		}

		foreach (ResourcePart part in this.get_PartCache().Values)
		{
			EmbeddedFile2 newObject = XpsPackageConverter.CreateFile(part);
			this.package.Entries().Add(newObject);
		}
	}

	internal void CreatePageImage(int pageIndex)
	{
		int obj = 1;
		EmbeddedFile2 embeddedFile = new EmbeddedFile2(string.Format(PdfNamedAction.DecryptString("瘀氂쒄궆興床", obj), pageIndex), PdfNamedAction.DecryptString("瘀氂쒄궆興床", obj));
		this.package.Entries().Add(embeddedFile);
		this.currentImage = embeddedFile;
	}

	private static EmbeddedFile2 CreateFile(ResourcePart part)
	{
		// The file extension comes from sniffing the bytes, not from the part's name.
		FileFormat fileFormat = ImageFormatHelper.DetectFormat(part.get_Data());
		EmbeddedFile2 embeddedFile = new EmbeddedFile2(part.get_Name(), XpsPackageConverter.GetExtension(fileFormat));
		embeddedFile.Content().Write(part.get_Data(), 0, part.get_Data().Length);
		return embeddedFile;
	}

	/// <summary>
	/// Only JPEG, PNG and TIFF map to an extension, and any other detected format throws.
	/// </summary>
	private static string GetExtension(FileFormat format)
	{
		int obj = 14;
		switch (format)
		{
		case FileFormat.Jpeg:
			return PdfNamedAction.DecryptString("瘀氂챔굆興床", obj);
		case FileFormat.Png:
			return PdfNamedAction.DecryptString("瘀氂찔굆興床", obj);
		case FileFormat.Tiff:
			return PdfNamedAction.DecryptString("瘀氂쓔굆興床", obj);
		}
		throw new InvalidOperationException(PdfNamedAction.DecryptString("瘀氂쒔굆興床", obj));
	}
}
