internal partial class ImageDecoder2
{
        /// <summary>
        /// Supplies the local resources and page resources that ImageName searches, and the current
        /// color whose alpha RenderImage applies to the result.
        /// </summary>
        ColorProvider context;

        /// <summary>
        /// This handler is static, so it is shared by every ImageDecoder2 instance. While it is
        /// non-null, every RenderImage call hands the work to it instead of decoding the image
        /// itself.
        /// </summary>
        static LanvoDex.General.Render.ImageRenderEventHandler imageRenderHandler = null;

        string imageName;

        float opacity;

        /// <summary>
        /// Holds the dictionary given to the constructor. ImageData casts it to PdfStream, while
        /// FindImageObject, CheckImageMask and ImageName's first lookup read entries from it.
        /// </summary>
        PdfDictionary resources;

        string source;

        /// <summary>
        /// Decode metric array.
        /// </summary>
        string[] decodeArray;

        /// <summary>
        /// Image data stream.
        /// </summary>
        System.IO.Stream imageData;

        /// <summary>
        /// b/w-image mask. Indicates that the sample values in the image’s data 
        /// stream will be used as a stencil mask for controlling the areas that are 
        /// painted on the page.
        /// </summary>
        bool isMask;

        float width;

        byte[] iccProfile;

        byte[] encodedData;

        int bitsPerComponent;

        int bitDepth;

        int componentCount;

        bool hasFilter;
        bool isInverted = false;
        /// <summary>
        /// RenderImage sets this back to false at the start of each call; only SetRendered sets it
        /// to another value.
        /// </summary>
        bool isRendered = false;

        private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;
        private float[] decode;

        private LanvoDex.General.Render.Function.PDFFunction function;
        private LanvoDex.General.Render.ColorSpace.PDFColorSpace alternateColorSpace;
        bool isTransparent = false;

        internal bool IsRendered()
        {
            return isRendered;
        }

        internal void SetRendered(bool x)
        {
            isRendered = x;
        }

        internal static void AddImageRenderHandler(LanvoDex.General.Render.ImageRenderEventHandler value)
        {
            imageRenderHandler += value; 
        }

        internal static void RemoveImageRenderHandler(LanvoDex.General.Render.ImageRenderEventHandler value)
        {
            imageRenderHandler -= value;
        }

        /// <summary>
        /// Zero means "not read yet", so if the stored opacity really is 0, ReadFloatParameter runs
        /// again on every call.
        /// </summary>
        internal float Opacity()
        {
            if (opacity == 0)
                opacity = ReadFloatParameter();
            return opacity;
        }

