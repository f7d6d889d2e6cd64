    /*
     * Builds an image brush that fills a shape with a stored picture. Getters lazily create
     * defaults on first read, so callers never receive null from them. CreateBrush fetches the
     * shape's image bytes, then runs effects, decoding with a DPI override, source cropping and
     * the fill mode, then appends rotation and flip transforms in that order.
     */
    using System.IO;

    internal partial class PictureFill : FillFormat
    {
        [System.Runtime.CompilerServices.SpecialName]
        public PictureData GetPictureData()
        {
            // This lazy pattern recurs below: the instance is created once and reused, and a null
            // passed to the matching setter makes the next read create a new default.
            if (pictureData == null)
            {
                pictureData = new PictureData();
            }
            return pictureData;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPictureData(PictureData value)
        {
            pictureData = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint GetDpi()
        {
            return dpi;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetDpi(uint value)
        {
            // Zero means the decoded image keeps its own resolution; any other value is applied to
            // both axes in ApplyDpi.
            dpi = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetRotateWithShape()
        {
            return rotateWithShape;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetRotateWithShape(bool value)
        {
            rotateWithShape = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public SourceRectangle GetSourceRectangle()
        {
            if (sourceRectangle == null)
            {
                sourceRectangle = new SourceRectangle();
            }
            return sourceRectangle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSourceRectangle(SourceRectangle value)
        {
            sourceRectangle = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public IFillMode GetFillMode()
        {
            if (fillMode == null)
            {
                fillMode = new StretchMode();
            }
            return fillMode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetFillMode(IFillMode value)
        {
            fillMode = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ImageEffectRenderer GetEffectRenderer()
        {
            if (effectRenderer == null)
            {
                effectRenderer = new DefaultEffectRenderer();
            }
            return effectRenderer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetEffectRenderer(ImageEffectRenderer value)
        {
            effectRenderer = value;
        }

        public override FillBrush CreateBrush(ShapeContext shape)
        {
            byte[] array = GetPictureData().GetImageBytes(shape.ImageId());
            // Without image bytes for the shape's image id, the shape is filled with a transparent
            // solid brush instead.
            if (array == null)
            {
                return new SolidFillBrush(ColorValue.Transparent);
            }
            ImageBrush brush = new ImageBrush(array);
            // The later transforms use MatrixOrder.Append, so the rotation is applied after the
            // existing brush transform and the flip after the rotation.
            GetEffectRenderer().Apply(brush, shape, GetPictureData().Effects());
            ApplyImage(brush, shape, array);
            ApplyRotation(brush, shape);
            ApplyFlip(brush, shape);
            return brush;
        }

        public override void Prepare(RenderContext context)
        {
        }

        public override FillFormat Clone()
        {
            // The effect renderer is not copied, so the copy uses the default renderer on first
            // use; the other reference members are cloned rather than shared.
            PictureFill copy = new PictureFill();
            copy.SetDpi(GetDpi());
            copy.SetRotateWithShape(GetRotateWithShape());
            if (sourceRectangle != null)
            {
                copy.SetSourceRectangle(sourceRectangle.Clone());
            }
            if (pictureData != null)
            {
                copy.SetPictureData(pictureData.Clone());
            }
            if (fillMode != null)
            {
                copy.SetFillMode(fillMode.Clone());
            }
            return copy;
        }

        public override ColorValue GetColor(ShapeContext shape)
        {
            return ColorValue.Empty;
        }

        internal System.Drawing.RectangleF GetVisibleRectangle(float width, float height)
        {
            System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0f, 0f, width, height);
            // The source rectangle crops the full image rectangle, and the intersection clamps the
            // result to the image. Example: a 100x50 image cropped to (-10,0,50,50) yields
            // (0,0,40,50); no overlap yields an empty rectangle.
            System.Drawing.RectangleF rectangleF2 = GetSourceRectangle().Apply(rectangleF);
            rectangleF2 = System.Drawing.RectangleF.Intersect(rectangleF2, rectangleF);
            return rectangleF2;
        }

        private void ApplyImage(ImageBrush brush, ShapeContext shape, byte[] data)
        {
            // The bytes are decoded again here for the image's dimensions and for the fill mode;
            // the visible rectangle is measured on the DPI-adjusted image.
            RasterImage image = ImageDecoder.Decode(data);
            image = ApplyDpi(image);
            brush.SetSourceBounds(GetVisibleRectangle((float)image.Width(), (float)image.Height()));
            GetFillMode().Apply(brush, shape, image);
        }

        private RasterImage ApplyDpi(RasterImage image)
        {
            if (GetDpi() == 0)
            {
                return image;
            }
            // Pixel size, format and pixel data are carried over; only the resolution changes, to
            // the same value on both axes.
            return RasterImage.Create(image.PixelWidth(), image.PixelHeight(), image.Format(), image.Pixels(), GetDpi(), GetDpi());
        }

        private void ApplyRotation(ImageBrush brush, ShapeContext shape)
        {
            if (!GetRotateWithShape())
            {
                return;
            }
            // The center is half the shape's width and height, measured from the shape's own
            // origin rather than from the bounds' X and Y.
            var center = new System.Drawing.PointF(shape.Bounds().Width / 2f, shape.Bounds().Height / 2f);
            TransformMatrix rotation = RotationHelper.Create(shape, center);
            brush.Transform().Multiply(rotation, System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        private void ApplyFlip(ImageBrush brush, ShapeContext shape)
        {
            float h;
            // A negative scale mirrors across the origin, so a translation by the full height or
            // width moves the image back into the shape box. Example: ScaleX -1 with width 80 maps
            // x to -x + 80, so 0..80 becomes 80..0; positive scales keep a zero translation.
            if (shape.ScaleY() >= 0.0)
            {
                h = 0f;
            }
            else
            {
                h = shape.Bounds().Height;
            }
            float w;
            if (shape.ScaleX() < 0.0)
            {
                System.Drawing.RectangleF rectangleF = shape.Bounds();
                w = rectangleF.Width;
            }
            else
            {
                w = 0f;
            }
            var flip = new TransformMatrix((float)shape.ScaleX(), 0f, 0f, (float)shape.ScaleY(), w, h);
            brush.Transform().Multiply(flip, System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        public PictureFill()
        {
            sourceRectangle = new SourceRectangle();
        }
    }
