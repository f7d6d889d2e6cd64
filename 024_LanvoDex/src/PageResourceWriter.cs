/*
 * Collects fonts and images and writes them into a package as zip entries. Registering a font or
 * adding image bytes goes through the base context and also records the resulting name in the
 * current imageResource archive. Because imageResource is assigned only by CreateImageResource,
 * that method has to run before either call. WriteResources later adds one entry to package for
 * each registered font and each image.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class PageResourceWriter : DocumentContext3
{
	/// <summary>
	/// Receives the image resource archives from CreateImageResource and the font and image entries
	/// from WriteResources.
	/// </summary>
	private readonly ZipPackage package;

	private ZipArchiveBuilder imageResource;

	private ContentWriter5 contentWriter;

	internal ZipPackage GetDocumentObjects()
	{
		return package;
	}

	internal ZipArchiveBuilder GetImageResource()
	{
		return imageResource;
	}

	internal ContentWriter5 GetContentWriter()
	{
		return contentWriter;
	}

	internal void SetContentWriter(ContentWriter5 value)
	{
		contentWriter = value;
	}

	/// <summary>
	/// The name produced by the base is also added to the current image resource archive and then
	/// returned unchanged.
	/// </summary>
	internal override string RegisterNamedReference(FontInfo font)
	{
		string text = base.RegisterNamedReference(font);
		imageResource.Archive().Add(PdfNamedAction.GetString(string.Empty, 16), text, false);
		return text;
	}

	internal override ImageSource2 AddImageBytes(byte[] data, ImageAttributes2 attributes)
	{
		ImageSource2 image = base.AddImageBytes(data, attributes);
		imageResource.Archive().Add(PdfNamedAction.GetString(string.Empty, 0), image.GetName(), false);
		return image;
	}

	/// <summary>
	/// Fonts are added first, each converted through XorCipher.LoadEncrypted with its dictionary
	/// key. Images follow, each through CreateImageEntry.
	/// </summary>
	internal override void WriteResources()
	{
		foreach (DictionaryEntry entry in GetFonts())
		{
			package.GetEntries().Add(XorCipher.LoadEncrypted((FontWriter)entry.Value, (string)entry.Key));
		}
		foreach (ImageSource2 image in GetImages().Values)
		{
			ZipArchiveBuilder item = CreateImageEntry(image);
			package.GetEntries().Add(item);
		}
	}

	/// <summary>
	/// The archive name comes from formatting index into a string. The new archive becomes the
	/// current target for later registrations, while any earlier archive stays in package.
	/// </summary>
	internal void CreateImageResource(int index)
	{
		ZipArchiveBuilder resource = new ZipArchiveBuilder(string.Format(PdfNamedAction.GetString(string.Empty, 9), index), PdfNamedAction.GetString(string.Empty, 9));
		package.GetEntries().Add(resource);
		imageResource = resource;
	}

	/// <summary>
	/// The format is detected from the image bytes themselves, and the whole byte array is written
	/// into the entry buffer.
	/// </summary>
	private static ZipArchiveBuilder CreateImageEntry(ImageSource2 image)
	{
		FileFormat format = ImageFormatHelper.DetectFormat(image.GetData());
		ZipArchiveBuilder entry = new ZipArchiveBuilder(image.GetName(), GetFormatName(format));
		entry.Buffer().Write(image.GetData(), 0, image.GetData().Length);
		return entry;
	}

	/// <summary>
	/// A format outside the three handled cases throws InvalidOperationException, so no entry is
	/// built for an unknown type.
	/// </summary>
	private static string GetFormatName(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Jpeg:
			return PdfNamedAction.GetString(string.Empty, 13);
		case FileFormat.Png:
			return PdfNamedAction.GetString(string.Empty, 13);
		case FileFormat.Tiff:
			return PdfNamedAction.GetString(string.Empty, 13);
		default:
			throw new InvalidOperationException(PdfNamedAction.GetString(string.Empty, 13));
		}
	}
}