        /// <summary>
        /// The name is resolved from resources once and cached. A name that starts with '/' is then
        /// looked up again, first in the local resources and then in the page resources.
        /// </summary>
        internal string ImageName()
        {
            if (imageName == null)
                imageName = ResolveNameEntry(resources, true);

            // An empty name, or one without a leading '/', is returned without any lookup.
            if (string.IsNullOrEmpty(imageName) || imageName[0] != '/')
                return imageName;

            // When the local resources hold a dictionary under this key, the method returns from
            // this block. It does so even when the name is not found there, so the page resources
            // are then never searched.
            if (context.GetLocalResources() != null
                && context.GetLocalResources().ContainsKey(LanvoDex.Annotations.Pdf3DActivation.b("", 11))
                && context.GetLocalResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) is PdfDictionary)
            {
                PdfDictionary localObjects = context.GetLocalResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) as PdfDictionary;
                if (localObjects.ContainsName(imageName.TrimStart(new char[] { '/' })))
                {
                    // Wraps the found object in a one-entry dictionary under the same key, so
                    // ResolveNameEntry can resolve it the same way as a direct entry. For example,
                    // "/Im1" is looked up as "Im1".
                    PdfDictionary entry = new PdfDictionary();
                    entry.GetEntries().Add(new PdfName(LanvoDex.Annotations.Pdf3DActivation.b("", 11)), localObjects.GetItem(imageName.TrimStart(new char[] { '/' })));
                    imageName = ResolveNameEntry(entry, true);
                }
                return imageName;
            }

            if (context.GetPageResources() == null
                || !context.GetPageResources().ContainsKey(LanvoDex.Annotations.Pdf3DActivation.b("", 11)))
                return imageName;

            PdfDictionary pageObjects = null;
            // The page entry may be a direct dictionary or a reference to one. Any other type
            // leaves pageObjects null, and the cached name is returned unchanged.
            if (context.GetPageResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) is PdfDictionary)
            {
                pageObjects = context.GetPageResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) as PdfDictionary;
            }
            else if (context.GetPageResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) is PdfReference)
            {
                pageObjects = (context.GetPageResources().GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 11)) as PdfReference).Resolve() as PdfDictionary;
            }

            if (pageObjects != null && pageObjects.ContainsName(imageName.TrimStart(new char[] { '/' })))
            {
                PdfDictionary entry = new PdfDictionary();
                entry.GetEntries().Add(new PdfName(LanvoDex.Annotations.Pdf3DActivation.b("", 11)), pageObjects.GetItem(imageName.TrimStart(new char[] { '/' })));
                imageName = ResolveNameEntry(entry, true);
            }
            return imageName;
        }

        /// <summary>
        /// Zero is the "not read yet" marker, so a count that really is 0 is read again on every
        /// call.
        /// </summary>
        internal int ComponentCount()
        {
            if (componentCount == 0)
                componentCount = ReadBitsPerComponent();
            return componentCount;
        }

        internal string Source()
        {
            if (source == null)
                source = ReadDictionaryName();
            return source;
        }

        internal void SetSource(string value)
        {
            source = value;
        }

        internal string[] DecodeArray()
        {
            if (decodeArray == null)
                decodeArray = ReadNameArray();
            return decodeArray;
        }

        internal void SetDecodeArray(string[] value)
        {
            decodeArray = value;
        }

        /// <summary>
        /// The stream is decoded on the first call and kept. The stored stream is cast to
        /// MemoryStream on return, so a stream of any other type raises InvalidCastException.
        /// </summary>
        public System.IO.MemoryStream ImageData()
        {
            if (imageData == null)
                imageData = (resources as PdfStream).GetDecodedStream();

            return (System.IO.MemoryStream)imageData;
        }

        public void SetImageData(System.IO.MemoryStream value)
        {
            imageData = value;
        }

        /// <summary>
        /// Zero is the "not read yet" marker, so a width that really is 0 triggers ReadFloatEntry
        /// again on every call.
        /// </summary>
        internal float Width()
        {
            if (width == 0)
                width = ReadFloatEntry();
            return width;
        }

        /// <summary>
        /// Reads the entry under key 10 from resources and returns null when that entry is absent.
        /// </summary>
        internal PdfObject FindImageObject()
        {
            PdfDictionary s;
            PdfObject o;

            s = resources;
            o = null;

            if (s.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 10)) != null)
            {
                o = s.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 10));
            }
            else if (s.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 10)) != null)
            {
                o = s.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 10));
            }

            // Only an indirect reference is followed to its target; a direct object is returned as
            // it is.
            if (o != null && o is PdfReference)
            {
                return (o as PdfReference).Resolve();
            }
            return o;
        }

        /// <summary>
        /// Sets isMask when the entry is a true PdfBoolean, or a PdfString whose text equals the
        /// key. The method never clears isMask, so once it is true it stays true on later calls.
        /// </summary>
        internal bool CheckImageMask()
        {
            PdfDictionary st;

            st = resources;

            if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) != null)
            {
                if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfBoolean &&
                    (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfBoolean).Value)
                {
                    isMask = true;
                }
                if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfString &&
                    (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfString).GetText() == LanvoDex.Annotations.Pdf3DActivation.b("", 8))
                {
                    isMask = true;
                }
            }
            if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) != null)
            {
                if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfBoolean &&
                    (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfBoolean).Value)
                {
                    isMask = true;
                }
                if (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfString &&
                    (st.GetItem(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfString).GetText() == LanvoDex.Annotations.Pdf3DActivation.b("", 8))
                {
                    isMask = true;
                }
            }
            return isMask;
        }

        internal bool isEnabled = true;

        /// <summary>
        /// Leaves context and resources null, so methods that read them throw
        /// NullReferenceException.
        /// </summary>
        public ImageDecoder2()
        {
        }

        /// <summary>
        /// If sm is not a PdfDictionary, resources becomes null.
        /// </summary>
        public ImageDecoder2(ColorProvider page, PdfObject sm)
        {
            resources = sm as PdfDictionary;
            this.context = page;
        }

        public System.Drawing.Image Render()
        {
            return RenderImage(false);
        }

        /// <summary>
        /// Decodes the stream and tries LoadImage first. If that gives null, it may fall back to
        /// reading the stream directly or to a larger secondary image, and finally to DecodeImage.
        /// It then applies the color alpha and re-encodes large bitmaps.
        /// </summary>
        public System.Drawing.Image RenderImage(bool useDefaultUpSideForXfa)
        {
            System.Drawing.Image image2 = null;
            System.IO.Stream imageStream = null;
            try
            {
                LanvoDex.General.Render.ImageRenderEventArgs e = null;
                isRendered = false;
                e = new LanvoDex.General.Render.ImageRenderEventArgs(this);
                // When a handler is registered, the image is built only from e.ImageStream.
                // Decoding, opacity and re-encoding are all skipped. If the handler leaves the
                // stream unusable, FromStream throws and the catch below returns null.
                if (imageRenderHandler != null)
                {
                    imageRenderHandler(null, e);
                    image2 = System.Drawing.Image.FromStream(e.ImageStream);
                    return image2;
                }

                imageStream = DecodeStreamData();
                // Rewinds the stream so that LoadImage, and the fallbacks after it, read from the
                // first byte.
                imageStream.Position = 0;
                image2 = LoadImage(imageStream);

                // This fallback runs only when LoadImage failed, Source is non-empty and the last
                // DecodeArray element equals key 7. An empty DecodeArray indexes -1 and throws,
                // which ends in a null result.
                if (image2 == null && Source().Length > 0 &&
                    DecodeArray()[DecodeArray().Length - 1] == LanvoDex.Annotations.Pdf3DActivation.b("", 7))
                {
                    image2 = System.Drawing.Image.FromStream(imageStream);
                    if (FindImageObject() != null && FindImageObject() is PdfStream)
                    {
                        // A new decoder renders the secondary object with the same context.
                        ImageDecoder2 pdfSmask = new ImageDecoder2(context, FindImageObject());
                        System.Drawing.Image smaskImage = pdfSmask.Render();
                        // The secondary image replaces the first only if it is strictly larger in
                        // both dimensions. For example, 200x100 over 100x50 replaces it, but
                        // 200x50 over 100x50 keeps the original.
                        if (smaskImage.Width > image2.Width && smaskImage.Height > image2.Height)
                        {
                            image2 = smaskImage;
                        }
                    }
                }

                if (image2 == null)
                {
                    image2 = DecodeImage(imageStream, useDefaultUpSideForXfa);
                }

                System.Drawing.Color color = context.GetCurrentColor();
                // For example, A=128 gives about 0.502, which is applied. A=0 and A=255 both skip
                // the step, so a fully transparent color leaves the image unchanged.
                float alpha = color.A / 255f;
                if (alpha != 0f && alpha != 1f)
                {
                    // An image that is not a Bitmap is passed to ApplyOpacity as null.
                    image2 = BitmapConverter.ApplyOpacity(image2 as System.Drawing.Bitmap, alpha);
                }

                if (image2 is System.Drawing.Bitmap)
                {
                    // A non-JPEG bitmap with more than 1,000,000 pixels, such as 1200x900
                    // (1,080,000), is saved as PNG into memory and reloaded.
                    if (image2.Width * image2.Height > 1000000 &&
                        !System.Drawing.Imaging.ImageFormat.Jpeg.Equals(image2.RawFormat))
                    {
                        // The memory stream is left open because Image.FromStream needs its stream
                        // for the whole life of the image.
                        System.IO.MemoryStream imageStreamTmp = new System.IO.MemoryStream();
                        image2.Save(imageStreamTmp, System.Drawing.Imaging.ImageFormat.Png);
                        image2.Dispose();
                        image2 = System.Drawing.Image.FromStream(imageStreamTmp);
                    }
                }
                return image2;
            }
            catch (System.Exception)
            {
                // Any exception during rendering gives a null image, so callers must check for
                // null.
                image2 = null;
            }
            return image2;
        }

        /// <summary>
        /// Saves the image to the path returned by key 1 and starts a process on that path. Any
        /// exception is silently ignored.
        /// </summary>
        private void OpenInViewer(System.Drawing.Image instanceOfDotNetImage)
        {
            try
            {
                instanceOfDotNetImage.Save(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
                System.Diagnostics.Process.Start(LanvoDex.Annotations.Pdf3DActivation.b("", 1));
            }
            catch (System.Exception)
            {
            }
        }
}
