using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ContentHelper
    {
        private PdfDictionary dictionary;
        private string pageKey;
        private string actionName;
        private LanvoDex.PdfPageBase page;
        private bool hasTransparency;
        private bool isMasked;
        private bool isInverted;
        private int rotationOffset;
        private bool isDirty;
        private int opacityLevel;

        internal bool IsDirty
        {
            get { return this.isDirty; }
            set { this.isDirty = value; }
        }

        internal bool HasTransparency
        {
            get { return this.hasTransparency; }
            set { this.hasTransparency = value; }
        }

        internal bool IsMasked
        {
            get { return this.isMasked; }
            set { this.isMasked = value; }
        }

        internal LanvoDex.PdfPageBase Page
        {
            get { return this.page; }
            set { this.page = value; }
        }

        internal bool IsInverted
        {
            get { return this.isInverted; }
            set { this.isInverted = value; }
        }

        internal int OpacityLevel
        {
            get { return this.opacityLevel; }
            set { this.opacityLevel = value; }
        }

        public ContentHelper(PdfDictionary dictionary, string pageKey)
        {
            this.dictionary = dictionary;
            this.pageKey = pageKey;
            this.ReadSubtype();
        }

        private void ReadSubtype()
        {
            if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                this.actionName = (this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfName).GetValue();
            }
        }

        internal int RotationOffset
        {
            set { this.rotationOffset = value; }
        }

        internal IStatusHolder FindResource(string key)
        {
            if (this.dictionary != null && this.dictionary.ContainsKey(key))
            {
                return this.dictionary.GetItem(key);
            }
            return null;
        }

        internal PdfDictionary GetPageDictionary()
        {
            return this.dictionary;
        }

        internal static ResourceDictionary2 BuildResources(LanvoDex.PdfPageBase page, PdfDictionary dictionary)
        {
            ResourceDictionary2 resources = new ResourceDictionary2();
            if (dictionary == null || !dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0)))
            {
                return resources;
            }
            PdfDictionary resourceDictionary;
            if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0)) is PdfReference)
            {
                resourceDictionary = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfReference).Resolve() as PdfDictionary;
            }
            else
            {
                resourceDictionary = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 0)) as PdfDictionary;
            }
            try
            {
                foreach (KeyValuePair<PdfName, IStatusHolder> entry in resourceDictionary.GetItems())
                {
                    if (entry.Key.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 0) || entry.Key.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 0))
                    {
                        IStatusHolder categoryValue = entry.Value;
                        PdfDictionary category;
                        if (categoryValue is PdfReference)
                        {
                            category = (categoryValue as PdfReference).Resolve() as PdfDictionary;
                        }
                        else
                        {
                            category = categoryValue as PdfDictionary;
                        }
                        foreach (KeyValuePair<PdfName, IStatusHolder> item in category.GetItems())
                        {
                            IStatusHolder value = item.Value;
                            if (value is PdfReference)
                            {
                                value = (value as PdfReference).Resolve();
                            }
                            if (entry.Key.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", 0) && page != null)
                            {
                                resources.SetItem(item.Key.GetValue(), new TextOperandParser(page, value));
                            }
                            else
                            {
                                resources.SetItem(item.Key.GetValue(), value);
                            }
                        }
                    }
                    else
                    {
                        IStatusHolder value = entry.Value;
                        if (value is PdfReference)
                        {
                            value = (value as PdfReference).Resolve();
                        }
                        resources.SetItem(entry.Key.GetValue(), value);
                    }
                }
            }
            catch (Exception)
            {
            }
            return resources;
        }

        internal static void AddResource(PdfDictionary dictionary, string name, IStatusHolder value)
        {
            if (dictionary == null || !dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                return;
            }
            PdfDictionary resources;
            if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 3)) is PdfReference)
            {
                resources = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfReference).Resolve() as PdfDictionary;
            }
            else
            {
                resources = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionary;
            }
            foreach (KeyValuePair<PdfName, IStatusHolder> entry in resources.GetItems())
            {
                if (entry.Key.GetValue() != LanvoDex.Actions.PdfNamedAction.b("", 3))
                {
                    continue;
                }
                PdfDictionary category;
                if (entry.Value is PdfReference)
                {
                    category = (entry.Value as PdfReference).Resolve() as PdfDictionary;
                }
                else
                {
                    category = entry.Value as PdfDictionary;
                }
                if (category != null && category.ContainsKey(name))
                {
                    category.Remove(new PdfName(name));
                    category.GetItems().Add(new PdfName(name), value);
                    category.MarkModified();
                }
            }
        }

        internal ResourceDictionary2 CreateResources()
        {
            return ContentHelper.BuildResources(this.Page, this.dictionary);
        }

        internal void RenderPage(Graphics graphics, ResourceDictionary2 resources, DocumentContext context)
        {
            ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
            ContentStream stream = this.dictionary as ContentStream;
            stream.ResolveReferences();
            ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
            GraphicsRenderer renderer = new GraphicsRenderer(parser.Parse(), formResources, graphics, context, false);
            renderer.SetInverted(true);
            renderer.RenderContent();
        }

        internal void RenderContent(Graphics graphics, ResourceDictionary2 resources, DocumentContext context)
        {
            ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
            ContentStream stream = this.dictionary as ContentStream;
            stream.ResolveReferences();
            ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
            GraphicsRenderer renderer = new GraphicsRenderer(parser.Parse(), formResources, graphics, context, false);
            PdfDictionary formDictionary = this.dictionary;
            PdfArray bounds = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfArray;
            if (bounds != null && bounds.GetCount() == 4)
            {
                float left = (bounds.GetItem(0) as NumericPrimitive).Priority();
                float top = (bounds.GetItem(1) as NumericPrimitive).Priority();
                float right = (bounds.GetItem(2) as NumericPrimitive).Priority();
                float bottom = (bounds.GetItem(3) as NumericPrimitive).Priority();
                if (formDictionary.GetItems().Count > 4)
                {
                    renderer.ClipRectangle(left, top, right, bottom);
                }
            }
            renderer.SetInverted(this.IsInverted);
            renderer.RenderContent();
        }

        internal IContentElementList FindContentStream(ResourceDictionary2 resources)
        {
            if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 14) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                ContentStream stream = this.dictionary as ContentStream;
                stream.ResolveReferences();
                ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                return parser.Parse();
            }
            return null;
        }

        public IContentElementList CreateContentStream(ResourceDictionary2 resources, Stack<GraphicsState> states)
        {
            if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 2) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                ContentStream stream = this.dictionary as ContentStream;
                stream.ResolveReferences();
                ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                return parser.Parse();
            }
            return null;
        }

        /// <summary>
        /// for draw form
        /// </summary>
        public void PaintContent(Graphics graphics, ResourceDictionary2 resources, GraphicsRenderer renderer)
        {
            if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 7) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 7))
            {
                PdfDictionary formDictionary = this.dictionary;
                PdfArray matrixArray = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
                if (formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                {
                    PdfDictionary group;
                    if (formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfReference)
                    {
                        group = (formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfReference).Resolve() as PdfDictionary;
                    }
                    else
                    {
                        group = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfDictionary;
                    }
                    if (group != null && group.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                    {
                        string groupType = group.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)).ToString();
                        if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                        {
                            this.hasTransparency = true;
                        }
                    }
                    if (group != null && group.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                    {
                        PdfBoolean isolated = group.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfBoolean;
                        if (isolated != null)
                        {
                            this.IsMasked = isolated.Value;
                        }
                    }
                }
                PdfArray bounds = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
                if (matrixArray != null && matrixArray.GetCount() == 6)
                {
                    int rotation = (int)this.Page.Rotation * 90;
                    int relativeRotation = rotation - this.rotationOffset;
                    Matrix matrix = new Matrix((matrixArray.GetItem(0) as NumericPrimitive).Priority(), (matrixArray.GetItem(1) as NumericPrimitive).Priority(), (matrixArray.GetItem(2) as NumericPrimitive).Priority(), (matrixArray.GetItem(3) as NumericPrimitive).Priority(), (matrixArray.GetItem(4) as NumericPrimitive).Priority(), -(matrixArray.GetItem(5) as NumericPrimitive).Priority());
                    graphics.MultiplyTransform(matrix);
                    if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 7) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 7))
                    {
                        if ((matrixArray.GetItem(1) as NumericPrimitive).Priority() * (matrixArray.GetItem(2) as NumericPrimitive).Priority() < 0f)
                        {
                            graphics.ScaleTransform(-1f, -1f);
                            if (rotation == 90 && relativeRotation == 90 && bounds != null)
                            {
                                graphics.TranslateTransform(0f, Math.Abs((bounds.GetItem(3) as NumericPrimitive).Priority() - (bounds.GetItem(1) as NumericPrimitive).Priority()));
                            }
                        }
                    }
                }
                ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                resources.AttachResources(formResources);
                formResources.AttachResources(resources);
                ContentStream stream = this.dictionary as ContentStream;
                if (stream == null)
                {
                    if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                    {
                        string streamName = (this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfName).GetValue();
                        IStatusHolder target = this.dictionary.GetItem(streamName);
                        if (target != null)
                        {
                            if (target is PdfReference)
                            {
                                target = (target as PdfReference).Resolve();
                            }
                            if (target is ContentStream)
                            {
                                stream = (this.dictionary.GetItem(streamName) as PdfReference).Resolve() as ContentStream;
                            }
                            if (stream != null && stream.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
                            {
                                ResourceDictionary2 streamResources = ContentHelper.BuildResources(this.Page, stream);
                                formResources.AttachResources(streamResources);
                            }
                        }
                        this.dictionary.RemoveItem(LanvoDex.Actions.PdfNamedAction.b("", 7));
                    }
                    if (stream == null)
                    {
                        return;
                    }
                }
                stream.ResolveReferences();
                ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                ResourceDictionary2 ownResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                GraphicsRenderer formRenderer = new GraphicsRenderer(parser.Parse(), formResources, graphics, renderer.Document, false, ownResources);
                renderer.SetFormMode(true);
                renderer.ParentTransform = renderer.GetGraphics().Transform.Clone();
                formRenderer.SetInitialTransform(graphics.Transform.Clone());
                formRenderer.SetParent(renderer);
                formRenderer.SetTransparency(this.hasTransparency);
                formRenderer.SetMasked(this.isMasked);
                formRenderer.SetOpacity(renderer.GetOpacity() * renderer.GetFillOpacity() / 255);
                NumericPrimitive formType = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as NumericPrimitive;
                if (formType != null && formType.IntValue == 1)
                {
                    formRenderer.SetFormMode(true);
                }
                formRenderer.SetIsForm(true);
                formRenderer.SetCurrentState(renderer.GetCurrentState());
                if (bounds != null && bounds.GetCount() == 4)
                {
                    float left = (bounds.GetItem(0) as NumericPrimitive).Priority();
                    float top = (bounds.GetItem(1) as NumericPrimitive).Priority();
                    float right = (bounds.GetItem(2) as NumericPrimitive).Priority();
                    float bottom = (bounds.GetItem(3) as NumericPrimitive).Priority();
                    if (formDictionary.GetItems().Count > 4
                        || (formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7))
                            && formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) is PdfName
                            && (formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfName).GetValue() != LanvoDex.Actions.PdfNamedAction.b("", 7)))
                    {
                        formRenderer.ClipRectangle(left, top, right, bottom);
                    }
                }
                formRenderer.SetStrokeBrush(renderer.GetStrokeBrush());
                formRenderer.SetFillColor(renderer.GetFillColor());
                formRenderer.GetTextState().SetFont(renderer.GetTextState().GetFont());
                formRenderer.GetTextState().SetFontSize(renderer.GetTextState().GetFontSize());
                formRenderer.RenderContent();
                this.isDirty = formRenderer.HasChanges();
                return;
            }
            if (this.ActionName == null || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 7))
            {
                return;
            }
            ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)this.dictionary);
            Image image = decoder.GetImage();
            if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)) && image != null)
            {
                image = this.ApplyMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)), (DocumentContext3)renderer);
            }
            if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)) && image != null)
            {
                image = this.ApplySoftMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 7)), (DocumentContext3)renderer);
            }
            Color color = renderer.GetFillColor();
            float alpha = color.A / 255f;
            if (alpha != 1f)
            {
                image = PdfResolver.ApplyAlpha(image as Bitmap, alpha);
            }
            if (image == null)
            {
                return;
            }
            if (renderer.IsFlipped())
            {
                graphics.TranslateTransform(-1f, 0f);
            }
            else
            {
                graphics.TranslateTransform(0f, -1f);
            }
            if (decoder.IsImageMask())
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    try
                    {
                        InterpolationMode interpolationMode = graphics.InterpolationMode;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, decoder.GetWidth(), decoder.GetHeight(), GraphicsUnit.Pixel, attributes);
                        graphics.InterpolationMode = interpolationMode;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (this.IsInverted)
            {
                PdfUnitConvertor convertor = new PdfUnitConvertor();
                graphics.DrawImage(image, new RectangleF(0f, 0f, convertor.ConvertFromPixels((float)image.Width, PdfGraphicsUnit.Point), convertor.ConvertFromPixels((float)image.Height, PdfGraphicsUnit.Point)));
            }
            else
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    try
                    {
                        if (image.Width > 10000 || image.Height > 10000)
                        {
                            double bytesPerPixel = decoder.BytesPerPixel(image.PixelFormat);
                            if (image.Width * image.Height * bytesPerPixel > 52428800.0)
                            {
                                double scale = decoder.ComputeScaleFactor(image, bytesPerPixel);
                                image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                            }
                        }
                        InterpolationMode interpolationMode = graphics.InterpolationMode;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        graphics.InterpolationMode = interpolationMode;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            bool collect = false;
            double imageBytesPerPixel = decoder.BytesPerPixel(image.PixelFormat);
            if (image.Width * image.Height * imageBytesPerPixel > 52428800.0)
            {
                collect = true;
            }
            image.Dispose();
            if (collect)
            {
                GC.Collect();
            }
        }

