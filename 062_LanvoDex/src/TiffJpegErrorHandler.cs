using LanvoDex.Actions;
using LanvoDex.Asn.Builders;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Decode.Tiff.Interfaces;
using LanvoDex.Graphics.Layout;
using LanvoDex.Graphics.Revisions;
using LanvoDex.Graphics.Shadings;
using LanvoDex.HtmlConverter.Qt;
using System;
using LanvoDex.Forms.Fields;
using LanvoDex.General;
using LanvoDex.General.Encrypt;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Lists;
using LanvoDex.Security;

/// <summary>
/// Routes errors and warnings raised by the JPEG engine back to the owning TiffJpegCodec's TIFF
/// object through ByteArrayUtil, passing along the TIFF's client data.
/// </summary>
internal class TiffJpegErrorHandler : HandlerBase
{
	private TiffJpegCodec codec;

	public TiffJpegErrorHandler(TiffJpegCodec owner)
	{
		codec = owner;
	}

	public override void RaiseFatal()
	{
		int stringId = 12;
		string message = FormatMessage();
		ByteArrayUtil.ErrorExt(codec.GetTiff(), codec.GetTiff().ClientData, PdfNamedAction.DecryptString("", stringId), PdfNamedAction.DecryptString("", stringId), message);
		// After a fatal error is reported, the codec's common state is aborted before the
		// exception is thrown, so the engine is stopped before control leaves the decoder.
		codec.CommonState.Abort();
		throw new Exception(message);
	}

	public override void ReportWarning()
	{
		int stringId = 17;
		string message = FormatMessage();
		// Warnings are only reported; nothing is aborted and decoding goes on.
		ByteArrayUtil.WarningExt(codec.GetTiff(), codec.GetTiff().ClientData, PdfNamedAction.DecryptString("", stringId), PdfNamedAction.DecryptString("", stringId), message);
	}
}
