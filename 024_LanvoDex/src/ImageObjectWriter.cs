/*
 * Writes a bitmap as a PDF image XObject, optionally followed by a palette stream and a soft-mask
 * stream. Write fills the inherited buffer with either JPEG bytes, when CanEncodeImage is true, or
 * the raw bytes from lum() or lun(). base.Write then emits the object and calls the WriteHeader
 * override for its dictionary. WriteHeader creates _palette (through WriteColorSpace) and
 * _softMask, so both exist only after base.Write and are written after the main object. In
 * alpha-only mode, only the lun() bytes are written, at 8 bits with NextPage as the color space.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageObjectWriter : XObjectWriter
{
	private BitmapSourceBase _image;
	private bool _alphaOnly;
	/// <summary>
	/// Set only by BuildPalette, which runs only for the LastPage color space.
	/// </summary>
	private ContentStream _palette;
	private SoftMaskWriter _softMask;

	internal ImageObjectWriter(PageContext container, BitmapSourceBase info)
		: this(container, info, false)
	{
	}

	internal ImageObjectWriter(PageContext container, BitmapSourceBase info, bool alphaOnly)
		: base(container)
	{
		_image = info;
		_alphaOnly = alphaOnly;
	}

	internal override void WriteHeader(PdfWriter writer)
	{
		writer.WriteNameValue(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		writer.WriteNameValue(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		writer.WriteIntEntry(PdfNamedAction.b("", 18), _image.__ne7f6c011776e8db7cd330b54());
		writer.WriteIntEntry(PdfNamedAction.b("", 18), _image.__nef2d127de37b942baad06145());
		WriteColorSpace(writer);
		writer.WriteIntEntry(PdfNamedAction.b("", 18), GetBitsPerComponent());

		if (_image.__nd4735e3a265e16eee03f5971())
		{
			// The soft mask gets lun() with this image's width and height, and its olq() value is
			// stored in this dictionary.
			_softMask = new SoftMaskWriter(olm, _image.lun(), _image.__ne7f6c011776e8db7cd330b54(), _image.__nef2d127de37b942baad06145());
			writer.WriteNameValue(PdfNamedAction.b("", 18), _softMask.olq());
		}
	}

	public override void Write(PdfWriter writer)
	{
		if (CanEncodeImage)
		{
			// The JPEG path saves straight into the inherited Buffer. The other path copies the
			// whole byte array.
			EncodeJpeg();
		}
		else
		{
			byte[] data = _alphaOnly ? _image.lun() : _image.lum();
			WriteByteRange(data, 0, data.Length);
		}

		// Must run before the palette and soft-mask writes, because WriteHeader, called inside
		// base.Write, is what creates them.
		base.Write(writer);

		if (_palette != null)
			_palette.Write(writer);
		if (_softMask != null)
			_softMask.Write(writer);
	}

	private void WriteColorSpace(PdfWriter writer)
	{
		ActionKind colorSpace = GetColorSpace();
		if (!ReferenceEquals(colorSpace, ActionKind.LastPage))
		{
			writer.WriteNameValue(PdfNamedAction.b("", 9), string.Format(PdfNamedAction.b("", 9), colorSpace.PrimaryName));
			return;
		}

		// For LastPage, the entry also carries the highest palette index and the palette's olq()
		// value; a 256-colour palette gives 255.
		BuildPalette();
		writer.WriteNameValue(PdfNamedAction.b("", 9), string.Format(PdfNamedAction.b("", 9), colorSpace.PrimaryName, _image.luo().Length - 1, _palette.olq()));
	}

	/// <summary>
	/// Uses the GDI+ JPEG codec with a single Quality encoder parameter.
	/// </summary>
	public static void SaveJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo codec = GetEncoder(ImageFormat.Jpeg);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
		image.Save(stream, codec, parameters);
	}

	/// <summary>
	/// Linear search matching FormatID to the format's Guid. It throws ArgumentException when no
	/// installed encoder matches.
	/// </summary>
	private static ImageCodecInfo GetEncoder(ImageFormat format)
	{
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < encoders.Length; i++)
		{
			if (encoders[i].FormatID == format.Guid)
				return encoders[i];
		}
		throw new ArgumentException(string.Concat(PdfNamedAction.b("", 13), format, PdfNamedAction.b("", 13)));
	}

	private void EncodeJpeg()
	{
		PdfImageCompressionCore compression = olm.atbb().aoqk();
		// Only the Jpeg compression setting is accepted; any other aoqk() value throws.
		if (compression == PdfImageCompressionCore.Jpeg)
		{
			SaveJpeg(_image.__n5feceb66ffc86f38d952786c(), Buffer, olm.atbb().aoql());
			return;
		}
		throw new Exception(PdfNamedAction.b("", 18));
	}

	private void BuildPalette()
	{
		_palette = new ContentStream(olm);
		// Writes three bytes per entry (R, G, B) with no alpha, so 4 colours give 12 bytes.
		for (int i = 0; i < _image.luo().Length; i++)
		{
			_palette.WriteByte(_image.luo()[i].R);
			_palette.WriteByte(_image.luo()[i].G);
			_palette.WriteByte(_image.luo()[i].B);
		}
	}

	/// <summary>
	/// Writes the dictionary entries and the lum() bytes into the given stream rather than into
	/// this object, bracketed by marker strings.
	/// </summary>
	internal static void WriteImageEntries(ContentStream stream, BitmapSourceBase image)
	{
		stream.WriteName(PdfNamedAction.b("", 0));
		stream.WriteEntry(PdfNamedAction.b("", 0), image.__ne7f6c011776e8db7cd330b54());
		stream.WriteEntry(PdfNamedAction.b("", 0), image.__nef2d127de37b942baad06145());
		stream.WriteEntry(PdfNamedAction.b("", 0), image.__n4b227777d4dd1fc61c6f884f().SecondaryName);
		stream.WriteNamedValue(PdfNamedAction.b("", 0), image.__n6b86b273ff34fce19d6b804e());
		stream.WriteText(PdfNamedAction.b("", 0));
		stream.WriteByteRange(image.lum(), 0, image.lum().Length);
		stream.WriteText(PdfNamedAction.b("", 0));
		stream.WriteName(PdfNamedAction.b("", 0));
	}

	private ActionKind GetColorSpace()
	{
		// The order matters: the alpha-only and CCITTFaxDecode checks come first, so they override
		// both JPEG's PreviousPage and the image's own color space.
		if (_alphaOnly)
			return ActionKind.NextPage;
		if (olm.atbb().aoqp() == PdfFilterType.CCITTFaxDecode)
			return ActionKind.NextPage;
		if (CanEncodeImage)
			return ActionKind.PreviousPage;
		return _image.__n4b227777d4dd1fc61c6f884f();
	}

	private int GetBitsPerComponent()
	{
		if (_alphaOnly)
			return 8;
		// CCITTFaxDecode forces 1 bit per component; otherwise the image's own depth is used.
		if (olm.atbb().aoqp() == PdfFilterType.CCITTFaxDecode)
			return 1;
		return _image.__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// Makes FilterType take its value from aoqp().
	/// </summary>
	protected override bool UsesFilter
	{
		get
		{
			return true;
		}
	}

	private bool CanEncodeImage
	{
		get
		{
			// JPEG is used only when the setting aoqn() allows it and the image supplies a source
			// for it; alpha-only output never uses JPEG.
			if (_alphaOnly)
				return false;
			if (!olm.atbb().aoqn())
				return false;
			return _image.__n5feceb66ffc86f38d952786c() != null;
		}
	}
}
