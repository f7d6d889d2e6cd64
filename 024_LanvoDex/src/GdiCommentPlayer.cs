/*
 * Plays metafile records, acting only on EMF GDI comment records, which it hands to a render
 * context built at initialization; all other record types are skipped.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GdiCommentPlayer : MetafilePlayerBase2
{
	private RenderContext renderContext;

	public GdiCommentPlayer(PageContext3 A_0, RenderOptions4 A_1)
		: base(A_0, A_1)
	{
	}

	protected override void InitializePlayer()
	{
		// InitializePlayer must run before PlayRecord or GetPlayerState, since both dereference
		// renderContext.
		renderContext = new RenderContext(luy(), luv(), lux());
	}

	protected override LayoutNode GetPlayerState()
	{
		return renderContext.ahhe().yue();
	}

	protected override void PlayRecord()
	{
		GdiEmfRecordType gdiEmfRecordType = rpa.ahgd();
		if (gdiEmfRecordType != GdiEmfRecordType.EmfGdiComment)
		{
			return;
		}
		renderContext.ahhd().aqfx(roz, luw());
	}
}