#if LANVODEX_024_UNNAMED_DECLS // ProcessOperators: entries of the PostScript view-layer content renderer ContentStreamRenderer (062 ContentStreamRenderer.cs, out: LanvoDex.Graphics.props), called only from inside it; the compiled page renderer (024 GraphicsRenderer) calls the other members
        public void ProcessOperators(ResourceDictionary2 resources, ContentStreamRenderer renderer)
        {
            PdfDictionary formDictionary = this.dictionary;
            ColorBrush groupBrush = null;
            if (formDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                PdfDictionary group;
                if (formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) is PdfReference)
                {
                    group = (formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfReference).Resolve() as PdfDictionary;
                }
                else
                {
                    group = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfDictionary;
                }
                ColorSpaceInfo groupInfo = new ColorSpaceInfo(group);
                groupBrush = RenderObjectFactory.LayoutGlyphs(renderer.GetCanvas().GetContext(), groupInfo.IsIsolated(), groupInfo.IsKnockout(), (IColorSpace)groupInfo.GetColorSpace());
                if (group != null && group.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    string groupType = group.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)).ToString();
                    if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                    {
                        this.hasTransparency = true;
                    }
                }
                if (group != null && group.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    PdfBoolean isolated = group.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfBoolean;
                    if (isolated != null)
                    {
                        this.IsMasked = isolated.Value;
                    }
                }
            }
            try
            {
                if (groupBrush != null)
                {
                    renderer.GetCanvas().BeginGroup(groupBrush);
                }
                if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 19) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 19))
                {
                    renderer.GetCanvas().SaveState();
                    try
                    {
                        PdfArray matrixArray = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
                        if (matrixArray != null && matrixArray.GetCount() == 6)
                        {
                            Matrix matrix = new Matrix((matrixArray.GetItem(0) as NumericPrimitive).Priority(), (matrixArray.GetItem(1) as NumericPrimitive).Priority(), (matrixArray.GetItem(2) as NumericPrimitive).Priority(), (matrixArray.GetItem(3) as NumericPrimitive).Priority(), (matrixArray.GetItem(4) as NumericPrimitive).Priority(), (matrixArray.GetItem(5) as NumericPrimitive).Priority());
                            renderer.GetCanvas().ApplyTransform(matrix);
                        }
                        else
                        {
                            Matrix identity = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
                            renderer.GetCanvas().ApplyTransform(identity);
                        }
                        if (this.rotationOffset > 0)
                        {
                            Matrix rotation = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
                            renderer.GetCanvas().ApplyTransform(rotation);
                            if (this.rotationOffset == 90)
                            {
                                rotation = new Matrix(0f, 1f, -1f, 0f, 0f, 0f);
                                renderer.GetCanvas().ApplyTransform(rotation);
                            }
                            else if (this.rotationOffset == 180)
                            {
                                rotation = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
                                renderer.GetCanvas().ApplyTransform(rotation);
                            }
                            else if (this.rotationOffset == 270)
                            {
                                rotation = new Matrix(0f, -1f, 1f, 0f, 0f, 0f);
                                renderer.GetCanvas().ApplyTransform(rotation);
                            }
                        }
                        ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                        resources.AttachResources(formResources);
                        formResources.AttachResources(resources);
                        ContentStream stream = this.dictionary as ContentStream;
                        if (stream == null)
                        {
                            return;
                        }
                        stream.ResolveReferences();
                        ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                        ResourceDictionary2 ownResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                        ContentStreamRenderer formRenderer = new ContentStreamRenderer(parser.Parse(), formResources, renderer.GetCanvas(), renderer.Document, false, ownResources);
                        renderer.SetFormMode(true);
                        formRenderer.SetParent(renderer);
                        formRenderer.SetTransparency(this.hasTransparency);
                        formRenderer.SetMasked(this.isMasked);
                        formRenderer.SetOpacity(renderer.GetOpacity());
                        NumericPrimitive formType = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as NumericPrimitive;
                        if (formType != null && formType.IntValue == 1)
                        {
                            formRenderer.SetFormMode(true);
                        }
                        formRenderer.SetIsForm(true);
                        PdfArray bounds = formDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)) as PdfArray;
                        if (bounds != null && bounds.GetCount() == 4)
                        {
                            float left = (bounds.GetItem(0) as NumericPrimitive).Priority();
                            float top = (bounds.GetItem(1) as NumericPrimitive).Priority();
                            float right = (bounds.GetItem(2) as NumericPrimitive).Priority();
                            float bottom = (bounds.GetItem(3) as NumericPrimitive).Priority();
                            if (formDictionary.GetItems().Count > 4)
                            {
                                renderer.GetCanvas().SetClip(left, top, right - left, bottom - top);
                            }
                        }
                        renderer.GetCanvas().CompleteState();
                        renderer.GetCanvas().CompleteLayer();
                        formRenderer.Render();
                    }
                    finally
                    {
                        renderer.GetCanvas().RestoreState();
                    }
                }
                else if (this.ActionName != null)
                {
                    ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)this.dictionary);
                    decoder.SetOutputDevice(renderer.GetOutputDevice());
                    Image image = decoder.GetImage();
                    if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)) && image != null)
                    {
                        image = this.ApplyMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)), (DocumentContext3)renderer);
                    }
                    if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)) && image != null)
                    {
                        image = this.ApplySoftMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 19)), (DocumentContext3)renderer);
                    }
                    Color color = renderer.GetFillColor();
                    float alpha = color.A / 255f;
                    if (alpha != 1f)
                    {
                        image = PdfResolver.ApplyAlpha(image as Bitmap, alpha);
                    }
                    if (image != null)
                    {
                        renderer.GetCanvas().DrawImage(image, decoder.IsImageMask());
                        image.Dispose();
                    }
                }
            }
            finally
            {
                if (groupBrush != null)
                {
                    renderer.GetCanvas().EndGroup(groupBrush);
                }
            }
        }
