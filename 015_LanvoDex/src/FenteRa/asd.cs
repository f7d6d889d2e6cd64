/*
 * Turns a template's child objects into a positioned list of fields or images, with a flag turned
 * on for the duration of each pass. The constructor that takes a template wraps each widget that
 * has a nonzero width and registers its rectangle with an arrange manager. For each field with
 * non-blank text, it finds the others that overlap it and hides whichever one's text is contained
 * in the other's. The static builders collect bitmap children, correcting negative-size images, or
 * run the nested visitor. The visitor tracks nesting on a stack and numbers each image and shape
 * it sees in one shared sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

using System.Drawing.Imaging;
using ᜄ = LanvoDex.General.Paper.Base.FileFormat;
using ᜂ = LanvoDex.General.Paper.Word.Base.ImageTypeCore;
using System.IO;
using System.Drawing.Drawing2D;

namespace FenteRa
{
    internal partial class sprᷫ : sprᤵ
    {
        /// <summary>
        /// Starts with the nkr flag set to true; ᜀ() reads it and ᜀ(bool) replaces it.
        /// </summary>
        internal sprᷫ()
        {
            nkr = true;
        }
        internal override RectangleF ᜃ()
        {
            return base.ᜃ();
        }
        internal override void ᜀ(RectangleF A_0)
        {
            base.ᜀ(A_0);
        }
        internal bool ᜀ()
        {
            return nkr;
        }
        internal void ᜀ(bool A_0)
        {
            nkr = A_0;
        }
        internal bool ᜀ(sprᠹ A_0, sprᠹ A_1)
        {
            // Both sprⅻ checks must pass: the first compares the two fields' shf() values, and the
            // second compares their ᜇ() rectangles using the second field's shf().
            return sprⅻ.ᜀ(A_0.shf(), A_1.shf()) && sprⅻ.ᜀ(A_0.ᜇ(), A_1.ᜇ(), A_1.shf());
        }
        private RectangleF GetBounds(sprᮢ A_0)
        {
            // Needs a first child that is itself a group holding at least three path objects;
            // otherwise the result is RectangleF.Empty.
            if (A_0.ᜋ() <= 0)
                return RectangleF.Empty;
            sprᮢ group = A_0.ᜀ(0) as sprᮢ;
            if (group.ᜋ() < 3)
                return RectangleF.Empty;

            RectangleF result = RectangleF.Empty;
            ArrayList horizontalPoints = (group.ᜀ(0) as ath).ᜀ();
            // Width is the X gap between the first path's two points; e.g. (10,0) and (60,0) give
            // 50.
            float width = ((PointF)horizontalPoints[1]).X - ((PointF)horizontalPoints[0]).X;
            ArrayList verticalPoints = (group.ᜀ(1) as ath).ᜀ();
            // Height is the first point's Y minus the second's, so it is positive when the first
            // point lies below the second in Y.
            float height = ((PointF)verticalPoints[0]).Y - ((PointF)verticalPoints[1]).Y;
            ArrayList originPoints = (group.ᜀ(2) as ath).ᜀ();
            float x = ((PointF)originPoints[1]).X;
            float y = ((PointF)originPoints[1]).Y;
            
            // A rectangle is returned whenever either extent is nonzero, even if the other is zero
            // or negative.
            if (width == 0 && height == 0)
                return RectangleF.Empty;

            result = new RectangleF(x, y, width, height);
            return result;
        }

        internal sprᷫ(sprṗ A_0)
        {
            nkr = true;

            ArrayList templateFieldWidgetAnnotations = new ArrayList();
            sprᣕ imageArrangeManager = new sprᣕ();
            ArrayList allImages = new ArrayList();

            // The global sprⅻ state is saved and forced to true while the fields are built and
            // compared, then restored at the end.
            bool previousState = sprⅻ.ᜀ();
            sprⅻ.ᜀ(true);

            sprᮢ templateXObject = A_0;
            for (int i = 0; i < templateXObject.ᜋ(); i++)
            {
                sprΩ sprObject = templateXObject.ᜀ(i);
                if (!(sprObject is ed))
                {
                    continue;
                }
                ed anchorWidgetAno = (ed)sprObject;
                // Widgets whose giq() width is exactly zero are left out of both lists and so are
                // never compared or passed on.
                if (!HasWidth(anchorWidgetAno))
                {
                    continue;
                }
                else
                {
                    sprᠹ templateFiledPage = new sprᠹ(anchorWidgetAno);
                    allImages.Add(new sprᣕ.ᜂ(RectangleF.FromLTRB(templateFiledPage.ᜇ().Left, templateFiledPage.ᜇ().Top, templateFiledPage.ᜇ().Right, templateFiledPage.ᜇ().Bottom), templateFiledPage));
                    templateFieldWidgetAnnotations.Add(templateFiledPage);
                    continue;
                }
            }
            // All rectangles are loaded before any overlap query, so each query sees every field,
            // including later ones.
            imageArrangeManager.ᜁ(allImages);
            foreach (sprᠹ w in templateFieldWidgetAnnotations)
            {
                // Fields with no text at all skip both the overlap check and the hfq calls below.
                // Fields with only spaces skip the overlap check but still reach hfq.
                if (w.ᜌ().Length == 0)
                    continue;
                if (w.ᜌ().Trim(' ').Length > 0)
                {
                    // get all textBox (or page) in current rectarea in imageArrangeManager;
                    ArrayList imagesInCurRect = new ArrayList();
                    imageArrangeManager.ᜀ(RectangleF.FromLTRB(w.ᜇ().Left, w.ᜇ().Top, w.ᜇ().Right, w.ᜇ().Bottom), imagesInCurRect);
                    // The query can return w itself, which is skipped by reference below, so only
                    // counts above one can hold another field.
                    if (imagesInCurRect.Count > 1)
                    {
                        foreach (sprᠹ anotherPageTemplate in imagesInCurRect)
                        {
                            if (object.ReferenceEquals(w, anotherPageTemplate)) continue;
                            // The other field is hidden only when the pair test passes and its
                            // trimmed text is contained in this field's trimmed text; this field
                            // is hidden when the reverse holds. Text repeated inside an
                            // overlapping area therefore appears only once. A field whose trimmed
                            // text is empty is never hidden here.
                            if (!ᜀ(w, anotherPageTemplate)) continue;
                            string curPageText = w.ᜌ().Trim(' ');
                            if (anotherPageTemplate.ᜌ().Trim(' ').Length == 0 || curPageText.IndexOf(anotherPageTemplate.ᜌ().Trim(' ')) == -1)
                            {
                                if (anotherPageTemplate.ᜌ().Trim(' ').IndexOf(curPageText) != -1)
                                {
                                    w.she();
                                    // Once w is hidden, it stops being compared with the remaining
                                    // overlapping fields.
                                    break;
                                }
                                continue;
                            }
                            anotherPageTemplate.she();
                        }
                    }
                }
                // Every field with nonempty text reaches this call, including ones hidden above.
                hfq.ᜀ((je)w, true);
                if (w.ᜌ() == "")
                    hfq.ᜅ((je)w);
            }
            sprⅻ.ᜀ(previousState);

        }

        internal static asd ᜂ(sprṗ A_0)
        {
            // The visitor gathers results while A_0 walks it; read its images with ᜀ() and the
            // other collected items with ᜁ().
            asd visitor = new asd();
            ((sprΩ)A_0).ᜀ((cp)visitor);
            return visitor;
        }

        internal static sprᷫ ᜁ(sprṗ A_0)
        {
            sprᷫ templateXObject = new sprᷫ();
            bool previousState = sprⅻ.ᜀ();
            sprⅻ.ᜀ(true);
            try
            {
            sprᮢ container = A_0;
            // A single leading bfi wrapper is stepped into so that its children are scanned; only
            // this one level is unwrapped.
            if (container.ᜋ() > 0 && container.ᜀ(0) is bfi)
            {
                container = container.ᜀ(0) as sprᮢ;
            }
            for (int i = 0; i < container.ᜋ(); i++)
            {
                sprΩ sprObject = container.ᜀ(i);
                bbi image = sprObject as bbi;
                if (image == null)
                {
                    continue;
                }

                RectangleF rect = image.ᜂ();
                // Only images whose ᜂ() rectangle is empty go through flip correction; others are
                // wrapped as they are.
                if (rect.IsEmpty)
                {
                    image = CorrectFlip(image);
                }
                ((sprᤵ)templateXObject).ᜀ((je)new anc(image));
            }
            }
            finally
            {
                // The finally block restores the saved state even if reading or re-encoding an
                // image throws.
                sprⅻ.ᜀ(previousState);
            }
            return templateXObject;
        }
        private static ImageFormat ToImageFormat(ᜂ A_0)
        {
            switch (A_0)
            {
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Bmp: return ImageFormat.Bmp;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Wmf: return ImageFormat.Wmf;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Jpeg: return ImageFormat.Jpeg;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Tiff: return ImageFormat.Tiff;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Gif: return ImageFormat.Gif;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Emf: return ImageFormat.Emf;
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Png: return ImageFormat.Png;
                // PICT data has no ImageFormat match, so it is saved as PNG, as are unlisted
                // types.
                case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Pict: return ImageFormat.Png;
                default:
                    return ImageFormat.Png;
            }
        }

        private static ImageFormat ToImageFormat(ᜄ A_0)
        {
            switch (A_0)
            {
                case ᜄ.Bmp: return ImageFormat.Bmp;
                case ᜄ.Wmf: return ImageFormat.Wmf;
                case ᜄ.Jpeg: return ImageFormat.Jpeg;
                case ᜄ.Tiff: return ImageFormat.Tiff;
                case ᜄ.Gif: return ImageFormat.Gif;
                case ᜄ.Emf: return ImageFormat.Emf;
                case ᜄ.Png: return ImageFormat.Png;
                // MacPICT, like any unlisted format, is re-encoded as PNG.
                case ᜄ.MacPICT: return ImageFormat.Png;
                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// A negative width or height marks a mirrored image; the pixels are flipped to match and
        /// the size is made positive.
        /// </summary>
        private static bbi CorrectFlip(bbi A_0)
        {
            bool flag = A_0.ᜊ().Width < 0f;
            bool flag2 = A_0.ᜊ().Height < 0f;
            if (!(flag || flag2))
            {
                return A_0;
            }
            else
            {
                RotateFlipType flipType = RotateFlipType.RotateNoneFlipNone;
                if (flag)
                {
                    if (flag2)
                    {
                        // Both extents negative: a 180 degree rotation mirrors along both axes.
                        flipType = RotateFlipType.Rotate180FlipNone;
                    }
                    else
                    {
                        flipType = RotateFlipType.RotateNoneFlipX;
                    }
                }
                else if (!flag && flag2)
                {
                    // Only height negative: rotating 180 and then flipping X leaves a vertical
                    // flip.
                    flipType = RotateFlipType.Rotate180FlipX;
                }
                using (Image image2 = Image.FromStream(new MemoryStream(A_0.ᜉ())))
                {
                    image2.RotateFlip(flipType);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        image2.Save(stream, sprᷫ.ToImageFormat(A_0.ᜋ()));
                        // The new image keeps A_0.ᜁ() and takes the absolute size, e.g. (-40, 30)
                        // becomes (40, 30), along with the re-encoded bytes.
                        return new bbi(A_0.ᜁ(), new SizeF(Math.Abs(A_0.ᜊ().Width), Math.Abs(A_0.ᜊ().Height)), stream.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Appends every inner item of each entry of A_0 to this object, keeping their order; A_0
        /// itself is not changed.
        /// </summary>
        internal void ᜀ(sprᷫ A_0)
        {
            for (int i = 0; i < A_0.hfy(); i++)
            {
                for (int j = 0; j < ((sprᤵ)A_0).ᜀ(i).ᜍ(); j++)
                {
                    ((sprᤵ)this).ᜀ(((sprᤵ)A_0).ᜀ(i).ᜀ(j));
                }
            }
        }

        private bool HasWidth(ed A_0)
        {
            return A_0.giq().Width != 0f;
        }

        internal partial class asd : cp
        {

            public override void ᜀ(sprṗ A_0)
            {
                bfi group = new bfi();
                // Entering the root pushes a fresh bfi set up with the values 1,0,0,1,0,0, so the
                // stack has depth one during the walk.
                group.ᜀ(new sprᵒ(1, 0, 0, 1, 0, 0));
                this.ᜂ.Push(group);

            }
            public override void ᜁ(sprṗ A_0)
            {
                // Leaving the root pops that group and hands it to the jg, so calls must pair with
                // the entering call above.
                nkt.ᜀ(this.ᜂ.Pop() as bfi);
            }
            public override void ᜀ(bfi A_0)
            {
                switch (this.ᜂ.Count)
                {
                    // Only groups met while the root alone is on the stack become its children;
                    // deeper groups are pushed but not attached.
                    case 1:
                        bfi top = this.ᜂ.Peek() as bfi;
                        top.ᜁ(A_0);
                        break;
                }
                this.ᜂ.Push(A_0);
            }
            public override void ᜁ(bfi A_0)
            {
                // Pops the group pushed on entry, so enter and leave calls must stay balanced.
                this.ᜂ.Pop();
            }

            public override void ᜀ(bbi A_0)
            {
                ((sprᤵ)ᜀ()).ᜀ(new anc(A_0, ++this.ᜃ));
            }

            public override void ᜀ(sprᩍ A_0)
            {
                switch (ᜂ.Count)
                {
                    case 1:
                        bfi top = ᜂ.Peek() as bfi;
                        top.ᜁ(A_0);
                        break;
                }
                // The jg receives each sprᩍ with its sequence number, whatever its nesting depth.
                this.ᜁ().ᜀ(A_0, ++this.ᜃ);
            }
            public sprᷫ ᜀ()
            {
                return this.nks;
            }
            public jg ᜁ()
            {
                return this.nkt;
            }
            public asd()
            {
                // The image list, the jg and the nesting stack are created empty here; the walk
                // fills them.
                nks = new sprᷫ();
                nkt = new jg();
                ᜂ = new Stack();
            }
        }
    }
}
