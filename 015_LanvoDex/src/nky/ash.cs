using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;


namespace nky
{
    /// <summary>
    /// Represents a section of the document.
    /// </summary>
    internal partial class sprᷪ : sprᤸ
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="sprᷪ" /> class.
        /// </summary>
        internal sprᷪ()
        {
            nlu = true;
        }

        internal override RectangleF ᜃ()
        {
            return base.ᜃ();
        }

        internal override void ᜀ(RectangleF area)
        {
            base.ᜀ(area);
        }

        /// <summary>
        /// Gets whether the section is enabled.
        /// </summary>
        /// <returns><c>true</c> if the section is enabled.</returns>
        internal bool ᜀ()
        {
            return this.nlu;
        }

        /// <summary>
        /// Sets the enabled.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        internal void ᜀ(bool isEnabled)
        {
            this.nlu = isEnabled;
        }

        /// <summary>
        /// Compares the two paragraphs.
        /// </summary>
        /// <param name="first">The first paragraph.</param>
        /// <param name="second">The second paragraph.</param>
        /// <returns>If the paragraphs are equal, return true, otherwise, return false.</returns>
        internal bool ᜀ(sprᠼ first, sprᠼ second)
        {
            // Equal only when both the sib values and the rectangles match; the second paragraph's
            // sib value is passed to the rectangle comparison as well.
            return sprⅻ.ᜀ(first.sib(), second.sib()) && (sprⅻ.ᜀ(first.ᜇ(), second.ᜇ(), second.sib()));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="sprᷪ" /> class from the paragraphs of a document.
        /// </summary>
        /// <param name="doc">doc</param>
        internal sprᷪ(sprṖ doc)
        {
            nlu = true;
            ArrayList coli = new ArrayList();
            sprᣗ rulAttributeManager = new sprᣗ();
            ArrayList coli2 = new ArrayList();
            ArrayList added = new ArrayList();
            bool lem = sprⅻ.ᜀ();
            // The global flag is forced on for the whole build and its earlier value is put back
            // at the end, so callers see it unchanged. An exception in between would leave it on.
            sprⅻ.ᜀ(true);
            sprᮤ obj = doc;
            for (int i = 0; i < obj.ᜋ(); i++)
            {
                ei nngDocumentItem;
                if ((nngDocumentItem = obj.ᜀ(i) as ei) != null)
                {
                    // Items with zero width are left out of both the spatial index and the list,
                    // so they can never hide, or be hidden by, another paragraph.
                    if (!HasWidth(nngDocumentItem))
                    {
                        continue;
                    }
                    sprᠼ paragraph = new sprᠼ(nngDocumentItem);
                    coli2.Add(new sprᣗ.ᜂ(RectangleF.FromLTRB(paragraph.ᜇ().Left, paragraph.ᜇ().Top, paragraph.ᜇ().Right, paragraph.ᜇ().Bottom), paragraph));
                    coli.Add(paragraph);
                }
            }
            // The index is built once, after every paragraph is gathered, so each query below can
            // see paragraphs that come later in the document.
            rulAttributeManager.ᜁ(coli2);
            foreach (sprᠼ paragraph2 in coli)
            {
                // Paragraphs with empty text are skipped before the overlap check and the hhb
                // calls, so they are never added to hhb.
                if (paragraph2.ᜌ().Length == 0)
                {
                    continue;
                }
                // Text made only of spaces is not used to hide others, but it still reaches the
                // hhb calls below.
                if (paragraph2.ᜌ().Trim(new char[] { ' ' }).Length > 0)
                {
                    ArrayList coli3 = new ArrayList();
                    rulAttributeManager.ᜀ(RectangleF.FromLTRB(paragraph2.ᜇ().Left, paragraph2.ᜇ().Top, paragraph2.ᜇ().Right, paragraph2.ᜇ().Bottom), coli3);
                    // The query result always includes the paragraph itself, so a count of one
                    // means nothing else overlaps it.
                    if (coli3.Count > 1)
                    {
                        foreach (object obj2 in coli3)
                        {
                            sprᠼ paragraph3 = (sprᠼ)obj2;
                            if (paragraph2 != paragraph3 && ᜀ(paragraph2, paragraph3))
                            {
                                string text = paragraph2.ᜌ().Trim(new char[]
                                {
                                    ' '
                                });
                                string value = paragraph3.ᜌ().Trim(new char[]
                                {
                                    ' '
                                });
                                // The other paragraph is cleared only when its trimmed text is
                                // contained in this one. For example, "Total 42" hides an
                                // overlapping "42", but not the other way round. Any non-empty
                                // text contains the empty string, so an overlapping paragraph
                                // whose trimmed text is empty is also cleared.
                                if (text.IndexOf(value) != -1)
                                {
                                    paragraph3.sia();
                                    if (added.Contains(paragraph3))
                                    {
                                        hhb.ᜅ(paragraph3);
                                        added.Remove(paragraph3);
                                    }
                                }
                            }
                        }
                    }
                }
                hhb.ᜀ(paragraph2, true);
                // A paragraph can be emptied here by an earlier one in the loop that hid it. It is
                // first passed with true and then removed again, so that no empty paragraph stays
                // behind.
                if (paragraph2.ᜌ() == "")
                {
                    hhb.ᜅ(paragraph2);
                }
                else
                {
                    added.Add(paragraph2);
                }
            }
            sprⅻ.ᜀ(lem);
        }

        /// <summary>
        /// Walks the document with a new collector.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns>The collector holding the translated section.</returns>
        internal static sprᷪ.ash ᜂ(sprṖ doc)
        {
            sprᷪ.ash visitor = new sprᷪ.ash();
            doc.ᜀ(visitor);
            return visitor;
        }

        /// <summary>
        /// Converts the images of a document to a section.
        /// If the first item of the document is a group, the images of that group are used.
        /// Images without bounds are flipped back to their natural orientation first.
        /// </summary>
        /// <param name="doc">doc to transform</param>
        /// <returns>the translated section</returns>
        internal static sprᷪ ᜁ(sprṖ doc)
        {
            sprᷪ rulSection = new sprᷪ();
            bool lem = sprⅻ.ᜀ();
            sprⅻ.ᜀ(true);
            try
            {
            sprᮤ obj = doc;
            // When the document starts with a drawing group, only that group's images are taken
            // and anything after the group is ignored.
            if (obj.ᜋ() > 0 && obj.ᜀ(0) is bfm)
            {
                obj = obj.ᜀ(0) as sprᮤ;
            }
            int num = 0;
            while (num < obj.ᜋ())
            {
                bbl nngDocumentItem;
                if ((nngDocumentItem = (obj.ᜀ(num) as bbl)) != null)
                {
                    // Empty bounds mark an image whose size may be negative, which means it is
                    // mirrored. Such images are redrawn the right way round before they are added.
                    if (nngDocumentItem.ᜂ().IsEmpty)
                    {
                        nngDocumentItem = NormalizeImage(nngDocumentItem);
                    }
                    rulSection.ᜀ(new ank(nngDocumentItem));
                }
                num++;
            }
            }
            finally
            {
                sprⅻ.ᜀ(lem);
            }
            return rulSection;
        }

        private static ImageFormat ToImageFormat(ImageTypeCore imageType)
        {
            switch (imageType)
            {
                case ImageTypeCore.Emf:
                    return ImageFormat.Emf;
                case ImageTypeCore.Wmf:
                    return ImageFormat.Wmf;
                case ImageTypeCore.Pict:
                    // PICT data cannot be written back as PICT, so it is saved as PNG. Any type
                    // not listed here also falls back to PNG.
                    return ImageFormat.Png;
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

        private static ImageFormat ToImageFormat(FileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormat.Emf:
                    return ImageFormat.Emf;
                case FileFormat.Wmf:
                    return ImageFormat.Wmf;
                case FileFormat.MacPICT:
                    // Same PNG fallback as the ImageTypeCore overload.
                    return ImageFormat.Png;
                case FileFormat.Jpeg:
                    return ImageFormat.Jpeg;
                case FileFormat.Png:
                    return ImageFormat.Png;
                case FileFormat.Bmp:
                    return ImageFormat.Bmp;
                case FileFormat.Gif:
                    return ImageFormat.Gif;
                case FileFormat.Tiff:
                    return ImageFormat.Tiff;
            }
            return ImageFormat.Png;
        }

        private static bbl NormalizeImage(bbl image)
        {
            // A negative width means the image is mirrored horizontally and a negative height
            // means it is mirrored vertically. Each case maps to one RotateFlip operation that
            // undoes the mirroring.
            bool sprᷪImageWidth = image.ᜊ().Width < 0f;
            bool availableSprᷪImageHeight = image.ᜊ().Height < 0f;
            RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
            if (!sprᷪImageWidth)
            {
                if (!availableSprᷪImageHeight)
                {
                    return image;
                }
                // Rotate180FlipX turns out to be the same as a vertical flip alone.
                rotateFlipType = RotateFlipType.Rotate180FlipX;
            }
            else if (availableSprᷪImageHeight)
            {
                // Mirrored on both axes is the same as a half turn.
                rotateFlipType = RotateFlipType.Rotate180FlipNone;
            }
            else
            {
                rotateFlipType = RotateFlipType.RotateNoneFlipX;
            }
            bbl nngDocumentImage;
            using (Image bitmap = Image.FromStream(new MemoryStream(image.ᜉ())))
            {
                bitmap.RotateFlip(rotateFlipType);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ToImageFormat(image.ᜋ()));
                    // The new image keeps the ᜁ value and stores the absolute size, so it is never
                    // normalized a second time.
                    nngDocumentImage = new bbl(image.ᜁ(), new SizeF(Math.Abs(image.ᜊ().Width), Math.Abs(image.ᜊ().Height)), memoryStream.ToArray());
                }
            }
            return nngDocumentImage;
        }

