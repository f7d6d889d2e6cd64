/*
 * Turns a page's drawing records into layout elements. The constructor takes a BackgroundItem,
 * wraps each text record that has width in an SPR_Text, and indexes the runs by their bounds in a
 * LineMerger. It compares overlapping runs so that one whose text is contained in another's gets
 * marked, then passes every run with text to ElementWriter. BuildLayout gathers embedded images,
 * and PageRenderer is a visitor that numbers images and text in the order they are drawn.
 * DrawingTools.ᜀ(bool) is set to true for the work and then put back to the value it had before.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;

internal class PageLayout : ElementGroup
{
    /// <summary>
    /// Set to true by both constructors.
    /// </summary>
    private bool isVisible;

    internal PageLayout()
    {
        isVisible = true;
    }

    internal bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    /// <summary>
    /// Both checks must pass. The first looks at the nib() values of the two runs. The second looks
    /// at their ᜆ() bounds and uses A_1's nib().
    /// </summary>
    internal bool ShouldMerge(SPR_Text A_0, SPR_Text A_1)
    {
        if (!DrawingTools.ᜀ(A_0.nib(), A_1.nib()))
        {
            return false;
        }

        return DrawingTools.ᜀ(A_0.ᜆ(), A_1.ᜆ(), A_1.nib());
    }

    /// <summary>
    /// This constructor feeds ElementWriter and adds nothing to the group itself. The DrawingTools
    /// flag is saved first and put back on the last line.
    /// </summary>
    internal PageLayout(BackgroundItem A_0)
    {
        isVisible = true;
        
        ArrayList rects = new ArrayList();

        LineMerger textitem = new LineMerger();

        ArrayList textcoords = new ArrayList();

        bool backup = DrawingTools.ᜀ();

        DrawingTools.ᜀ(true);

        FontResource srclist = A_0;

        // Only SPR_RecordOBject items with a nonzero dgs() width become runs. The same SPR_Text
        // object goes into both the index and the list that is walked later, so the
        // ReferenceEquals test below can find it.
        for (int i = 0; i < srclist.ᜋ(); i++)
        {
            SPR_RecordOBject recordobject = srclist.ᜀ(i) as SPR_RecordOBject;
            if (recordobject != null)
            {
                if (!HasWidth(recordobject))
                {
                    continue;
                }

                SPR_Text text = new SPR_Text(recordobject);

                textcoords.Add(new LineMerger.MergedLine(System.Drawing.RectangleF.FromLTRB(text.ᜆ().Left, text.ᜆ().Top, text.ᜆ().Right, text.ᜆ().Bottom), text));

                rects.Add(text);
            }

        }

        // All runs must be indexed before the loop runs, because each run looks up every other run
        // by its rectangle.
        textitem.ᜁ(textcoords);

        foreach (SPR_Text stext in rects)
        {
            // A run with no text skips the ElementWriter calls. A run that holds only spaces skips
            // the comparison but is still written.
            if (stext.ᜋ().Length == 0)
            {
                continue;
            }

            if (stext.ᜋ().Trim(new char[]{' ' }).Length > 0)
            {
                ArrayList tempintersectrects = new ArrayList();

                textitem.ᜀ(System.Drawing.RectangleF.FromLTRB(stext.ᜆ().Left,stext.ᜆ().Top,stext.ᜆ().Right,stext.ᜆ().Bottom), tempintersectrects);

                // The lookup finds the run itself as well, so a count of 1 means no neighbour
                // overlaps it.
                if (tempintersectrects.Count > 1)
                {
                    foreach (SPR_Text temptext1 in tempintersectrects)
                    {
                        if (object.ReferenceEquals(stext, temptext1))
                        {
                            continue; 
                        }

                        if (!ShouldMerge(stext, temptext1))
                        {
                            continue;
                        }
    
                        string temptextvalue1 = stext.ᜋ().Trim(new char[]{' ' });
                        // A neighbour is marked when its trimmed text is contained in this run's
                        // trimmed text, and this run is marked when the reverse holds. For
                        // example, "Total" is marked against "Total 10" in either order.
                        if (temptextvalue1.IndexOf(temptext1.ᜋ().Trim(new char[]{' ' })) == -1)
                        {
                            if (temptext1.ᜋ().Trim(new char[]{' ' }).IndexOf(temptextvalue1) != -1)
                            {
                                stext.nia();
                                // Once this run has been marked, no further neighbours need
                                // checking.
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            temptext1.nia();
                            continue;
                        }
                    }
                }
            }

            ElementWriter.ᜀ((SPR_Element)stext, true);

            // This second check is made after ElementWriter.ᜀ, so it catches a run whose text was
            // emptied by that call.
            if (stext.ᜋ() == "")
            {
                ElementWriter.ᜅ((SPR_Element)stext);
            }
        }


        DrawingTools.ᜀ(backup);
    }

    /// <summary>
    /// The BackgroundItem walks the renderer through ChartDrawable.ᜀ. The caller then reads Layout
    /// and Output from it.
    /// </summary>
    internal static PageRenderer CreateRenderer(BackgroundItem A_0)
    {
        PageRenderer renderer = new PageRenderer();
        ((ChartDrawable)A_0).ᜀ(renderer);
        return renderer;
    }

    internal static PageLayout BuildLayout(BackgroundItem A_0)
    {
        PageLayout layout = new PageLayout();

        bool backup = DrawingTools.ᜀ();

        DrawingTools.ᜀ(true);
        try
        {
        FontResource items = A_0;

        // Only the first item is checked, and only one level of SPR_MetafileGroup is unwrapped.
        if (items.ᜋ() > 0 && items.ᜀ(0) is SPR_MetafileGroup)
        {
            items = items.ᜀ(0) as FontResource;
        }

        for (int i = 0; i < items.ᜋ(); i++)
        {
            EmbeddedImage image = items.ᜀ(i) as EmbeddedImage;
            if (image == null)
            {
                continue;
            }

            RectangleF bounds = image.ᜂ();
            // Images with empty ᜂ() bounds go through FixOrientation first. Other images are added
            // unchanged.
            if (bounds.IsEmpty)
            {
                image = FixOrientation(image);
            }

            layout.Add((SPR_Element)new SPR_Image(image));
        }
        }
        finally
        {
            DrawingTools.ᜀ(backup);
        }
        return layout;
    }

    /// <summary>
    /// Flattens A_0 by one level: each element inside each of its groups is added straight to this
    /// group.
    /// </summary>
    internal void AppendLayout(PageLayout A_0)
    {
        for (int i = 0; i < A_0.Count(); i++)
        {
            for (int j = 0; j < A_0.ᜀ(i).ᜌ(); j++)
            {
                Add(A_0.ᜀ(i).ᜀ(j));
            }
        }
    }

    private bool HasWidth(SPR_RecordOBject A_0)
    {
        // Only an exact zero width is rejected, so a negative width passes.
        return A_0.dgs().Width != 0f;
    }

    internal class PageRenderer : SPR_RenderVisitor
    {
        private PageLayout layout;

        private SPR_RenderPath output;

        private Stack stateStack;

        /// <summary>
        /// Images and text share this counter. Each draw increments it before the value is used, so
        /// the first element gets 1.
        /// </summary>
        private int elementCount;

        public PageLayout Layout
        {
            get
            {
                return layout;
            }
        }

        public SPR_RenderPath Output
        {
            get
            {
                return output;
            }
        }

        public PageRenderer()
        {
            layout = new PageLayout();
            output = new SPR_RenderPath();
            stateStack = new Stack();
        }

        /// <summary>
        /// The root group starts with the identity matrix (1, 0, 0, 1, 0, 0) and stays at the
        /// bottom of the stack.
        /// </summary>
        public override void BeginDocument(BackgroundItem A_0)
        {
            SPR_MetafileGroup group = new SPR_MetafileGroup();
            group.ᜀ(new AffineMatrix(1, 0, 0, 1, 0, 0));
            stateStack.Push(group);
        }

        public override void EndDocument(BackgroundItem A_0)
        {
            // Whatever is on top of the stack is handed to Output, so every PushState needs a
            // matching PopState first.
            output.ᜀ(stateStack.Pop() as SPR_MetafileGroup);
        }

        public override void PushState(SPR_MetafileGroup A_0)
        {
            // Only groups pushed directly under the root are attached to it. Deeper groups stay on
            // the stack alone.
            if (stateStack.Count == 1)
            {
                (stateStack.Peek() as SPR_MetafileGroup).ᜁ((ChartDrawable)A_0);
            }

            stateStack.Push(A_0);
        }

        public override void PopState(SPR_MetafileGroup A_0)
        {
            stateStack.Pop();
        }

        public override void DrawImage(EmbeddedImage A_0)
        {
            ((ElementGroup)Layout).Add((SPR_Element)new SPR_Image(A_0, elementCount = elementCount + 1));
        }

        public override void DrawText(SPR_TextRecord A_0)
        {
            // As in PushState, text drawn at the top level is also attached to the root group.
            if (stateStack.Count == 1)
            {
                (stateStack.Peek() as SPR_MetafileGroup).ᜁ((ChartDrawable)A_0);
            }

            Output.ᜀ(A_0, elementCount = elementCount + 1);
        }
    }

    #region 私有方法
    private static ImageFormat GetImageFormat(ImageTypeCore A_0)
    {
        switch (A_0)
        {
            case ImageTypeCore.Emf:
                return ImageFormat.Emf;

            case ImageTypeCore.Wmf:
                return ImageFormat.Wmf;

            case ImageTypeCore.Pict:
                // Pict has no matching ImageFormat and ends in the Png default.
                break;

            case ImageTypeCore.Jpeg:
                return ImageFormat.Jpeg;

            case ImageTypeCore.Png:
                return ImageFormat.Png;

            case ImageTypeCore.Bmp:
                return ImageFormat.Bmp;

            case ImageTypeCore.Gif:
                return ImageFormat.Gif;

            case ImageTypeCore.Tiff:
                return ImageFormat.Tiff;
        }
        return ImageFormat.Png;
    }

    private static ImageFormat GetImageFormat(FileFormat A_0)
    {
        switch (A_0)
        {
            case FileFormat.Emf:
                return ImageFormat.Emf;

            case FileFormat.Wmf:
                return ImageFormat.Wmf;

            // MacPICT, like any value not listed, ends in the Png default.
            case FileFormat.MacPICT:
                break;

            case FileFormat.Jpeg:
                return ImageFormat.Jpeg;

            case FileFormat.Png:
                return ImageFormat.Png;

            case FileFormat.Bmp:
                return ImageFormat.Bmp;

            case FileFormat.Tiff:
                return ImageFormat.Tiff;

            case FileFormat.Gif:
                return ImageFormat.Gif;
        }
        return ImageFormat.Png;
    }

    private static EmbeddedImage FixOrientation(EmbeddedImage A_0)
    {
        // Negative sizes mean the image is mirrored. For example, a size of (-40, 30) sets only
        // flipX, so it gets RotateNoneFlipX and comes back sized 40 by 30. Rotate180FlipX on its
        // own flips vertically, and a rotation of 180 flips both ways.
        bool flipX = A_0.ᜊ().Width < 0;
        bool flipY = A_0.ᜊ().Height < 0;

        RotateFlipType rotatetype = RotateFlipType.RotateNoneFlipNone;
        if (flipX && flipY)
        {
            rotatetype = RotateFlipType.Rotate180FlipNone;
        }
        else if (flipY)
        {
            rotatetype = RotateFlipType.Rotate180FlipX;
        }
        else if (flipX)
        {
            rotatetype = RotateFlipType.RotateNoneFlipX;
        }

        if (rotatetype == RotateFlipType.RotateNoneFlipNone)
        {
            // If neither size is negative, the same instance is returned and no bytes are decoded.
            return A_0;
        }

        Image img = Image.FromStream(new MemoryStream(A_0.ᜉ()));

        try
        {
            img.RotateFlip(rotatetype);

            MemoryStream ms = new MemoryStream();
            try
            {
                // The image is saved again in the format given by the source's ᜋ() value. The new
                // image keeps ᜁ() and takes the absolute size.
                img.Save(ms, GetImageFormat(A_0.ᜋ()));
                return new EmbeddedImage(A_0.ᜁ(), new SizeF(Math.Abs(A_0.ᜊ().Width), Math.Abs(A_0.ᜊ().Height)), ms.ToArray());
            }
            finally
            {
                ms.Close();
            }
        }
        finally
        {
            img.Dispose();
        }
    }
    #endregion
}
