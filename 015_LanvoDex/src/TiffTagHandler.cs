/*
 * Stores, returns and prints fax-related TIFF tag values held in a FaxParameters object kept as
 * the DiagnosticLog's CodecData. ApplyTag copies each known tag's first value into that object,
 * then marks the tag's field bit and sets TiffFlags.DIRTYDIRECT. GetTagValues wraps the stored
 * value in a one-element array, and PrintTagInfo writes every set field to a stream. Tags not
 * handled here are passed to TagHandlerBase, and every method expects CodecData to be a
 * FaxParameters.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal class TiffTagHandler : TagHandlerBase
{
	public override bool ApplyTag(DiagnosticLog tif, TiffTag tag, TagValue[] values)
	{
		// Each case below reads only values[0], so the caller must supply at least one value for
		// these tags.
		FaxParameters faxParameters = tif.CodecData as FaxParameters;
		switch (tag)
		{
		case TiffTag.BADFAXLINES:
			faxParameters.BadFaxLines = values[0].ToUInt();
			break;
		case TiffTag.CLEANFAXDATA:
			faxParameters.CleanFaxData = (CleanFaxData)values[0].ToUShort();
			break;
		case TiffTag.CONSECUTIVEBADFAXLINES:
			faxParameters.BadFaxRun = values[0].ToUInt();
			break;
		case TiffTag.FAXRECVPARAMS:
			faxParameters.RecvParams = values[0].ToUInt();
			break;
		case TiffTag.FAXRECVTIME:
			faxParameters.RecvTime = values[0].ToUInt();
			break;
		case TiffTag.FAXSUBADDRESS:
			DiagnosticLog.SetString(out faxParameters.SubAddress, values[0].ToString());
			break;
		case TiffTag.FAXDCS:
			DiagnosticLog.SetString(out faxParameters.FaxDcs, values[0].ToString());
			break;
		case TiffTag.GROUP3OPTIONS:
			// GROUP3OPTIONS is stored only under CCITTFAX3 compression. Otherwise the value is
			// dropped, but the break still leads to the field bit being set below.
			if (tif.Directory.Compression == Compression.CCITTFAX3)
			{
				faxParameters.GroupOptions = (Group3Opt)values[0].ToInt();
			}
			break;
		case TiffTag.GROUP4OPTIONS:
			// GROUP4OPTIONS shares the GroupOptions field, cast to Group3Opt, and is stored only
			// under CCITTFAX4.
			if (tif.Directory.Compression == Compression.CCITTFAX4)
			{
				faxParameters.GroupOptions = (Group3Opt)values[0].ToInt();
			}
			break;
		case TiffTag.FAXMODE:
			// FAXMODE and FAXFILLFUNC return at once, so they set no field bit and leave the flags
			// unchanged.
			faxParameters.Mode = (FaxMode)values[0].ToInt();
			return true;
		case TiffTag.FAXFILLFUNC:
			// Any value that is not a DiagnosticLog.ObjectRef leaves FillFunc null.
			faxParameters.FillFunc = values[0].ToObject() as DiagnosticLog.ObjectRef;
			return true;
		default:
			return base.ApplyTag(tif, tag, values);
		}
		// Only the cases that break reach this point. An unknown field reports failure even though
		// its value has already been stored.
		TiffFieldInfo field = tif.FindField(tag);
		if (field == null)
		{
			return false;
		}
		tif.SetFieldBit((int)field.GetFieldBit());
		// The flag is OR-ed in, so any flags already set are kept.
		tif.Flags |= TiffFlags.DIRTYDIRECT;
		return true;
	}

	public override TagValue[] GetTagValues(DiagnosticLog tif, TiffTag tag)
	{
		FaxParameters faxParameters = tif.CodecData as FaxParameters;
		TagValue[] array = new TagValue[1];
		switch (tag)
		{
		case TiffTag.BADFAXLINES:
			array[0].Set((object)faxParameters.BadFaxLines);
			break;
		case TiffTag.CLEANFAXDATA:
			array[0].Set((object)faxParameters.CleanFaxData);
			break;
		case TiffTag.CONSECUTIVEBADFAXLINES:
			array[0].Set((object)faxParameters.BadFaxRun);
			break;
		case TiffTag.FAXRECVPARAMS:
			array[0].Set((object)faxParameters.RecvParams);
			break;
		case TiffTag.FAXRECVTIME:
			array[0].Set((object)faxParameters.RecvTime);
			break;
		case TiffTag.FAXSUBADDRESS:
			array[0].Set((object)faxParameters.SubAddress);
			break;
		case TiffTag.FAXDCS:
			array[0].Set((object)faxParameters.FaxDcs);
			break;
		case TiffTag.FAXFILLFUNC:
			array[0].Set((object)faxParameters.FillFunc);
			break;
		case TiffTag.GROUP3OPTIONS:
		// Both option tags return the same GroupOptions value, whatever the compression.
		case TiffTag.GROUP4OPTIONS:
			array[0].Set((object)faxParameters.GroupOptions);
			break;
		case TiffTag.FAXMODE:
			array[0].Set((object)faxParameters.Mode);
			break;
		default:
			// Unhandled tags return the base handler's result rather than the local array.
			return base.GetTagValues(tif, tag);
		}
		return array;
	}

	public override void PrintTagInfo(DiagnosticLog tif, Stream stream, TiffPrintFlags flags)
	{
		FaxParameters faxParameters = tif.CodecData as FaxParameters;
		// Each block below prints only when its numbered field bit was set by ApplyTag or
		// elsewhere.
		if (tif.IsFieldSet(73))
		{
			// In the non-CCITTFAX4 branch, separator starts as one string and is replaced after
			// each printed option, so later options get a different leading text.
			string separator = PdfNamedAction.b("", 2);
			// Under CCITTFAX4 only the UNCOMPRESSED bit is reported. For any other compression,
			// ENCODING2D, FILLBITS and UNCOMPRESSED are checked in that order.
			if (tif.Directory.Compression == Compression.CCITTFAX4)
			{
				DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
				if ((faxParameters.GroupOptions & Group3Opt.UNCOMPRESSED) != 0)
				{
					DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { separator });
				}
			}
			else
			{
				DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
				if ((faxParameters.GroupOptions & Group3Opt.ENCODING2D) != 0)
				{
					DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { separator });
					separator = PdfNamedAction.b("", 2);
				}
				if ((faxParameters.GroupOptions & Group3Opt.FILLBITS) != 0)
				{
					DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { separator });
					separator = PdfNamedAction.b("", 2);
				}
				if ((faxParameters.GroupOptions & Group3Opt.UNCOMPRESSED) != 0)
				{
					DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { separator });
				}
			}
			// The raw GroupOptions value is passed as both format arguments.
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[2] { faxParameters.GroupOptions, faxParameters.GroupOptions });
		}
		if (tif.IsFieldSet(67))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
			// A CleanFaxData value outside the three cases prints no extra text, only the line
			// that follows.
			switch (faxParameters.CleanFaxData)
			{
			case CleanFaxData.CLEAN:
				DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
				break;
			case CleanFaxData.REGENERATED:
				DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
				break;
			case CleanFaxData.UNCLEAN:
				DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[0]);
				break;
			}
			// As with GroupOptions, the same value fills both format arguments.
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[2] { faxParameters.CleanFaxData, faxParameters.CleanFaxData });
		}
		// Each remaining field prints its single stored value when its bit is set.
		if (tif.IsFieldSet(66))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.BadFaxLines });
		}
		if (tif.IsFieldSet(68))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.BadFaxRun });
		}
		if (tif.IsFieldSet(69))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.RecvParams });
		}
		if (tif.IsFieldSet(70))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.SubAddress });
		}
		if (tif.IsFieldSet(71))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.RecvTime });
		}
		if (tif.IsFieldSet(72))
		{
			DiagnosticLog.Print(stream, PdfNamedAction.b("", 2), new object[1] { faxParameters.FaxDcs });
		}
	}
}