        /// <summary>
        /// Adds the specfied section to the end of the current section.
        /// </summary>
        /// <param name="section">the section to enqueue.</param>
        internal void ᜀ(sprᷪ section)
        {
            for (int i = 0; i < section.hhj(); i++)
            {
                for (int j = 0; j < section.ᜀ(i).ᜍ(); j++)
                {
                    // Items are copied across in order, so the current section keeps its own items
                    // first and then the appended ones.
                    base.ᜀ(section.ᜀ(i).ᜀ(j));
                }
            }
        }

        private bool HasWidth(ei item)
        {
            return item.gkf().Width != 0f;
        }

        /// <summary>
        /// (internal usage)
        /// Collects the images and vector paths of a document into a section.
        /// </summary>
        internal partial class ash : cq
        {
            /// <summary>
            /// Start processing the specified XObject.
            /// </summary>
            /// <param name="info">The information.</param>
            public override void ᜀ(sprṖ info)
            {
                bfm obj = new bfm();
                // The root group starts with an identity transform, so child items are placed
                // without any offset or scaling.
                obj.ᜀ(new sprᵒ(1f, 0f, 0f, 1f, 0f, 0f));
                this.ᜂ.Push(obj);
            }

            /// <summary>
            /// End processing the specified XObject.
            /// </summary>
            /// <param name="info">The information.</param>
            public override void ᜁ(sprṖ info)
            {
                nlw.ᜀ(this.ᜂ.Pop() as bfm);
            }

