/*
 * Decodes a JBIG2 generic region segment. It reads the region flags and, when MMR is not used,
 * reads the adaptive pixel offsets and prepares the decoder. When the data length is unknown, it
 * scans ahead for a terminating marker pair to measure the length. The decoded bitmap is then
 * either combined into the page right away or stored for later segments.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Render.Decode.JBIG2;

internal partial class GenericRegionDecoder : FlagStreamBase
{
	public GenericRegionDecoder(ContentStream stream, bool immediate)
		: base(stream)
	{
		hpl = new GenericRegionFlags();
		hpm = immediate;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		ReadRegionFlags();
		bool useMmr = hpl.GetFlagValue(Pdf3DActivation.b("", 8)) != 0;
		int template = hpl.GetFlagValue(Pdf3DActivation.b("", 8));
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		if (!useMmr)
		{
			// Template 0 takes four adaptive offset pairs, and any other template takes one. MMR
			// data reads none.
			if (template == 0)
			{
				adaptiveX[0] = enh();
				adaptiveY[0] = enh();
				adaptiveX[1] = enh();
				adaptiveY[1] = enh();
				adaptiveX[2] = enh();
				adaptiveY[2] = enh();
				adaptiveX[3] = enh();
				adaptiveY[3] = enh();
			}
			else
			{
				adaptiveX[0] = enh();
				adaptiveY[0] = enh();
			}
			enc.mcw(template, default(ContentResources));
			enc.mdi();
		}

		bool typicalPrediction = hpl.GetFlagValue(Pdf3DActivation.b("", 8)) != 0;
		int dataLength = ena.raa();
		// A length of -1 means the length is unknown. The loop counts bytes up to and including
		// the marker pair, so ten bytes read gives a data length of 8. It then rewinds by the
		// bytes it read, so decoding starts at the region data.
		if (dataLength == -1)
		{
			hpn = true;
			short firstMarker;
			short secondMarker;
			if (useMmr)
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
				short current = ene.acrn();
				bytesRead++;
				if (current != firstMarker)
				{
					continue;
				}
				current = ene.acrn();
				bytesRead++;
				if (current == secondMarker)
				{
					break;
				}
			}
			dataLength = bytesRead - 2;
			ene.acrl(-bytesRead);
		}

		BitmapBuffer region = new BitmapBuffer(eni, enj, enc, enb, end);
		region.xso(0);
		region.xso(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);

		// In immediate mode the region is drawn onto its page at enk, enl. If page.uck() is -1 and
		// the region's bottom edge (enl+enj) is past the value xso() reports, the page bitmap is
		// first grown through xsp.
		if (hpm)
		{
			Handle page = ene.acrg(ena.rab());
			BitmapBuffer pageBitmap = page.ucj();
			long combination = enm.GetFlagValue(Pdf3DActivation.b("", 8));
			if (page.uck() == -1 && enl + enj > pageBitmap.xso())
			{
				pageBitmap.xsp(enl + enj, page.uci().GetFlagValue(Pdf3DActivation.b("", 8)));
			}
			pageBitmap.xso(region, enk, enl, combination);
		}
		else
		{
			region.xsm = ena.qzv();
			ene.acrf(region);
		}

		// After an unknown-length region, four more bytes after the marker are skipped.
		if (hpn)
		{
			ene.acrl(4);
		}
	}

	private void ReadRegionFlags()
	{
		short flags = ene.acrn();
		hpl.setFlags(flags);
	}
}
