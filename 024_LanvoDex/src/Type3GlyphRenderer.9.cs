/*
 * Draws a layer's content stream onto the Graphics returned by xvu(), and resolves a layer name to
 * a page layer definition. DrawLayer saves the graphics state, builds a transform from the control
 * rectangle and optional snapshot and template rectangles, then runs the content through a
 * ContentStream2 that either returns images or draws directly, and restores the state. DrawPage
 * hands one operator to ExecuteOperation. FindLayerDefine searches the page widget's layer list
 * and falls back to a new definition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    /// <summary>
    /// Both normal exits restore the state saved on entry, so the transforms and scaling applied
    /// here do not carry over to later drawing.
    /// </summary>
    void DrawLayer(PdfDictionary datasource, PdfDictionary snapshotdatasource, RectangleF controlrec, int isNotSPrint,
        string bindingLayer)
    {
        xvb();
        System.Drawing.Drawing2D.GraphicsState state = xvu().Save();
        if (bindingLayer == PdfNamedAction.b("j+,N(3NX4hiG", 5) || bindingLayer == PdfNamedAction.b("", 5))
        {
            // A negative Elements[3] is a negative y scale; for these binding layers another
            // vertical flip, offset by -Page.zvc(), is combined with the current transform.
            if (xvu().Transform.Elements[3] < 0)
            {
                xvu().Transform = BitmapHelper.nqs(new Matrix(1, 0, 0, -1, 0, -Page.zvc()), xvu().Transform);
            }
        }
        // Moves the origin to the control rectangle's position, with its Y negated.
        xvu().Transform = BitmapHelper.nqs(new Matrix(1, 0, 0, 1, controlrec.X, -controlrec.Y), xvu().Transform);

        if (snapshotdatasource != null && snapshotdatasource.HasKey(PdfNamedAction.b("", 5)))
        {
            PdfArray snapdata = snapshotdatasource.kjc(PdfNamedAction.b("", 5)) as PdfArray;
            RectangleF snapRec = snapdata.ToRectangle();
            // Maps snapshot units onto the control; a control 200 wide over a snapshot 100 wide
            // gives an x scale of 2.
            xvu().ScaleTransform(controlrec.Width / snapRec.Width, controlrec.Height / snapRec.Height);
        }

        if (datasource == null)
        {
            // With no data source, only a blue line along the control's top edge is drawn, and any
            // drawing error is swallowed.
            Pen pen = new Pen(Color.Blue);
            try
            {
                xvu().DrawLine(pen, new PointF(0, 0), new PointF(controlrec.Width, 0));
            }
            catch
            {
            }
            pen.Dispose();
            xvu().Restore(state);
            return;
        }

        if (datasource.HasKey(PdfNamedAction.b("iStM)pzjv", 5)))
        {
            PdfObject2 gdata = datasource.kjc(PdfNamedAction.b("", 5));
            if (gdata != null)
            {
                if (gdata is PdfReference)
                {
                    gdata = ((PdfReference)gdata).amal();
                }
                if (gdata is PdfArray)
                {
                    RectangleF templateRec = ((PdfArray)gdata).ToRectangle();
                    // A negative template origin is shifted into view.
                    if (templateRec.Y < 0)
                    {
                        xvu().TranslateTransform(0, templateRec.Y);
                    }

                    if (bindingLayer == PdfNamedAction.b("", 5) && isNotSPrint > 0)
                    {
                        // Width and height are crossed here: a 200x100 control over a 50x100
                        // template gives x scale 200/100 = 2 and y scale 100/50 = 2.
                        if (templateRec.Height != 0 && templateRec.Width != 0)
                        {
                            xvu().ScaleTransform(controlrec.Width / templateRec.Height, controlrec.Height / templateRec.Width);
                        }
                    }
                    else if (controlrec.Width > 20 && templateRec.Height != 0 && templateRec.Width != 0)
                    {
                        PdfArray graphicsdata = null;
                        if (datasource.kjc(PdfNamedAction.b("QVXbQ", 5)) is PdfArray)
                        {
                            graphicsdata = datasource.kjc(PdfNamedAction.b("QVXbQ", 5)) as PdfArray;
                        }
                        // When the element from apov(2) is -1 and isNotSPrint is 90, the ratios
                        // are swapped to fit a quarter-turned layout.
                        if (graphicsdata != null && (graphicsdata.apov(2) as PdfNumber).aeea() == -1 && isNotSPrint == 90)
                        {
                            xvu().ScaleTransform(controlrec.Height / templateRec.Width, controlrec.Width / templateRec.Height);
                        }
                        else
                        {
                            xvu().ScaleTransform(controlrec.Width / templateRec.Width, controlrec.Height / templateRec.Height);
                        }
                    }
                }
            }
        }

        Guid uuid;
        ContentStream2 pconvert;
        ResourceSet cvt;
        // Each draw gives its ContentStream2 a fresh GUID string.
        uuid = Guid.NewGuid();
        pconvert = new ContentStream2(datasource, uuid.ToString());
        cvt = ContentStream2.xzv(pconvert.xzx(), datasource);
        if (xwc() != null)
        {
            pconvert.xzv(xwc().zvm());
        }
        pconvert.xzv(isNotSPrint);
        // In layered mode the returned images are appended to the images list, not drawn here.
        if (isLayered)
        {
            Image[] pimgs = pconvert.xzv(xvu(), cvt, this);
            if (pimgs != null && pimgs.Length > 0)
            {
                for (int i = 0; i < pimgs.Length; i++)
                {
                    images.Add(pimgs[i]);
                }
            }
        }
        else
        {
            pconvert.xzt(xvu(), cvt, this);
        }
        // The opacity result is read only after the stream has been processed.
        isOpaque = pconvert.xzs();
        xvu().Restore(state);
    }

    void DrawPage(ContentOperator pdfaction)
    {
        ExecuteOperation(pdfaction);
    }


    PageLayerDefine FindLayerDefine(string[] pDefine)
    {
        PageLayerDefine pLayer = null;
        string layerName = "";
        // The layer name is the second token with leading slashes removed; with one token it stays
        // empty.
        if (pDefine.Length > 1)
        {
            layerName = pDefine[1].TrimStart('/');

        }

        if (Page.zvm() is PdfPageWidget)
        {
            List<PageLayerDefine> pLayers = (Page.zvm() as PdfPageWidget).PageLayerDefines;

            foreach (var defineOne in pLayers)
            {
                // Matching ignores case under the current culture, and the first match wins.
                if (defineOne.LayerId.Equals(layerName, StringComparison.CurrentCultureIgnoreCase))
                {
                    pLayer = defineOne;
                    break;
                }
            }
        }

        if (pLayer == null)
        {
            // An unknown name still yields a definition, using the name for both values with the
            // flag set to true.
            pLayer = new PageLayerDefine(layerName, layerName, true);
        }
        return pLayer;
    }

}
