/*
 * Decodes a JBIG2 generic region segment. It reads the region flags first, so regionFlags is
 * filled before any flag is queried, then reads the adaptive pixel offsets when the region is not
 * MMR coded. Next it finds the data length, scanning for a terminator when no length is given. It
 * decodes into a new BlockRecord and then either combines that bitmap onto the page bitmap or
 * passes it to kir.alib, depending on the constructor's flag.
 */
#pragma warning disable
internal partial class GenericRegionDecoder : DecoderBase
{
	public GenericRegionDecoder(ExecutionContext context, bool mmr)
		: base(context)
	{
		regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
		mmrCoded = mmr;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		ReadRegionFlags();
		bool isMmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
		int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		if (!isMmr)
		{
			// Template 0 reads four adaptive pixel X/Y pairs; every other template reads one pair.
			if (template != 0)
			{
				adaptiveX[0] = kiu();
				adaptiveY[0] = kiu();
			}
			else
			{
				adaptiveX[0] = kiu();
				adaptiveY[0] = kiu();
				adaptiveX[1] = kiu();
				adaptiveY[1] = kiu();
				adaptiveX[2] = kiu();
				adaptiveY[2] = kiu();
				adaptiveX[3] = kiu();
				adaptiveY[3] = kiu();
			}
			kip.zne(template, (ColorPalette2)null);
			kip.znf();
		}
		bool typicalPrediction = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
		int dataLength = kin.mrx();
		// A length of -1 means the size is not given. Bytes are scanned until the two-byte
		// terminator (0 0 for MMR, 255 172 otherwise), and then the reader is rewound to where
		// scanning began.
		if (dataLength == -1)
		{
			stripeEnded = true;
			short firstMarker;
			short secondMarker;
			if (isMmr)
			{
				firstMarker = 0;
				secondMarker = 0;
			}
			else
			{
				firstMarker = 255;
				secondMarker = 172;
			}
			int bytesRead = 0;
			while (true)
			{
				short value = kir.alij();
				bytesRead++;
				if (value != firstMarker)
				{
					continue;
				}
				value = kir.alij();
				bytesRead++;
				if (value == secondMarker)
				{
					break;
				}
			}
			// Leaves out the two terminator bytes. For example, 50 bytes scanned give a length of
			// 48, and rewinding by 50 returns the reader to the start of the data.
			dataLength = bytesRead - 2;
			kir.alih(-bytesRead);
		}
		BlockRecord bitmap = new BlockRecord(pfy, pfz, kip, kio, kiq);
		bitmap.ajwa(0);
		bitmap.ajwa(isMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, isMmr ? 0 : (dataLength - 18));
		if (mmrCoded)
		{
			PixelSink pageSink = kir.alia(kin.msc());
			BlockRecord pageBitmap = pageSink.sgx();
			int combinationOperator = pgc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
			// When sgy() is -1 and pgb + pfz exceeds the page bitmap's ajwa(), the page bitmap is
			// first extended to pgb + pfz before the region is combined at (pga, pgb).
			if (pageSink.sgy() == -1 && pgb + pfz > pageBitmap.ajwa())
			{
				pageBitmap.ajvz(pgb + pfz, pageSink.sgw().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)));
			}
			pageBitmap.ajwa(bitmap, pga, pgb, (long)combinationOperator);
		}
		else
		{
			bitmap.ajvy = kin.mrw();
			kir.alib(bitmap);
		}
		if (stripeEnded)
		{
			// Skips four more bytes, but only when the length had to be found by scanning.
			kir.alih(4);
		}
	}

	private void ReadRegionFlags()
	{
		short flags = kir.alij();
		regionFlags.setFlags(flags);
	}
}
