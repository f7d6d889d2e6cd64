internal partial class GenericRegionDecoder : DecoderBase {
	/// <summary>
	/// immediate decides whether Decode draws the region onto its page or hands it to kum.
	/// </summary>
	public GenericRegionDecoder(DecoderContext context, bool immediate) : base(context) {
		xtk = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
		xtl = immediate;
	}
	public override void Decode() {
		int key = 16;
		base.Decode();
		ReadFlags();
		// ReadFlags must run first, because each value below is pulled from those same flags by a
		// separate key.
		bool mmr = !(xtk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
		int template = xtk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		short[] atX = new short[4];
		short[] atY = new short[4];
		// Adaptive pixel offsets exist only without MMR: template 0 reads four x/y pairs, and any
		// other template reads one pair.
		if (!mmr)
		{
			if (template != 0)
			{
				atX[0] = kup();
				atY[0] = kup();
			}
			else
			{
				atX[0] = kup();
				atY[0] = kup();
				atX[1] = kup();
				atY[1] = kup();
				atX[2] = kup();
				atY[2] = kup();
				atX[3] = kup();
				atY[3] = kup();
			}
			kuk.abvt(template, (ResultSink)null);
			kuk.abvu();
		}
		bool typicalPrediction = !(xtk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
		int dataLength = kui.niy();
		// A length of -1 means the size is unknown, so the stream is scanned for a two-value end
		// marker; MMR and arithmetic data look for different markers.
		if (dataLength == -1)
		{
			xtm = true;
			short first;
			short second;
			if (mmr)
			{
				first = 0;
				second = 0;
			}
			else
			{
				first = 255;
				second = 172;
			}
			int count = 0;
			while (true)
			{
				short value = kum.apiz();
				count++;
				if (value != first)
				{
					continue;
				}
				value = kum.apiz();
				count++;
				if (value == second)
				{
					break;
				}
			}
			// count also covers the marker's two reads; e.g. 6 reads means 4 data values before
			// the marker.
			dataLength = count - 2;
			kum.apix(-count);
		}
		ImageData region = new ImageData(qeb, qec, kuk, kuj, kul);
		region.anpm(0);
		region.anpm(mmr, template, typicalPrediction, false, null, atX, atY, mmr ? 0 : dataLength - 18);
		if (xtl)
		{
			Renderer renderer = kum.apiq(kui.njd());
			ImageData page = renderer.tjk();
			int combination = qef.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
			// When the renderer reports -1 and qee + qec passes the page's current value, the page
			// is grown before compositing.
			if (renderer.tjl() == -1 && qee + qec > page.anpm())
			{
				page.anpl(qee + qec, renderer.tjj().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)));
			}
			page.anpm(region, qed, qee, (long)combination);
		}
		else
		{
			region.anpk = kui.nix();
			kum.apir(region);
		}
		if (xtm)
		{
			kum.apix(4);
		}
	}
	private void ReadFlags() {
		short flags = kum.apiz();
		xtk.setFlags(flags);
	}
}