#endif

        public static Type3FontGraphics BuildType3Font(GraphicsRenderer renderer, Graphics graphics, PdfDictionary glyphDictionary, Type3FontGraphics cached)
        {
            Image image = null;
            ImageDecoder decoder = null;
            bool imageMask;
            Type3FontGraphics type3FontGraphics = null;
            if (cached != null)
            {
                image = cached.Type3FontData as Image;
                imageMask = cached.ImageMask;
            }
            else
            {
                glyphDictionary.RemoveItem(LanvoDex.Actions.PdfNamedAction.b("", 10));
                decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)glyphDictionary);
                image = decoder.GetImage();
                imageMask = decoder.IsImageMask();
            }
            if (image == null)
            {
                return type3FontGraphics;
            }
            if (!imageMask)
            {
                graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
            }
            else
            {
                using (ImageAttributes imageAttributes = new ImageAttributes())
                {
                    imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                }
            }
            if (decoder != null && cached == null)
            {
                type3FontGraphics = new Type3FontGraphics();
                type3FontGraphics.Type3FontData = image;
                type3FontGraphics.ImageMask = decoder.IsImageMask();
                if (glyphDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 10)) is NumericPrimitive)
                {
                    type3FontGraphics.FontColorArgb = (glyphDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 10)) as NumericPrimitive).IntValue;
                }
            }
            return type3FontGraphics;
        }

