/*
 * Turns the stored metafile bytes into a vector drawable with EMF+ records in use.
 * BuildRenderedImage sets vector mode and EMF+ mode on the options, then loads the bytes through
 * ImageBuilder with a fresh LayoutCache to get a DrawingElement. It reports a warning when the
 * cache says it is busy, makes sure the element has a transform, and appends a builder point's X
 * and Y to that transform.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.Common;

internal class EmfPlusImageRenderer : ElementSource
{
    private readonly EmfPlusMetafileDataType dataType;

    private readonly RenderContext emfRenderer;

    public EmfPlusImageRenderer(byte[] metafileData, EmfPlusMetafileDataType metafileDataType, RenderContext renderContext)
        : base(metafileData)
    {
        emfRenderer = renderContext;
        dataType = metafileDataType;
    }

    protected override IDrawable BuildRenderedImage()
    {
        MetafileRenderingOptions loadParams = new MetafileRenderingOptions();
        loadParams.RenderingMode(MetafileRenderingModeCore.Vector);
        loadParams.EmfPlusMode(EmfPlusDualRenderingModeCore.EmfPlus);
        LayoutCache loadSource = new LayoutCache();
        ImageBuilder metafileCore = ImageBuilder.kmy(twh(), loadSource);
        DrawingElement emfPlusRecorder = metafileCore.kmx(metafileCore.kmx().aexm(), loadParams);
        if (loadSource.IsBusy())
        {
            emfRenderer.ReportWarning("");
        }
        // A new TransformMatrix is set when this null check succeeds, so the call that appends X
        // and Y has a matrix to act on.
        if (TransformMatrix.agyp(emfPlusRecorder.Source(), null))
        {
            emfPlusRecorder.Next(new TransformMatrix());
        }
        emfPlusRecorder.Source().agyn(metafileCore.kmx().aexl().X, metafileCore.kmx().aexl().Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        return emfPlusRecorder;
    }
}
