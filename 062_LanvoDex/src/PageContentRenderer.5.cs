/*
 * Draws parts of a page onto a GDI+ canvas. RenderPage turns a dictionary's values into a small
 * content stream and replays it through a nested renderer. RenderXObject hands an embedded object
 * to ImageXObject, either drawing it directly or, when printing, collecting its images into the
 * images list. RenderContent maps each operator name to a path, clipping, state or matrix handler.
 * The methods share Canvas(), the current path and flags such as flipHorizontal, isPrinting,
 * isPageStarted and hasPendingText, and each drawing step brackets its transforms between
 * Canvas().Save and Restore so they do not leak into later operations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class PageContentRenderer : IDisposable, IContentRenderer
{
    #region method
    /// <summary>
    /// Returns at once unless the document catalog holds a particular key. Otherwise it joins one
    /// string entry of dictionary with a value text, putting a separator string on each side of the
    /// text, then parses the result as content and replays it positioned in textArea.
    /// </summary>
    private void RenderPage(PdfDictionary dictionary, RectangleF textArea)
    {
        RenderResources resources;
        string str, text;
        float x;
        int width, align;
        System.Drawing.Drawing2D.GraphicsState state;
        ContentStreamParser parser;
        PageContentRenderer renderer;
        const int TD_NAMEDACTION_TYPE = 7;

        if (!currentPage.Page().Document.Catalog.ContainsKey(PdfNamedAction.DecryptString("c", TD_NAMEDACTION_TYPE)))
            return;

        resources = BuildNameTree();
        // The as-cast is followed by .Text, so a missing or non-string entry here throws a
        // NullReferenceException.
        str = (dictionary.Get(PdfNamedAction.DecryptString("b", TD_NAMEDACTION_TYPE)) as PdfString).Text;
        text = string.Empty;

        // The value may be a direct string or a reference that resolves to a string; in any other
        // form text stays empty.
        if (dictionary.Get(PdfNamedAction.DecryptString("d", TD_NAMEDACTION_TYPE)) is PdfString)
            text = (dictionary.Get(PdfNamedAction.DecryptString("d", TD_NAMEDACTION_TYPE)) as PdfString).Text;
        if (dictionary.Get(PdfNamedAction.DecryptString("d", TD_NAMEDACTION_TYPE)) is PdfReference)
            text = ((dictionary.Get(PdfNamedAction.DecryptString("d", TD_NAMEDACTION_TYPE)) as PdfReference).Resolve() as PdfString).Text;

        // When this second key is present, its value replaces the text found above.
        if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)))
        {
            if (dictionary.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) is PdfString)
                text = (dictionary.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) as PdfString).Text;
            if (dictionary.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) is PdfReference)
                text = ((dictionary.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) as PdfReference).Resolve() as PdfString).Text;
        }

        str = str + PdfNamedAction.DecryptString("p", TD_NAMEDACTION_TYPE) + text + PdfNamedAction.DecryptString("p", TD_NAMEDACTION_TYPE);
        x = (float)textArea.X;

        // Offsets x only when both numbers exist: one unit is textArea.Width / width. For example,
        // width 20, text length 10, area width 200 and align 1 give 10 * 10 / 2 = 50; align 2
        // gives 100; any other align keeps the left edge.
        if (dictionary.ContainsKey(PdfNamedAction.DecryptString("x", TD_NAMEDACTION_TYPE)) && dictionary.ContainsKey(PdfNamedAction.DecryptString("a", TD_NAMEDACTION_TYPE)))
        {
            width = (dictionary.Get(PdfNamedAction.DecryptString("x", TD_NAMEDACTION_TYPE)) as PdfNumber).GetStatus();
            align = (dictionary.Get(PdfNamedAction.DecryptString("a", TD_NAMEDACTION_TYPE)) as PdfNumber).GetStatus();
            if (align == 1)
                x = x + textArea.Width / width * (width - text.Length) / 2f;
            else if (align == 2)
                x = x + textArea.Width / width * (width - text.Length);
        }

        // This canvas state is restored after the nested render, so the translations below affect
        // only this text.
        state = Canvas().Save();
        if (flipHorizontal)
            Canvas().TranslateTransform(-1, 0);
        else
            Canvas().TranslateTransform(0, -1);

        // Elements[3] is the matrix's vertical scale; when it is negative the y axis is flipped,
        // so the absolute Y is used instead of its negation.
        if (Canvas().Transform.Elements[3] < 0)
            Canvas().Transform = MatrixHelper.ConcatenateMatrix(new Matrix(1, 0, 0, 1, x, Math.Abs(textArea.Y)), Canvas().Transform);
        else
            Canvas().Transform = MatrixHelper.ConcatenateMatrix(new Matrix(1, 0, 0, 1, x, -textArea.Y), Canvas().Transform);

        // The text becomes bytes through Encoding.Default, so characters that encoding cannot
        // represent do not survive into the parsed content.
        parser = new ContentStreamParser(Encoding.Default.GetBytes(str));
        // The nested renderer draws on the same graphics and page with the freshly built
        // resources; it is applied, and then disposed after the canvas is restored.
        renderer = new PageContentRenderer(parser.Parse(), resources, graphics, currentPage, false, resources);
        renderer.Apply();
        Canvas().Restore(state);
        renderer.Dispose();
    }

    /// <summary>
    /// Places an embedded object at textArea's origin. It optionally mirrors the canvas and scales
    /// it to fit, then draws the object or gathers its images for printing.
    /// </summary>
    private void RenderXObject(PdfDictionary dictionary, PdfDictionary operands, RectangleF textArea, int rotation, string type)
    {
        RectangleF rectangleF, bounds;
        PdfArray array;
        ImageXObject xobj;
        RenderResources resources;
        Image[] piclist;
        Pen pen;
        Guid gu;
        int i,
        TD_NAMEDACTION_TYPE = 6;

        // Both the renderer state and the canvas state are saved here; the method restores only
        // the canvas state at its end.
        SaveState();
        System.Drawing.Drawing2D.GraphicsState state = Canvas().Save();

        // For the matched type on a flipped canvas, the canvas is mirrored vertically around the
        // page's render height before the translation below.
        if (type == PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE) || type == PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE))
        {
            if (Canvas().Transform.Elements[3] < 0)
                Canvas().Transform = MatrixHelper.ConcatenateMatrix(new Matrix(1, 0, 0, -1, 0, -currentPage.RenderHeight()), Canvas().Transform);
        }

        if (Canvas().Transform.Elements[3] < 0)
            Canvas().Transform = MatrixHelper.ConcatenateMatrix(new Matrix(1, 0, 0, 1, textArea.X, Math.Abs(textArea.Y)), Canvas().Transform);
        else
            Canvas().Transform = MatrixHelper.ConcatenateMatrix(new Matrix(1, 0, 0, 1, textArea.X, -textArea.Y), Canvas().Transform);

        // When operands hold a rectangle, the canvas is scaled so that rectangle fills textArea: a
        // 100x50 rectangle in a 200x100 area scales by 2 on each axis.
        if (operands != null && operands.ContainsKey(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)))
        {
            array = operands.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) as PdfArray;
            rectangleF = array.ToRectangleF();
            Canvas().ScaleTransform(textArea.Width / rectangleF.Width, textArea.Height / rectangleF.Height);
        }

        // With no dictionary, a blue line is drawn along the top edge; any exception from DrawLine
        // is swallowed, and the pen is disposed either way.
        if (dictionary == null)
        {
            pen = new Pen(Color.Blue);
            try
            {
                Canvas().DrawLine(pen, new PointF(0, 0), new PointF(textArea.Width, 0));
            }
            catch { }
            pen.Dispose();
        }
        else
        {
            // A negative bounds Y moves the canvas by that amount, so content below the origin is
            // shifted into place.
            if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)))
            {
                array = dictionary.Get(PdfNamedAction.DecryptString("", TD_NAMEDACTION_TYPE)) as PdfArray;
                bounds = array.ToRectangleF();
                if (bounds.Y < 0)
                    Canvas().TranslateTransform(0, bounds.Y);
            }

            // A new Guid gives each ImageXObject instance a distinct name string.
            gu = Guid.NewGuid();
            xobj = new ImageXObject(dictionary, gu.ToString());
            resources = ImageXObject.BuildResourceMap(xobj.Page(), dictionary);
            if (PageContext() != null)
                xobj.Page(PageContext().Page());
            xobj.Rotation(rotation);

            // On screen the object draws directly onto the canvas. When printing, the returned
            // images are added to images; a null or empty result adds nothing.
            if (!isPrinting)
            {
                xobj.RenderImageLayout(Canvas(), resources, this);
            }
            else
            {
                piclist = xobj.RenderPageImages(Canvas(), resources, this);
                if (piclist != null && piclist.Length > 0)
                {
                    for (i = 0; i < piclist.Length; i++)
                    {
                        images.Add(piclist[i]);
                    }
                }
            }
        }
        Canvas().Restore(state);
    }

    /// <summary>
    /// Strips delimiter characters from the operator name, looks the name up in a shared table and
    /// runs the matching handler; names not in the table are ignored.
    /// </summary>
    private void RenderContent(Operation operation)
    {
        char text;
        System.Drawing.Drawing2D.GraphicsState state;
        Dictionary<string, int> dictionary;
        string name, str;
        string[] operands;
        ContentStream stream;
        char[] chars;
        int index;
        int TD_NAMEDACTION_TYPE = 6;

        name = operation.OperatorName();
        operands = operation.Operands();
        stream = operation.Target();
        chars = delimiters;

        // Every delimiter character is removed wherever it occurs, and surrounding whitespace is
        // then trimmed, before the lookup.
        for (int j = 0; j < chars.Length; j++)
        {
            text = chars[j];
            if (name.Contains(text.ToString()))
            {
                name = name.Replace(text.ToString(), "");
            }
        }

        str = name.Trim();

        // The eleven-entry table is built on first use and stored in the static LookupTables
        // field, so later calls reuse the same mapping.
        if (LookupTables.StringCodeTable36 == null)
        {
            dictionary = new Dictionary<string, int>(11);
            dictionary.Add(PdfNamedAction.DecryptString("Tj", TD_NAMEDACTION_TYPE), 0);
            dictionary.Add(PdfNamedAction.DecryptString("TJ", TD_NAMEDACTION_TYPE), 1);
            dictionary.Add(PdfNamedAction.DecryptString("'", TD_NAMEDACTION_TYPE), 2);
            dictionary.Add(PdfNamedAction.DecryptString("\"", TD_NAMEDACTION_TYPE), 3);
            dictionary.Add(PdfNamedAction.DecryptString("m", TD_NAMEDACTION_TYPE), 4);
            dictionary.Add(PdfNamedAction.DecryptString("T*", TD_NAMEDACTION_TYPE), 5);
            dictionary.Add(PdfNamedAction.DecryptString("n", TD_NAMEDACTION_TYPE), 6);
            dictionary.Add(PdfNamedAction.DecryptString("T,", TD_NAMEDACTION_TYPE), 7);
            dictionary.Add(PdfNamedAction.DecryptString("TL", TD_NAMEDACTION_TYPE), 8);
            dictionary.Add(PdfNamedAction.DecryptString("l", TD_NAMEDACTION_TYPE), 9);
            dictionary.Add(PdfNamedAction.DecryptString("TC", TD_NAMEDACTION_TYPE), 10);
            LookupTables.StringCodeTable36 = dictionary;
        }

        if (!LookupTables.StringCodeTable36.TryGetValue(str, out index))
            return;

        switch (index)
        {
            case 0:
                SetDashArray(operands);
                break;
            case 1:
                SaveState();
                break;
            case 2:
                ParsePathCommands(operands);
                break;
            case 3:
                AppendLine(operands);
                break;
            case 4:
                AppendBezier(operands);
                break;
            case 5:
                CloseCurrentFigure();
                break;
            // Uses the winding fill rule and intersects the clip with the current path only when
            // the path has points; an empty path leaves the clip unchanged.
            case 6:
                CurrentPath().FillMode = FillMode.Winding;
                if (CurrentPath().PointCount > 0)
                    Canvas().SetClip(CurrentPath(), CombineMode.Intersect);
                break;
            case 7:
                // Starts a new empty path, dropping any figures built so far.
                CurrentPath(new GraphicsPath());
                break;
            case 8:
                ApplyMatrixOperands(operands);
                break;
            // If isPageStarted is set, this call only clears the flag and draws nothing. Without
            // pending text, the stream is drawn as a scaled image. Otherwise the Type3 graphics
            // are prepared, kept for the next call and given the current content elements.
            case 9:
                state = Canvas().Save();
                if (flipHorizontal)
                    Canvas().TranslateTransform(-1, 0);
                else
                    Canvas().TranslateTransform(0, -1);

                if (isPageStarted)
                {
                    isPageStarted = false;
                }
                else if (!hasPendingText)
                {
                    ImageXObject.DrawScaledImage(this, Canvas(), (PdfDictionary)stream);
                }
                else
                {
                    type3Graphics = ImageXObject.PrepareType3Graphics(this, Canvas(), (PdfDictionary)stream, type3Graphics);
                    if (type3Graphics != null)
                        type3Graphics.ContentElements = contentElements;
                }
                Canvas().Restore(state);
                break;
            case 10:
                RestoreState();
                break;
            default:
                break;
        }
    }
    #endregion
}
