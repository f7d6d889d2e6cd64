/*
 * Plays EMF records into drawing nodes through an spr2778 converter and a RenderContext4, both
 * created in the setup override. Non-comment records go to the converter. Comment records go to
 * the context, after any pending converter output has been moved into the context's node. The
 * result override returns the context's node, then the converter's node, or null.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRenderer : spr6345
{
    private spr2778 converter;

    private RenderContext4 context;

    public MetafileRenderer(PageContext2 pageContext, LayoutFormat format)
        : base(pageContext, format)
    {
    }

    public override void ReleaseResources()
    {
        base.ReleaseResources();
        GC.Collect();
    }

    /// <summary>
    /// Setup must run before ProcessRecord or the result override, since both use context and
    /// converter.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1()
    {
        context = new RenderContext4(ldb(), lcy(), lda());
        converter = new spr2778(ldb(), lcy(), context.agol(), ldc(), lda());
    }

    protected override GraphicItemNode __nef2d127de37b942baad06145()
    {
        if (context.agoh().asiy())
        {
            return context.agoj().ybs();
        }
        if (context.agoj().ybs().ihg() > 0)
        {
            return context.agoj().ybs();
        }
        if (converter.akby().ihg() != 0)
        {
            return converter.akby();
        }
        return null;
    }

    protected override void ProcessRecord()
    {
        GdiEmfRecordType gdiEmfRecordType = qwn.RecordType();
        if (gdiEmfRecordType != GdiEmfRecordType.EmfGdiComment)
        {
            if (context.agoi().apmo() || lda().asiy())
            {
                converter.akcf(qwn.RecordType());
                LayoutFormat format = lda();
                // ORs the converter's akca flags into the format's asiz value instead of replacing
                // it.
                format.asja(format.asiz() | converter.akca());
            }
            return;
        }
        if (context.agoi().apmo() || lda().asiy())
        {
            FlushPending();
        }
        context.agoi().apmv(qwm, lcz());
    }

    private void FlushPending()
    {
        context.agoj().ybs(converter.akbz());
        converter.akce();
    }
}
