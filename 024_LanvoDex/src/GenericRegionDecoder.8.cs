/*
 * Decodes one generic region segment. It reads a flag byte and, for arithmetic coding, the
 * adaptive template pixel offsets, then starts the arithmetic decoder. If the header gives no data
 * length, it finds one by scanning for an end marker. It then decodes a bitmap of the region's
 * size and either stores it under the segment number or combines it into the page bitmap at the
 * region's position.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal partial class GenericRegionDecoder : ContentBase
{
	/// <summary>
	/// inlineImage decides at the end whether the decoded bitmap is combined into the page or
	/// appended to the decoder's bitmaps.
	/// </summary>
	public GenericRegionDecoder(ContentSource source, bool inlineImage) : base(source)
	{
		genericRegionFlags = new GenericRegionFlags();
		this.inlineImage = inlineImage;
	}

	public override void Execute()
	{
		base.Execute();
		ReadGenericRegionFlags();
		bool useMmr = genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 1)) != 0;
		int template = genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 1));
		short[] adaptiveTemplateX = new short[4];
		short[] adaptiveTemplateY = new short[4];
		// Offsets are read only for arithmetic coding: four x/y pairs for template 0, one pair
		// otherwise; unread entries stay 0.
		if (!useMmr)
		{
			if (template == 0)
			{
				adaptiveTemplateX[0] = readUnsignedByte();
				adaptiveTemplateY[0] = readUnsignedByte();
				adaptiveTemplateX[1] = readUnsignedByte();
				adaptiveTemplateY[1] = readUnsignedByte();
				adaptiveTemplateX[2] = readUnsignedByte();
				adaptiveTemplateY[2] = readUnsignedByte();
				adaptiveTemplateX[3] = readUnsignedByte();
				adaptiveTemplateY[3] = readUnsignedByte();
			}
			else
			{
				adaptiveTemplateX[0] = readUnsignedByte();
				adaptiveTemplateY[0] = readUnsignedByte();
			}
			// Statistics are reset for this template and the decoder is started before any bitmap
			// data is consumed.
			arithmeticDecoder.ResetGenericStats(template, null);
			arithmeticDecoder.Start();
		}
		bool typicalPrediction = genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 1)) != 0;
		int length = segmentHeader.GetSegmentDataLength();
		// -1 means the data length is unknown; the end marker searched for differs between MMR and
		// arithmetic coding.
		if (length == -1)
		{
			unknownLength = true;
			short endMarkerFirst;
			short endMarkerSecond;
			if (useMmr)
			{
				endMarkerFirst = 0;
				endMarkerSecond = 0;
			}
			else
			{
				endMarkerFirst = 255;
				endMarkerSecond = 172;
			}
			int bytesRead = 0;
			while (true)
			{
				short first = decoder.ReadByte();
				bytesRead++;
				if (first != endMarkerFirst)
				{
					continue;
				}
				// On a mismatch the loop resumes after this byte, so it is not rechecked as a
				// first marker byte.
				short second = decoder.ReadByte();
				bytesRead++;
				if (second == endMarkerSecond)
				{
					break;
				}
			}
			// Example: if the marker ends after 10 bytes, length is 8, the bytes before the
			// marker, and the pointer rewinds all 10 so decoding starts at the data.
			length = bytesRead - 2;
			decoder.MovePointer(-bytesRead);
		}
		LayoutEntry bitmap = new LayoutEntry(regionBitmapWidth, regionBitmapHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
		bitmap.Clear(0);
		bitmap.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveTemplateX, adaptiveTemplateY, useMmr ? 0 : length - 18);
		if (!inlineImage)
		{
			bitmap.BitmapNumber = segmentHeader.GetSegmentNumber();
			decoder.AppendBitmap(bitmap);
		}
		else
		{
			RegionBuffer pageSegment = decoder.FindPageSegment(segmentHeader.GetPageAssociation());
			LayoutEntry pageBitmap = pageSegment.GetPageBitmap();
			long combinationOperator = regionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 1));
			// The page grows only when its height is unknown and the region reaches past it, e.g.
			// y 100, height 50 on 120 rows gives 150.
			if (pageSegment.GetPageBitmapHeight() == -1 && regionBitmapYLocation + regionBitmapHeight > pageBitmap.GetHeight())
			{
				pageBitmap.Expand(regionBitmapYLocation + regionBitmapHeight, pageSegment.GetPageInformationFlags().GetFlagValue(PdfNamedAction.DecryptString("", 1)));
			}
			pageBitmap.Combine(bitmap, regionBitmapXLocation, regionBitmapYLocation, combinationOperator);
		}
		// This extra step happens only when the length was found by scanning.
		if (unknownLength)
		{
			decoder.MovePointer(4);
		}
	}

	private void ReadGenericRegionFlags()
	{
		short flagsByte = decoder.ReadByte();
		genericRegionFlags.setFlags(flagsByte);
	}
}
