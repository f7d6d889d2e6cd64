/*
 * Handles TIFF decode errors and the JPEG and fax tags of a TIFF directory. ErrorHandlerOperator
 * reports messages through BufferDecoder with its data source. TiffJpegTagHandler keeps these tag
 * values in the SessionContext held in decoder.ane: ApplyTag stores them, GetTagValues reads them
 * back, and WriteTags prints those whose bits are set. Any other tag goes to the base handler.
 */
using System;
using System.IO;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
using Spire.PdfViewer.Decode.Tiff.Classic;
using Spire.PdfViewer.Decode.Tiff.Classic.Internal;

class ErrorHandlerOperator : HandlerBase
{
	private DataSource dataSource;

	public ErrorHandlerOperator(DataSource source)
	{
		dataSource = source;
	}

	/// <summary>
	/// Reports the message, calls dataSource.ckb.bvf, and then throws the message as an Exception,
	/// so a caller never continues past it. ReportError reports in the same way but does not throw.
	/// </summary>
	public override void ThrowError()
	{
		string message = this.ᜃ();
		BufferDecoder.ᜁ(dataSource.clb(), dataSource.clb().ank, LookUpTableFPInterp.b("湱湰水渵测渱清", 14), LookUpTableFPInterp.b("湱湰水渵测渱清", 14), new object[] { message });
		dataSource.ckb.bvf();
		throw new Exception(message);
	}

	public override void ReportError()
	{
		string message = this.ᜃ();
		BufferDecoder.ᜀ(dataSource.clb(), dataSource.clb().ank, LookUpTableFPInterp.b("湱湰水渵测渱清", 12), LookUpTableFPInterp.b("湱湰水渵测渱清", 12), new object[] { message });
	}
}

internal class TiffJpegTagHandler : TiffTagHandlerBase
{
	public override bool ApplyTag(BufferDecoder decoder, TiffTag tag, Datum[] values)
	{
		SessionContext context = decoder.ane as SessionContext;
		switch (tag)
		{
		case TiffTag.FAXSUBADDRESS:
			BufferDecoder.ᜀ(out context.chu, values[0].ToString());
			break;
		case TiffTag.FAXRECVPARAMS:
			context.cht = values[0].AsInt32();
			break;
		case TiffTag.FAXRECVTIME:
			context.chv = values[0].AsInt32();
			break;
		case TiffTag.FAXDCS:
			BufferDecoder.ᜀ(out context.chw, values[0].ToString());
			break;
		case TiffTag.JPEGTABLES:
		{
			int length = values[0].AsInt32();
			byte[] tables = length > 0 ? values[1].ToByteArrayElementwise() : null;
			if (tables != null && length <= tables.Length)
			{
				context.chn = new byte[length];
				Buffer.BlockCopy(tables, 0, context.chn, 0, length);
				context.cho = length;
				decoder.aov(66);
			}
			else
			{
				return false;
			}
			break;
		}
		// Tags that return inside the switch skip the field lookup below, so no field bit is set
		// and the directory is not marked dirty.
		case TiffTag.JPEGQUALITY:
			context.chp = values[0].AsInt32();
			return true;
		case TiffTag.JPEGCOLORMODE:
			context.chq = (JpegColorMode)values[0].AsInt16();
			context.cik();
			return true;
		case TiffTag.JPEGTABLESMODE:
			context.chr = (JpegTablesMode)values[0].AsInt16();
			return true;
		// Setting chs first makes InitYCbCrSubsampling return early, so it does not replace an
		// explicit subsampling tag.
		case TiffTag.YCBCRSUBSAMPLING:
			context.chs = true;
			return base.ApplyTag(decoder, tag, values);
		case TiffTag.PHOTOMETRIC:
		{
			bool result = base.ApplyTag(decoder, tag, values);
			// cik runs after a JPEGCOLORMODE change and after a PHOTOMETRIC change. For
			// PHOTOMETRIC, it runs only after the base handler has stored the new value.
			context.cik();
			return result;
		}
		default:
			return base.ApplyTag(decoder, tag, values);
		}
		// Only tags that break out of the switch reach this point. A tag with no field entry
		// returns false even though its value is already stored. Otherwise the tag's field bit is
		// set and the directory is marked DIRTYDIRECT.
		ColorEntry entry = decoder.ᜂ(tag);
		if (entry == null)
		{
			return false;
		}
		decoder.aov((int)entry.ᜄ());
		decoder.amw |= TiffFlags.DIRTYDIRECT;
		return true;
	}