            /// <summary>
            /// Start processing a group.
            /// </summary>
            /// <param name="graphicsGroup">The graphic group.</param>
            public override void ᜀ(bfm graphicsGroup)
            {
                // Only groups that sit directly under the root are attached to it. Nested groups
                // are kept inside their parent and are only pushed onto the stack here.
                if (this.ᜂ.Count == 1)
                {
                    ((bfm)this.ᜂ.Peek()).ᜁ(graphicsGroup);
                }
                this.ᜂ.Push(graphicsGroup);
            }

            /// <summary>
            /// End processing a group.
            /// </summary>
            /// <param name="graphicsGroup">The graphic group.</param>
            public override void ᜁ(bfm graphicsGroup)
            {
                this.ᜂ.Pop();
            }

            /// <summary>
            /// Processes a raster-image.
            /// </summary>
            /// <param name="image">The image.</param>
            public override void ᜀ(bbl image)
            {
                // Images and paths share one counter that is incremented before use. The first
                // item gets 1, which keeps the order in which they were drawn.
                this.ᜀ().ᜀ(new ank(image, ++this.ᜃ));
            }

            /// <summary>
            /// Processes a vector path.
            /// </summary>
            /// <param name="graphicsPath">The graphics path.</param>
            public override void ᜀ(sprᩐ graphicsPath)
            {
                // Same rule as for groups: only paths at the top level are attached to the root.
                if (this.ᜂ.Count == 1)
                {
                    ((bfm)this.ᜂ.Peek()).ᜁ(graphicsPath);
                }
                jl obj = this.ᜁ();
                sprᩐ nngVectorGraphicsPath = graphicsPath;
                int num2 = this.ᜃ + 1;
                this.ᜃ = num2;
                obj.ᜀ(nngVectorGraphicsPath, num2);
            }

            /// <summary>
            /// Gets the section.
            /// </summary>
            /// <returns>The section.</returns>
            public sprᷪ ᜀ()
            {
                return this.nlv;
            }

            /// <summary>
            /// Gets the graphics.
            /// </summary>
            /// <returns>The graphics.</returns>
            public jl ᜁ()
            {
                return this.nlw;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="sprᷪ.ash" /> class.
            /// </summary>
            public ash()
            {
                this.nlv = new sprᷪ();
                this.nlw = new jl();
                this.ᜂ = new Stack();
            }
        }
    }
}