#if LANVODEX_024_UNNAMED_DECLS // BuildType3Image, PaintImageObject: entries of the PostScript view-layer content renderer ContentStreamRenderer (062 ContentStreamRenderer.cs, out: LanvoDex.Graphics.props), called only from inside it; the compiled page renderer (024 GraphicsRenderer) calls the other members
        public static Type3FontGraphics BuildType3Image(ContentStreamRenderer renderer, PdfDictionary glyphDictionary, Type3FontGraphics cached)
        {
            Image image = null;
            ImageDecoder decoder = null;
            bool imageMask;
            Type3FontGraphics type3FontGraphics = null;
            if (cached != null)
            {
                image = cached.Type3FontData as Image;
                imageMask = cached.ImageMask;
            }
            else
            {
                decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)glyphDictionary);
                image = decoder.GetImage();
                imageMask = decoder.IsImageMask();
            }
            if (image == null)
            {
                return type3FontGraphics;
            }
            renderer.GetCanvas().DrawImage(image, imageMask);
            if (decoder != null && cached == null)
            {
                type3FontGraphics = new Type3FontGraphics();
                type3FontGraphics.Type3FontData = image;
                type3FontGraphics.ImageMask = decoder.IsImageMask();
            }
            return type3FontGraphics;
        }

        public static void PaintImageObject(ContentStreamRenderer renderer, PdfDictionary imageDictionary)
        {
            ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)imageDictionary);
            Image image = decoder.GetImage();
            if (image != null)
            {
                renderer.GetCanvas().DrawImage(image, decoder.IsImageMask());
            }
        }
