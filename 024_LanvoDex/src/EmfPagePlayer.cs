/*
 * Plays an EMF page by sending each record either to an image-resource player or to a GDI record
 * handler, and picks which shape group to hand out next. Image resources are created first because
 * the handler is given their image cache. GDI comment records always go to the image player. Other
 * records reach the handler only once that player has finished or the page is clipped.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;

internal class EmfPagePlayer : PlayerBase
{
	private GdiRecordHandler recordHandler;

	private ImageResources imageResources;

	public EmfPagePlayer(Bounds3 emfPlusCanvas, PageTextState imageStates)
		: base(emfPlusCanvas, imageStates)
	{
	}

	public override void ReleaseResources()
	{
		base.ReleaseResources();
		GC.Collect();
	}

	protected override void CreateComponents()
	{
		imageResources = new ImageResources(GetCanvas(), GetTransform(), GetPageState());
		recordHandler = new GdiRecordHandler(GetCanvas(), GetTransform(), imageResources.GetImageCache(), GetOptions(), GetPageState());
	}

	protected override ShapeGroup2 NextItem()
	{
		if (!imageResources.GetStatus().IsComplete())
		{
			return imageResources.GetGroups().CurrentGroup();
		}
		// Once image work is complete, an empty handler group gives way to a non-empty image
		// group.
		if (recordHandler.GetGroup().Count() == 0 && imageResources.GetGroups().CurrentGroup().Count() > 0)
		{
			return imageResources.GetGroups().CurrentGroup();
		}
		return recordHandler.GetGroup();
	}

	protected override void ProcessRecords()
	{
		GdiEmfRecordType block = EmfRecordSource.RecordType;
		if (block != GdiEmfRecordType.EmfGdiComment)
		{
			if (imageResources.GetPlayer().IsFinished() || GetPageState().IsClipped)
			{
				recordHandler.ProcessRecord(EmfRecordSource.RecordType);
				PageTextState state = GetPageState();
				// The OR makes transparency sticky: once any record reports it, the page stays
				// transparent.
				state.IsTransparent = state.IsTransparent | recordHandler.HasTransparency();
			}
			return;
		}
		if (imageResources.GetPlayer().IsFinished() || GetPageState().IsClipped)
		{
			// The handler's pending group is moved into the current image group and the handler is
			// reset before the image player draws.
			FlushPendingGroup();
		}
		imageResources.GetPlayer().Play(RenderTarget, GetGraphics());
	}

	private void FlushPendingGroup()
	{
		imageResources.GetGroups().CurrentGroup(recordHandler.DetachGroup());
		recordHandler.Reset();
	}
}