	public override Datum[] GetTagValues(BufferDecoder decoder, TiffTag tag)
	{
		SessionContext context = decoder.ane as SessionContext;
		Datum[] result = null;
		switch (tag)
		{
		case TiffTag.FAXRECVPARAMS:
			// Calling SetValue on result[0] of a fresh array works only because Datum is a value
			// type, so each element already exists.
			result = new Datum[1];
			result[0].SetValue(context.cht);
			break;
		case TiffTag.FAXRECVTIME:
			result = new Datum[1];
			result[0].SetValue(context.chv);
			break;
		case TiffTag.JPEGQUALITY:
			result = new Datum[1];
			result[0].SetValue(context.chp);
			break;
		case TiffTag.JPEGCOLORMODE:
			result = new Datum[1];
			result[0].SetValue(context.chq);
			break;
		case TiffTag.JPEGTABLES:
			result = new Datum[2];
			result[0].SetValue(context.cho);
			result[1].SetValue(context.chn);
			break;
		case TiffTag.JPEGTABLESMODE:
			result = new Datum[1];
			result[0].SetValue(context.chr);
			break;
		case TiffTag.FAXSUBADDRESS:
			result = new Datum[1];
			result[0].SetValue(context.chu);
			break;
		case TiffTag.YCBCRSUBSAMPLING:
			InitYCbCrSubsampling(decoder);
			return base.GetTagValues(decoder, tag);
		case TiffTag.FAXDCS:
			result = new Datum[1];
			result[0].SetValue(context.chw);
			break;
		default:
			return base.GetTagValues(decoder, tag);
		}
		return result;
	}

	public override void WriteTags(BufferDecoder decoder, Stream stream, TiffPrintFlags flags)
	{
		SessionContext context = decoder.ane as SessionContext;
		// Bits 66 to 70 are checked one at a time, and each set bit writes one value through the
		// same format string. Bit 66 is the one ApplyTag sets for JPEGTABLES.
		if (decoder.aom(66))
		{
			BufferDecoder.ᜀ(stream, LookUpTableFPInterp.b("渱渹渳渱漿温渾渰溹渾", 7), new object[] { context.cho });
		}
		if (decoder.aom(67))
		{
			BufferDecoder.ᜀ(stream, LookUpTableFPInterp.b("渱渹渳渱漿温渾渰溹渾", 7), new object[] { context.cht });
		}
		if (decoder.aom(68))
		{
			BufferDecoder.ᜀ(stream, LookUpTableFPInterp.b("渱渹渳渱漿温渾渰溹渾", 7), new object[] { context.chu });
		}
		if (decoder.aom(69))
		{
			BufferDecoder.ᜀ(stream, LookUpTableFPInterp.b("渱渹渳渱漿温渾渰溹渾", 7), new object[] { context.chv });
		}
		if (decoder.aom(70))
		{
			BufferDecoder.ᜀ(stream, LookUpTableFPInterp.b("渱渹渳渱漿温渾渰溹渾", 7), new object[] { context.chw });
		}
	}

	private static void InitYCbCrSubsampling(BufferDecoder decoder)
	{
		SessionContext context = decoder.ane as SessionContext;
		context.ᜀ(false, false);
		// context.ᜀ(false, false) has already run at this point. The steps below run only when
		// chk.ᜂ() holds, chs is still unset and the photometric value is YCbCr. chs is set next,
		// so later calls return here.
		if (!context.chk.ᜂ() || context.chs || decoder.amy.ᜋ != Photometric.YCBCR)
		{
			return;
		}
		context.chs = true;
		// decoder.ᜧ() chooses between aos(0) and aoq(0). The result decides whether chl and chm
		// are stored as the subsampling tag and ana is set to -1.
		bool apply = decoder.ᜧ() ? decoder.aos(0) : decoder.aoq(0);
		if (apply)
		{
			TiffTag tiffTag = TiffTag.YCBCRSUBSAMPLING;
			object[] array = new object[2]
			{
				context.chl,
				context.chm
			};
			decoder.ᜀ(tiffTag, array);
			decoder.ana = -1;
		}
	}
}
