using System;
using LanvoDex.Actions;
/// <summary>
/// Parses a generic region segment, decodes its bitmap, and then either combines it onto the page
/// bitmap when inline or appends it to the decoder's bitmaps.
/// </summary>
internal class GenericRegionDecoder : RegionSegment
{
	private bool inlineImage;
	private bool unknownLength;
	private LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags genericRegionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
	public GenericRegionDecoder(StreamDecoder streamDecoder, bool isInline) : base(streamDecoder)
	{
		inlineImage = isInline;
	}
	/// <summary>
	/// Reads in order: the base header, one flag byte, the adaptive template bytes, then the region
	/// data; the arithmetic decoder is reset and started only when MMR is off.
	/// </summary>
	public override void ParseRegionHeader()
	{
		int key = 4;
		base.ParseRegionHeader();
		ReadGenericRegionFlags();
		bool useMmr = genericRegionFlags.GetFlagValue(PdfNamedAction.DecodeString("毋乾汉杖", key)) != 0;
		int template = genericRegionFlags.GetFlagValue(PdfNamedAction.DecodeString("毋乾汉杖", key));
		short[] adaptiveTemplateX = new short[4];
		short[] adaptiveTemplateY = new short[4];
		if (!useMmr)
		{
			// Template 0 reads four adaptive X/Y pairs and any other template reads one; unread
			// entries stay zero.
			if (template == 0)
			{
				adaptiveTemplateX[0] = ReadAdaptiveTemplateValue();
				adaptiveTemplateY[0] = ReadAdaptiveTemplateValue();
				adaptiveTemplateX[1] = ReadAdaptiveTemplateValue();
				adaptiveTemplateY[1] = ReadAdaptiveTemplateValue();
				adaptiveTemplateX[2] = ReadAdaptiveTemplateValue();
				adaptiveTemplateY[2] = ReadAdaptiveTemplateValue();
				adaptiveTemplateX[3] = ReadAdaptiveTemplateValue();
				adaptiveTemplateY[3] = ReadAdaptiveTemplateValue();
			}
			else
			{
				adaptiveTemplateX[0] = ReadAdaptiveTemplateValue();
				adaptiveTemplateY[0] = ReadAdaptiveTemplateValue();
			}
			arithmeticDecoder.ResetGenericStats(template, null);
			arithmeticDecoder.Start();
		}
		bool typicalPrediction = genericRegionFlags.GetFlagValue(PdfNamedAction.DecodeString("", key)) != 0;
		int length = segmentHeader.GetSegmentDataLength();
		// A length of -1 means the size is not given, so the stream is scanned until the byte
		// match1 is followed directly by match2.
		if (length == -1)
		{
			unknownLength = true;
			short match1;
			short match2;
			if (useMmr)
			{
				match1 = 0;
				match2 = 0;
			}
			else
			{
				match1 = 255;
				match2 = 172;
			}
			int bytesRead = 0;
			while (true)
			{
				short first = decoder.ReadByte();
				bytesRead++;
				// When the second byte fails, scanning goes on with the next byte, so that failed
				// byte is never tested as a first byte.
				if (first != match1)
				{
					continue;
				}
				short second = decoder.ReadByte();
				bytesRead++;
				if (second == match2)
				{
					break;
				}
			}
			// Drops the two matched bytes, then rewinds to where scanning began; for example, a
			// pair ending at byte 10 gives length 8.
			length = bytesRead - 2;
			decoder.MovePointer(-bytesRead);
		}
		BufferSegment bitmap = new BufferSegment(Width, Height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
		bitmap.SetFirstBit(0);
		// The MMR path passes 0 as the data length, and the other path passes length minus 18.
		bitmap.DecodeRegion(useMmr, template, typicalPrediction, false, null, adaptiveTemplateX, adaptiveTemplateY, useMmr ? 0 : length - 18);
		if (inlineImage)
		{
			Encoder2 pageSegment = decoder.FindPageSegment(segmentHeader.GetPageAssociation());
			BufferSegment pageBitmap = pageSegment.GetPageBitmap();
			int combinationOperator = Flags.GetFlagValue(PdfNamedAction.DecodeString("", key));
			// The page grows only when its height is -1 and the region reaches past the current
			// bottom.
			if (pageSegment.GetPageBitmapHeight() == -1 && YLocation + Height > pageBitmap.Height())
			{
				pageBitmap.Resize(YLocation + Height, pageSegment.GetPageInformationFlags().GetFlagValue(PdfNamedAction.DecodeString("", key)));
			}
			pageBitmap.CombineInto(bitmap, XLocation, YLocation, combinationOperator);
		}
		else
		{
			// The segment number is stored on the bitmap before it is handed to the decoder.
			bitmap.level = segmentHeader.GetSegmentNumber();
			decoder.AppendBitmap(bitmap);
		}
		// After a scanned length, four further bytes are skipped once decoding is done.
		if (unknownLength)
		{
			decoder.MovePointer(4);
		}
	}
	private void ReadGenericRegionFlags()
	{
		short val = decoder.ReadByte();
		genericRegionFlags.setFlags(val);
	}
}
