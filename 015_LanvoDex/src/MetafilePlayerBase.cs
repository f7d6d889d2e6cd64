/*
 * Plays a metafile record by record, leaving header parsing and per-record handling to subclasses
 * through ReadHeader and OnRecordStart. Play seeks the source stream, creates both readers and
 * reads the header. It then loops over records until the stream ends, a stop request arrives or a
 * terminating record appears. Dispose releases whichever readers were created.
 */
using System;
using System.IO;

internal abstract class MetafilePlayerBase : ShapeBrush, IDisposable
{
	protected BinaryRecordReader binaryReader;

	protected spr3741 metafileReader;

	protected abstract void ReadHeader();

	protected abstract void OnRecordStart();

	protected MetafilePlayerBase(RenderContext6 context, LayoutCache layoutCache)
		: base(context, layoutCache)
	{
	}

	public override void Dispose()
	{
		base.Dispose();
		binaryReader?.ajum();
		metafileReader?.Dispose();
	}

	protected override DrawingElement Play()
	{
		Stream stream = klb().aewx();
		stream.Position = klb().aewy();
		binaryReader = new BinaryRecordReader(stream);
		metafileReader = new spr3741(binaryReader);
		ReadHeader();
		while (stream.Position < stream.Length)
		{
			if (kla().IsBusy && kkz())
			{
				break;
			}
			// A record header is 8 bytes, so with fewer bytes left the loop stops instead of
			// reading past the end.
			if (stream.Position + 8 > stream.Length)
			{
				break;
			}
			metafileReader.adiu();
			// A record size under 8 cannot cover its own header, so playback ends.
			if (metafileReader.adit() < 8)
			{
				break;
			}
			if ((int)metafileReader.adis() == 0)
			{
				break;
			}
			if (metafileReader.adis() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEOF)
			{
				break;
			}
			OnRecordStart();
			metafileReader.adiv();
		}
		return __nef2d127de37b942baad06145();
	}
}
