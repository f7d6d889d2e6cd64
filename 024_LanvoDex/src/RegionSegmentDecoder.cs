/*
 * Decodes one region segment into a bitmap read from Handler's stream. ReadSegment first reads the
 * base header, then one flag byte into flags, then adaptive offsets and arithmetic decoder setup
 * when useMmr is false. It then finds the data length, decodes the bitmap, and either merges it
 * into the page bitmap or stores it with Handler under its segment number. Every step reads from
 * the current stream position, so the steps must keep this order.
 */
using LanvoDex.General.Render.Decode.JBIG2;

internal class RegionSegmentDecoder : CacheBase
{
	private GenericRegionFlags flags;

	private bool inlineImage;

	private bool unknownLength;

	public RegionSegmentDecoder(BuildContext context, bool inlineImage)
		: base(context)
	{
		flags = new GenericRegionFlags();
		this.inlineImage = inlineImage;
	}

	public override void ReadSegment()
	{
		base.ReadSegment();
		ReadFlags();
		bool useMmr = flags.GetFlagValue("dTJbVykObYmPB") != 0;
		int template = flags.GetFlagValue("dTJbVykObYmPB");
		// Entries that are not read stay 0: template 0 fills all four pairs, and any other
		// template fills only the first.
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		if (!useMmr)
		{
			if (template == 0)
			{
				adaptiveX[0] = ReadSignedByte();
				adaptiveY[0] = ReadSignedByte();
				adaptiveX[1] = ReadSignedByte();
				adaptiveY[1] = ReadSignedByte();
				adaptiveX[2] = ReadSignedByte();
				adaptiveY[2] = ReadSignedByte();
				adaptiveX[3] = ReadSignedByte();
				adaptiveY[3] = ReadSignedByte();
			}
			else
			{
				adaptiveX[0] = ReadSignedByte();
				adaptiveY[0] = ReadSignedByte();
			}
			// Decoder statistics are reset and decoding started only on the useMmr == false path;
			// the MMR path leaves them untouched.
			ArithmeticDecoder.ResetGenericStats(template, null);
			ArithmeticDecoder.Start();
		}
		bool typicalPrediction = flags.GetFlagValue("dTJbVykObYmPB") != 0;
		int length = ElementCounter.GetDataLength();
		// A length of -1 means the header gave none, so the data is scanned for a two-byte end
		// marker instead.
		if (length == -1)
		{
			unknownLength = true;
			short endMarker1;
			short endMarker2;
			if (useMmr)
			{
				endMarker1 = 0;
				endMarker2 = 0;
			}
			else
			{
				endMarker1 = 255;
				endMarker2 = 172;
			}
			int bytesRead = 0;
			// bytesRead counts every consumed byte, marker included. For example, if the marker
			// sits at bytes 5 and 6, bytesRead is 6 and length is 4, and the rewind of 6 returns
			// the pointer to the start of the data for decoding.
			while (true)
			{
				short first = Handler.ReadByte();
				bytesRead++;
				if (first != endMarker1)
				{
					continue;
				}
				short second = Handler.ReadByte();
				bytesRead++;
				if (second == endMarker2)
				{
					length = bytesRead - 2;
					break;
				}
			}
			Handler.MovePointer(-bytesRead);
		}
		BitmapGrid bitmap = new BitmapGrid(RegionWidth, RegionHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
		bitmap.Clear(0);
		bitmap.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : (length - 18));
		if (inlineImage)
		{
			ObjectFactory pageSegment = Handler.FindPageSegment(ElementCounter.GetPageAssociation());
			BitmapGrid pageBitmap = pageSegment.GetPageBitmap();
			int combinationOperator = RegionFlags.GetFlagValue("dTJbVykObYmPB");
			// The page bitmap grows only when the page height is recorded as -1 and the region
			// reaches past its current bottom edge.
			if (pageSegment.GetPageBitmapHeight() == -1 && RegionY + RegionHeight > pageBitmap.GetHeight())
			{
				pageBitmap.Expand(RegionY + RegionHeight, pageSegment.GetPageFlags().GetFlagValue("dTJbVykObYmPB"));
			}
			pageBitmap.Combine(bitmap, RegionX, RegionY, combinationOperator);
		}
		else
		{
			bitmap.BitmapNumber = ElementCounter.GetSegmentNumber();
			Handler.AppendBitmap(bitmap);
		}
		// This skip happens only when the length had to be found by scanning.
		if (unknownLength)
		{
			Handler.MovePointer(4);
		}
	}

	private void ReadFlags()
	{
		short value = Handler.ReadByte();
		flags.setFlags(value);
	}
}
