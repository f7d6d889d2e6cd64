using LanvoDex.Graphics.Images;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Interfaces;
using LanvoDex.Ed;
using LanvoDex.InkHilight;
using LanvoDex.Inks.Tools;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.File.Structure;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using Spire.License;
using LanvoDex.Asn;
using LanvoDex.Fonts.Sfnt;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Asn.Builders;
using LanvoDex.Asn.Types;
using LanvoDex.Attachments;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Lists;
using LanvoDex.Bookmarks.Destinations;
using LanvoDex.ColorSpace;
using LanvoDex.Conversion;
using LanvoDex.General;
using LanvoDex.General.Encrypt;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Layout;
using LanvoDex.Graphics.Revisions;
using LanvoDex.Graphics.Shadings;
using LanvoDex.HtmlConverter.Qt;
using LanvoDex.Security;
using LanvoDex.Texts;
using LanvoDex.Actions;

/// <summary>
/// Handles only the ZIPQUALITY tag for the deflate codec, storing the level on the codec and, when
/// the stream is active, applying it to the live zlib stream. Every other tag is passed to the base
/// handler for both setting and reading.
/// </summary>
internal class TiffTagHandler : TagMethods
{
	public override bool HandleTag(ByteArrayUtil tiff, TiffTag tag, FieldValue[] values)
	{
		int stringId = 11;
		DeflateCodec codec = tiff.CurrentCodec as DeflateCodec;
		if (tag != TiffTag.ZIPQUALITY)
		{
			return base.HandleTag(tiff, tag, values);
		}
		codec.Quality = values[0].ToInt32();
		// When bit 2 of the codec state is clear (for example, a state of 1), the level is only
		// stored. A state of 3 has the bit set, so the level is applied to the stream at once.
		if ((codec.State & 2) == 0)
		{
			return true;
		}
		// DeflateParams returns 0 on success. The strategy argument is always 0 here.
		if (codec.ZStream.DeflateParams(codec.Quality, 0) == 0)
		{
			return true;
		}
		// The new quality has already been stored on the codec when this error is reported with
		// the file name and the stream's message.
		ByteArrayUtil.ErrorExt(tiff, tiff.ClientData, PdfNamedAction.DecryptString("", stringId), PdfNamedAction.DecryptString("", stringId), tiff.FileName, codec.ZStream.Message);
		return false;
	}

	public override FieldValue[] GetTagValues(ByteArrayUtil tiff, TiffTag tag)
	{
		DeflateCodec codec = tiff.CurrentCodec as DeflateCodec;
		// Reading the tag gives a one-element array holding the stored quality, whether or not it
		// has been applied to the stream.
		if (tag == TiffTag.ZIPQUALITY)
		{
			FieldValue[] result = new FieldValue[1];
			result[0].SetValue(codec.Quality);
			return result;
		}
		return base.GetTagValues(tiff, tag);
	}
}
