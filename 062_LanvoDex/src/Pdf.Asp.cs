/*
 * Plays a metafile through a GDI player and an EMF+ player that share one graphics target, with
 * the EMF+ player using the GDI player's context. GDI comment records go to the GDI processor,
 * first moving any pending EMF+ image into the GDI builder when EMF+ handling is active; other
 * records go to the EMF+ player only in that case. DualModeRenderer tries this playback first and
 * reruns with PipelineProcessor when fallback is flagged and allowed.
 */
using System;
using LanvoDex;
using System.Drawing;

internal class DualRecordReader : RecordReader2
{
	private EmfPlusPlayer emfPlusPlayer;

	private GdiPlayer gdiPlayer;

	public DualRecordReader(MetafileReader reader, RenderOptions options)
		: base(reader, options)
	{
	}

	public override void ReleaseResources()
	{
		base.ReleaseResources();
		GC.Collect();
	}

	protected override void BeginPlayback()
	{
		// The GDI player is built first because the EMF+ player takes its context.
		gdiPlayer = new GdiPlayer(GetGraphics(), GetBounds(), GetOptions());
		emfPlusPlayer = new EmfPlusPlayer(GetGraphics(), GetBounds(), gdiPlayer.GetContext(), GetScale(), GetOptions());
	}

	protected override DocumentNode BuildResult()
	{
		if (!gdiPlayer.GetState().HasContent())
		{
			return gdiPlayer.GetBuilder().Build();
		}
		return emfPlusPlayer.GetResult();
	}

	protected override void EndPlayback()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType recordType = currentRecord.GetRecordType();
		if (recordType == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment)
		{
			if (gdiPlayer.GetProcessor().IsInEmfPlusBlock() || GetOptions().IsEmfPlusEnabled())
			{
				// Flushing before the comment is processed keeps earlier EMF+ drawing ahead of
				// what the comment adds.
				FlushImage();
			}
			gdiPlayer.GetProcessor().Process(recordData, GetDeviceContext());
			return;
		}
		if (gdiPlayer.GetProcessor().IsInEmfPlusBlock() || GetOptions().IsEmfPlusEnabled())
		{
			emfPlusPlayer.PlayRecord(currentRecord.GetRecordType());
			RenderOptions options = GetOptions();
			// OR-ing keeps the flag set once any record has asked for fallback.
			options.SetNeedsFallback(options.GetNeedsFallback() | emfPlusPlayer.RequiresFallback());
		}
	}

	private void FlushImage()
	{
		gdiPlayer.GetBuilder().AddImage(emfPlusPlayer.GetImage());
		emfPlusPlayer.Reset();
	}
}

internal class DualModeRenderer : MetafileRenderer
{
	public DualModeRenderer(MetafileReader reader, RenderOptions options)
		: base(reader, options)
	{
	}

	protected override DocumentNode Render(SizeF size, MetafileRenderSettings settings)
	{
		if (settings.IsEmfPlus())
		{
			DrawingSessionBase session = new DualRecordReader(Source(), options);
			DocumentNode result = session.TryLoad(size, settings.IsEmfPlusWithFallback() || settings.IsVectorWithFallback());
			// The EMF+ result stands unless fallback is both flagged and permitted by the
			// settings.
			if (!options.GetNeedsFallback() || !settings.IsEmfPlusWithFallback())
			{
				return result;
			}
		}
		// The flag is cleared so the fallback run does not inherit it.
		options.SetNeedsFallback(false);
		DrawingSessionBase fallbackSession = new PipelineProcessor(Source(), options);
		return fallbackSession.TryLoad(size, settings.IsVectorWithFallback());
	}
}