#endif

        public static void DrawImageEffects(GraphicsRenderer renderer, Graphics graphics, PdfDictionary imageDictionary)
        {
            ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)imageDictionary);
            Image image = decoder.GetImage();
            if (image == null)
            {
                return;
            }
            if (decoder.IsImageMask())
            {
                if (image.Width == 1 && image.Height == 1)
                {
                    float width = 1f;
                    float height = 1f;
                    if (Math.Abs(graphics.Transform.Elements[0]) < 1f)
                    {
                        width /= Math.Abs(graphics.Transform.Elements[0]);
                    }
                    if (Math.Abs(graphics.Transform.Elements[3]) < 1f)
                    {
                        height /= Math.Abs(graphics.Transform.Elements[3]);
                    }
                    using (ImageAttributes imageAttributes = new ImageAttributes())
                    {
                        imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                        graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                }
                else
                {
                    using (ImageAttributes imageAttributes = new ImageAttributes())
                    {
                        imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                        graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                }
            }
            else
            {
                float width = 1f;
                float height = 1f;
                if (Math.Abs(graphics.Transform.Elements[0]) < 1f && graphics.Transform.Elements[0] != 0f)
                {
                    width /= Math.Abs(graphics.Transform.Elements[0]);
                }
                if (Math.Abs(graphics.Transform.Elements[3]) < 1f && graphics.Transform.Elements[3] != 0f)
                {
                    height /= Math.Abs(graphics.Transform.Elements[3]);
                }
                using (ImageAttributes imageAttributes = new ImageAttributes())
                {
                    InterpolationMode interpolationMode = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                    graphics.InterpolationMode = interpolationMode;
                }
            }
        }

        internal Dictionary<string, object> CollectNamedObjects(ResourceDictionary2 resources)
        {
            Dictionary<string, object> dictionary = null;
            if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 19) || this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 19))
            {
                ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                resources.AttachResources(formResources);
                formResources.AttachResources(resources);
                ContentStream stream = this.dictionary as ContentStream;
                stream.ResolveReferences();
                ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                ResourceDictionary2 ownResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                GraphicsRenderer renderer = new GraphicsRenderer(parser.Parse(), formResources, (Graphics)null, (DocumentContext)null, false, ownResources);
                dictionary = renderer.CollectElementParameters();
                if (dictionary != null && dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)) && !dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), this.dictionary);
                }
            }
            return dictionary;
        }

        public Image[] RenderPages(Graphics graphics, ResourceDictionary2 resources, GraphicsRenderer renderer)
        {
            return this.RenderPageImages(graphics, resources, renderer, false, true);
        }

        public Image[] RenderPageImages(Graphics graphics, ResourceDictionary2 resources, GraphicsRenderer renderer, bool applyRotation, bool convertColors)
        {
            List<Image> list = new List<Image>();
            if (this.ActionName == LanvoDex.Actions.PdfNamedAction.b("", 15))
            {
                ResourceDictionary2 formResources = ContentHelper.BuildResources(this.Page, this.dictionary);
                resources.AttachResources(formResources);
                formResources.AttachResources(resources);
                ContentStream stream = this.dictionary as ContentStream;
                stream.ResolveReferences();
                ContentStreamParser parser = new ContentStreamParser(stream.DataStream.ToArray());
                List<RectangleF> bounds = new List<RectangleF>();
                list = new GraphicsRenderer(parser.Parse(), formResources, graphics, renderer.Document, false).ExtractImagesCore(false, convertColors, ref bounds);
            }
            else
            {
                ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)this.dictionary);
                decoder.ConvertColors = convertColors;
                Image image = decoder.GetImage();
                if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)) && image != null)
                {
                    image = this.ApplyMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)), (DocumentContext3)renderer);
                }
                if (this.dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 15)) && image != null)
                {
                    image = this.ApplySoftMask(image, this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 15)), (DocumentContext3)renderer);
                }
                if (image != null)
                {
                    if (!convertColors)
                    {
                        list.Add(image);
                    }
                    else
                    {
                        Image canvasImage;
                        LanvoDex.PdfPageRotateAngle rotation = LanvoDex.PdfPageRotateAngle.RotateAngle0;
                        if (!applyRotation)
                        {
                            canvasImage = new Bitmap(image.Width, image.Height);
                            (canvasImage as Bitmap).SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        }
                        else
                        {
                            rotation = renderer.GetContext().GetPage().Rotation;
                            if (rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270)
                            {
                                int size = Math.Max(image.Width, image.Height);
                                canvasImage = new Bitmap(size, size);
                            }
                            else
                            {
                                canvasImage = new Bitmap(image.Width, image.Height);
                            }
                        }
                        Graphics canvas = Graphics.FromImage(canvasImage);
                        if (applyRotation)
                        {
                            Matrix transform = canvas.Transform;
                            Point center = new Point(canvasImage.Width / 2, canvasImage.Height / 2);
                            switch (rotation)
                            {
                                case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                                    transform.RotateAt(90f, center);
                                    break;
                                case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                                    transform.RotateAt(180f, center);
                                    break;
                                case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                                    transform.RotateAt(270f, center);
                                    break;
                            }
                            canvas.Transform = transform;
                        }
                        using (ImageAttributes imageAttributes = new ImageAttributes())
                        {
                            imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                            if (!decoder.IsImageMask())
                            {
                                canvas.DrawImage(image, new RectangleF(0f, 0f, (float)canvasImage.Width, (float)canvasImage.Height));
                            }
                            else
                            {
                                canvas.DrawImage(image, new Rectangle(0, 0, canvasImage.Width, canvasImage.Height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                            }
                        }
                        canvas.Dispose();
                        Image result;
                        if (rotation == LanvoDex.PdfPageRotateAngle.RotateAngle0 || rotation == LanvoDex.PdfPageRotateAngle.RotateAngle180)
                        {
                            result = canvasImage;
                        }
                        else
                        {
                            result = new Bitmap(image.Height, image.Width);
                            Graphics resultGraphics = Graphics.FromImage(result);
                            resultGraphics.DrawImage(canvasImage, new RectangleF(0f, 0f, (float)result.Width, (float)result.Height));
                            resultGraphics.Dispose();
                        }
                        list.Add(result);
                        image.Dispose();
                    }
                }
            }
            if (list == null || list.Count <= 0)
            {
                return null;
            }
            return list.ToArray();
        }

        public static Image RenderImageFromPage(GraphicsRenderer renderer, Graphics graphics, PdfDictionary imageDictionary)
        {
            return ContentHelper.RenderImage(renderer, graphics, imageDictionary, false, true);
        }

        public static Image RenderImage(GraphicsRenderer renderer, Graphics graphics, PdfDictionary imageDictionary, bool applyRotation, bool convertColors)
        {
            ImageDecoder decoder = new ImageDecoder((DocumentContext3)renderer, (IStatusHolder)imageDictionary);
            decoder.ConvertColors = convertColors;
            Image image = decoder.GetImage();
            if (!convertColors)
            {
                return image;
            }
            if (image == null)
            {
                return null;
            }
            Image canvasImage;
            LanvoDex.PdfPageRotateAngle rotation = LanvoDex.PdfPageRotateAngle.RotateAngle0;
            if (!applyRotation)
            {
                canvasImage = new Bitmap(image.Width, image.Height);
            }
            else
            {
                rotation = renderer.GetContext().GetPage().Rotation;
                if (rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270)
                {
                    int size = Math.Max(image.Width, image.Height);
                    canvasImage = new Bitmap(size, size);
                }
                else
                {
                    canvasImage = new Bitmap(image.Width, image.Height);
                }
            }
            Graphics canvas = Graphics.FromImage(canvasImage);
            if (applyRotation)
            {
                Matrix transform = canvas.Transform;
                Point center = new Point(canvasImage.Width / 2, canvasImage.Height / 2);
                switch (rotation)
                {
                    case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                        transform.RotateAt(90f, center);
                        break;
                    case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                        transform.RotateAt(180f, center);
                        break;
                    case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                        transform.RotateAt(270f, center);
                        break;
                }
                canvas.Transform = transform;
            }
            using (ImageAttributes imageAttributes = new ImageAttributes())
            {
                imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                if (!decoder.IsImageMask())
                {
                    canvas.DrawImage(image, new RectangleF(0f, 0f, (float)canvasImage.Width, (float)canvasImage.Height));
                }
                else
                {
                    canvas.DrawImage(image, new Rectangle(0, 0, canvasImage.Width, canvasImage.Height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
                }
            }
            canvas.Dispose();
            Image result;
            if (rotation == LanvoDex.PdfPageRotateAngle.RotateAngle0 || rotation == LanvoDex.PdfPageRotateAngle.RotateAngle180)
            {
                result = canvasImage;
            }
            else
            {
                result = new Bitmap(image.Height, image.Width);
                Graphics resultGraphics = Graphics.FromImage(result);
                resultGraphics.DrawImage(canvasImage, new RectangleF(0f, 0f, (float)result.Width, (float)result.Height));
                resultGraphics.Dispose();
            }
            return result;
        }

        internal string PageKey
        {
            get { return this.pageKey; }
            set { this.pageKey = value; }
        }

        internal string ActionName
        {
            get { return this.actionName; }
            set { this.actionName = value; }
        }

        private Image ApplyMask(Image image, IStatusHolder mask, DocumentContext3 context)
        {
            Image result = null;
            if (mask is PdfReference)
            {
                mask = (mask as PdfReference).Resolve();
            }
            if (mask is ContentStream)
            {
                ContentStream maskStream = mask as ContentStream;
                ImageDecoder decoder = new ImageDecoder(context, maskStream);
                decoder.SetIsMask(true);
                Image maskImage = decoder.GetImage();
                if (maskImage != null)
                {
                    if (maskImage.Width == image.Width && maskImage.Height == image.Height)
                    {
                        result = PdfResolver.ApplyStencilMask(image as Bitmap, maskImage as Bitmap);
                    }
                    else
                    {
                        Bitmap bitmap = new Bitmap(maskImage.Width, maskImage.Height);
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.ScaleTransform((float)maskImage.Width / (float)image.Width, (float)maskImage.Height / (float)image.Height);
                            graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                        }
                        result = PdfResolver.ApplyStencilMask(bitmap, maskImage as Bitmap);
                        bitmap.Dispose();
                    }
                    maskImage.Dispose();
                }
            }
            else if (mask is PdfArray)
            {
                result = PdfResolver.ApplyColorKeyMask(image as Bitmap, mask as PdfArray);
            }
            image.Dispose();
            return result;
        }

        private Image ApplySoftMask(Image image, IStatusHolder mask, DocumentContext3 context)
        {
            Image result = null;
            ContentStream maskStream = this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)) as ContentStream;
            if (maskStream == null && this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference)
            {
                maskStream = (this.dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).Resolve() as ContentStream;
            }
            if (maskStream != null)
            {
                Image maskImage = null;
                byte[] matte = PdfResolver.GetMatte(maskStream.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)));
                ImageDecoder decoder = new ImageDecoder(context, maskStream);
                if (matte != null)
                {
                    string[] filters = decoder.GetFilters();
                    if (filters.Length == 1 && filters[0].IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 17)) >= 0)
                    {
                        if (image.Width != decoder.GetWidth() || image.Height != decoder.GetHeight())
                        {
                            result = PdfResolver.ApplySoftMask(image as Bitmap, decoder.ConvertToColorSpace(decoder.GetColorSpace(decoder.GetColorSpaceName()), decoder.GetDataStream(), image.Width, image.Height, true), matte);
                        }
                        else
                        {
                            result = PdfResolver.ApplySoftMask(image as Bitmap, decoder.LoadGrayscaleBitmap(decoder.GetDataStream(), true), matte);
                        }
                    }
                    else
                    {
                        result = PdfResolver.ApplySoftMask(image as Bitmap, decoder.DecodeMaskedImage(decoder.GetDataStream(), true), matte);
                    }
                }
                else
                {
                    maskImage = decoder.GetImage();
                    if (maskStream.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
                    {
                        PdfArray decode = maskStream.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
                        if (decode == null)
                        {
                            decode = (maskStream.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).Resolve() as PdfArray;
                        }
                        if (decode != null && decode.GetCount() > 0 && (decode.GetItem(0) as NumericPrimitive).IntValue == 1 && decoder.GetFilterName() != LanvoDex.Actions.PdfNamedAction.b("", 17))
                        {
                            maskImage = PdfResolver.InvertMask(maskImage as Bitmap);
                        }
                    }
                    if (maskImage != null)
                    {
                        if (maskImage.Width == image.Width && maskImage.Height == image.Height)
                        {
                            result = PdfResolver.ApplySoftMask(image as Bitmap, maskImage as Bitmap);
                        }
                        else
                        {
                            float scaleX = (float)maskImage.Width / (float)image.Width;
                            float scaleY = (float)maskImage.Height / (float)image.Height;
                            Bitmap bitmap = new Bitmap(maskImage.Width, maskImage.Height);
                            using (Graphics graphics = Graphics.FromImage(bitmap))
                            {
                                using (ImageAttributes imageAttributes = new ImageAttributes())
                                {
                                    imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                                    graphics.ScaleTransform(scaleX, scaleY);
                                    graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
                                }
                            }
                            result = PdfResolver.ApplySoftMask(bitmap, maskImage as Bitmap);
                            bitmap.Dispose();
                        }
                        maskImage.Dispose();
                    }
                }
            }
            image.Dispose();
            return result;
        }
    }
