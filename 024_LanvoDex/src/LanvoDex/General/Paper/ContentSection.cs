/*
 * ContentSection builds a section from a page (asm) in one of three ways. The page constructor
 * wraps each child run with width as a ccd and indexes the runs' rectangles in an awd. For every
 * run with non-blank text it finds overlapping runs of the same style and blanks whichever run's
 * text is contained in the other, then hands each run to hvn. FromImages wraps each sprὐ child in
 * a sprខ, flipping images whose size is negative. ContentCollector is a visitor that page.ᜀ
 * drives: it tracks nested bkk groups on a stack and numbers images and shapes with one shared
 * counter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Word.Base;
using System.Drawing.Drawing2D;

using spr = LanvoDex.General.Paper.Base;
using sprW = LanvoDex.General.Paper.Word;

using System.IO;

namespace LanvoDex.General.Paper
{
    internal class ContentSection : spr᧐
    {
        private bool enabled;

        internal ContentSection()
        {
            enabled = true;
        }

        internal override RectangleF Bounds
        {
            get
            {
                return base.Bounds;
            }
            set
            {
                base.Bounds=value;
            }
        }

        internal bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled=value;
            }
        }

        /// <summary>
        /// True only when sprᜰ.ᜀ accepts both ume() values and then also accepts the two ᜇ() values
        /// together with second's ume().
        /// </summary>
        internal bool IsSameStyle(ccd first, ccd second)
        {
            if (!sprᜰ.ᜀ(first.ume(), second.ume()))
            {
                return false;
            }

            if (sprᜰ.ᜀ(first.ᜇ(), second.ᜇ(), second.ume()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs the container's first child to be a sprἝ with at least three axl children, whose
        /// ᜀ() lists hold PointF values. If first-list points are (10,0) and (60,0), the width is
        /// 50. Height is point 0's Y minus point 1's Y in the second list, and point 1 of the third
        /// list is the origin. A rectangle with only one zero side is still returned.
        /// </summary>
        private RectangleF GetLayoutRect(sprἝ container)
        {
            if (container.ᜋ() <= 0)
                return RectangleF.Empty;

            sprἝ col5 = container.ᜀ(0) as sprἝ;

            if (col5.ᜋ() < 3)
                return RectangleF.Empty;

            ArrayList colL1 = (col5.ᜀ(0) as axl).ᜀ();
            ArrayList colL2 = (col5.ᜀ(1) as axl).ᜀ();
            ArrayList colL3 = (col5.ᜀ(2) as axl).ᜀ();

            float width = ((PointF)colL1[1]).X - ((PointF)colL1[0]).X;
            float height = ((PointF)colL2[0]).Y - ((PointF)colL2[1]).Y;

            float ox = ((PointF)colL3[1]).X;
            float oy = ((PointF)colL3[1]).Y;

            if (width == 0f && height == 0f)
                return RectangleF.Empty;

            return new RectangleF(ox, oy, width, height);
        }

        internal ContentSection(asm page)
        {
            enabled = true;
            ArrayList paragraphList = new ArrayList();
            awd paragraphFinder = new awd();
            ArrayList blockList = new ArrayList();

            // The current sprᜰ.ᜀ() value is saved and forced to true while runs are built and
            // compared, then restored at the end of the constructor.
            bool cRE = sprᜰ.ᜀ();
            sprᜰ.ᜀ(true);

            sprἝ inlines = page;
            for (int midX = 0; midX < inlines.ᜋ(); midX++)
            {
                et pInline = inlines.ᜀ(midX) as et;
                if (pInline == null)
                    continue;

                // Children whose ᜍ() is true are left out, and so are children of zero width.
                if (pInline.ᜍ())
                    continue;

                if (!this.HasWidth(pInline))
                    continue;

                ccd txtPart = new ccd(pInline);
                // paragraphList keeps the page order of the runs, and blockList pairs each run
                // with its rectangle for the spatial index.
                blockList.Add(new awd.awf(RectangleF.FromLTRB(txtPart.ᜇ().Left, txtPart.ᜇ().Top, txtPart.ᜇ().Right, txtPart.ᜇ().Bottom), txtPart));
                paragraphList.Add(txtPart);
            }

            // The index is filled once with every run before any query, so each later query can
            // see runs that come after it in the page.
            paragraphFinder.ᜁ(blockList);

            foreach (ccd txtPart in paragraphList)
            {
                // Runs with empty text skip the hvn calls as well. Runs of only spaces skip the
                // overlap check but still reach hvn.
                if (txtPart.ᜍ().Length == 0)
                    continue;

                if (txtPart.ᜍ().Trim(new char[] { ' ' }).Length > 0)
                {
                    ArrayList spanedList = new ArrayList();
                    // spanedList receives the runs that the index returns for this run's
                    // rectangle, and the ReferenceEquals test below skips this run if it is among
                    // them.
                    paragraphFinder.ᜀ(RectangleF.FromLTRB(txtPart.ᜇ().Left, txtPart.ᜇ().Top, txtPart.ᜇ().Right, txtPart.ᜇ().Bottom), spanedList);

                    if (spanedList.Count > 1)
                    {
                        foreach (ccd tp in spanedList)
                        {
                            if (object.ReferenceEquals(txtPart, tp))
                                continue;

                            if (IsSameStyle(txtPart, tp))
                            {
                                // An overlapping run of the same style is blanked when its
                                // space-trimmed text appears inside this run's trimmed text, and
                                // this run is blanked when the reverse holds. Text "Total 12"
                                // blanks an overlapping "12", but not the reverse.
                                if (tp.ᜍ().Trim(new char[] { ' ' }).Length > 0 && txtPart.ᜍ().Trim(new char[] { ' ' }).IndexOf(tp.ᜍ().Trim(new char[] { ' ' })) != -1)
                                {
                                    // The inner loop goes on after blanking tp, so several
                                    // contained runs can be blanked against one container.
                                    tp.umd();
                                }
                                else if (tp.ᜍ().Trim(new char[] { ' ' }).IndexOf(txtPart.ᜍ().Trim(new char[] { ' ' })) != -1)
                                {
                                    txtPart.umd();
                                    // Once this run is blanked it is not compared any further.
                                    break;
                                }
                            }
                        }
                    }
                }

                // Every run that reaches this point is passed to hvn.ᜀ, blanked or not. Those
                // whose text now reads "" also go to hvn.ᜅ.
                hvn.ᜀ(txtPart, true);
                if (txtPart.ᜍ() == "")
                    hvn.ᜅ(txtPart);
            }

            sprᜰ.ᜀ(cRE);
        }

        /// <summary>
        /// page.ᜀ drives the collector's callbacks. Afterwards the caller reads Section for images
        /// and Content for shapes and top-level groups.
        /// </summary>
        internal static ContentSection.ContentCollector Collect(asm page)
        {
            ContentSection.ContentCollector analyzer = new ContentSection.ContentCollector();
            page.ᜀ(analyzer);
            return analyzer;
        }

        internal static ContentSection FromImages(asm page)
        {
            int index = 0;
            ContentSection section = new ContentSection();

            bool cRE = sprᜰ.ᜀ();
            sprᜰ.ᜀ(true);
            // The finally block restores the saved sprᜰ.ᜀ() value even when an image fails to
            // decode.
            try
            {

            sprἝ blocks = page;

            // Only a leading bkk is unwrapped, and only one level deep, so its children become the
            // items scanned.
            if (blocks.ᜋ() > 0 && blocks.ᜀ(0) is bkk)
            {
                blocks = blocks.ᜀ(0) as sprἝ;
            }

            while (index < blocks.ᜋ())
            {
                sprὐ img = blocks.ᜀ(index) as sprὐ;
                // index advances before the null check, so non-image children are skipped without
                // stalling the loop.
                index++;
                if (img == null)
                    continue;

                // Flipping is attempted only for images whose ᜂ() is empty.
                if (img.ᜂ().IsEmpty)
                    img = Normalize(img);

                section.ᜀ(new sprខ(img));
            }

            }
            finally
            {
                sprᜰ.ᜀ(cRE);
            }

            return section;
        }

        /// <summary>
        /// Pict and any unlisted type fall back to Png.
        /// </summary>
        private static ImageFormat GetImageFormat(sprW.Base.ImageTypeCore imageType)
        {
            switch (imageType)
            {
                case sprW.Base.ImageTypeCore.Bmp:
                    return ImageFormat.Bmp;

                case sprW.Base.ImageTypeCore.Emf:
                    return ImageFormat.Emf;

                case sprW.Base.ImageTypeCore.Wmf:
                    return ImageFormat.Wmf;

                case sprW.Base.ImageTypeCore.Jpeg:
                    return ImageFormat.Jpeg;

                case sprW.Base.ImageTypeCore.Gif:
                    return ImageFormat.Gif;

                case sprW.Base.ImageTypeCore.Png:
                    return ImageFormat.Png;

                case sprW.Base.ImageTypeCore.Tiff:
                    return ImageFormat.Tiff;

                case sprW.Base.ImageTypeCore.Pict:
                    return ImageFormat.Png;

                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// MacPICT and any unlisted format fall back to Png.
        /// </summary>
        private static ImageFormat GetImageFormat(spr.FileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case spr.FileFormat.Emf:
                    return ImageFormat.Emf;

                case spr.FileFormat.Wmf:
                    return ImageFormat.Wmf;

                case spr.FileFormat.Jpeg:
                    return ImageFormat.Jpeg;

                case spr.FileFormat.MacPICT:
                    return ImageFormat.Png;

                case spr.FileFormat.Png:
                    return ImageFormat.Png;

                case spr.FileFormat.Bmp:
                    return ImageFormat.Bmp;

                case spr.FileFormat.Tiff:
                    return ImageFormat.Tiff;

                case spr.FileFormat.Gif:
                    return ImageFormat.Gif;

                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// A size of (-40, 30) gives RotateNoneFlipX and a new size of (40, 30). Negative height
        /// alone gives Rotate180FlipX, which mirrors top to bottom. With no negative side the same
        /// instance is returned without decoding.
        /// </summary>
        private static sprὐ Normalize(sprὐ source)
        {
            bool flag = source.ᜋ().Width < 0f;
            bool flag1 = source.ᜋ().Height < 0f;
            RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
            if (flag && flag1)
            {
                rotateFlipType = RotateFlipType.Rotate180FlipNone;
            }
            else if (flag)
            {
                rotateFlipType = RotateFlipType.RotateNoneFlipX;
            }
            else if (flag1)
            {
                rotateFlipType = RotateFlipType.Rotate180FlipX;
            }

            if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
            {
                return source;
            }

            // The bytes from ᜊ() are decoded and flipped, then re-encoded in the format mapped
            // from ᜌ(). The result is a new sprὐ carrying ᜁ() and the absolute size.
            using (Image image = Image.FromStream(new MemoryStream(source.ᜊ())))
            {
                image.RotateFlip(rotateFlipType);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    image.Save(memoryStream, GetImageFormat(source.ᜌ()));
                    return new sprὐ(source.ᜁ(), new SizeF(Math.Abs(source.ᜋ().Width), Math.Abs(source.ᜋ().Height)), memoryStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Copies the items one by one, walking each entry of other and each item within it in
        /// order.
        /// </summary>
        internal void Append(ContentSection other)
        {
            for (int i = 0; i < other.hvv(); i++)
            {
                for (int j = 0; j < other.ᜀ(i).nfs(); j++)
                    this.ᜀ(other.ᜀ(i).ᜀ(j));
            }
        }

        private bool HasWidth(et inline)
        {
            // An exact compare, so any non-zero width, even a tiny or negative one, counts.
            return inline.gwr().Width != 0;
        }

        internal class ContentCollector : sprᥘ
        {
            private ContentSection section;
            private jv content;
            private Stack groupStack;
            /// <summary>
            /// Starts at 0 and is pre-incremented, so the first image or shape gets 1. Images and
            /// shapes share the numbering in the order they arrive.
            /// </summary>
            private int itemIndex;

            public override void ᜀ(asm page)
            {
                // A fresh bkk built with the values 1, 0, 0, 1, 0, 0 sits at the bottom of the
                // stack as the page's root group.
                bkk graphic = new bkk();
                graphic.ᜀ(new bpx(1f, 0f, 0f, 1f, 0f, 0f));

                groupStack.Push(graphic);
            }

            public override void ᜁ(asm page)
            {
                // The page end must follow a page start, or the Pop throws on an empty Stack.
                content.ᜀ(groupStack.Pop() as bkk);
            }

            public override void ᜀ(bkk group)
            {
                // Only groups directly under the root (stack depth 1) are attached to it. Nested
                // groups are only pushed, so their end callbacks can pop them.
                if (groupStack.Count == 1)
                {
                    (groupStack.Peek() as bkk).ᜁ((sprᮠ)group);
                }

                groupStack.Push(group);
            }

            public override void ᜁ(bkk group)
            {
                groupStack.Pop();
            }

            public override void ᜀ(sprὐ image)
            {
                Section.ᜀ(new sprខ(image, itemIndex += 1));
            }

            public override void ᜀ(sprᲨ shape)
            {
                // Top-level shapes are attached to the root group too, but every shape goes to
                // Content with its number.
                if (groupStack.Count == 1)
                {
                    (groupStack.Peek() as bkk).ᜁ((sprᮠ)shape);
                }
                Content.ᜀ(shape, itemIndex += 1);
            }

            public ContentSection Section
            {
                get
                {
                    return section;
                }
            }

            public jv Content
            {
                get
                {
                    return content;
                }
            }

            public ContentCollector()
            {
                section = new ContentSection();
                content = new jv();
                groupStack = new Stack();
            }
        }
    }
}
