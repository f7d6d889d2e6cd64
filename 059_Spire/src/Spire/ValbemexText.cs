/*
 * A text component measures its string with GDI+ and, on first initialization, adds itself to a
 * frame either as a rasterized bitmap painted into a rectangle shape or as a font record followed
 * by a text style record. Setting Font or Text re-measures, so MeasuredWidth and MeasuredHeight
 * follow them; setting Color or AsBitmap does not. Initialize works only while characterId is 0,
 * so AsBitmap, content and style must be set before that first call. Rasterize draws the text onto
 * a transparent bitmap and copies its pixels into an ExportTag, shifting one colour channel per
 * pixel.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Spire
{
    public class ValbemexText : ValbemexComponent
    {
        /// <summary>
        /// Both sizes are truncated to whole numbers by UpdateSize, so a measured width of 37.8 is
        /// stored as 37; they set the bitmap size, the shape outline and the text margins.
        /// </summary>
        internal double MeasuredWidth = 0d;
        internal double MeasuredHeight = 0d;
        internal string Content = "";
        internal Font FontFace = new Font("Arial", 8f);
        internal Color TextColor = Color.Black;
        internal bool IsBitmap = false;

        public Font Font
        {
            get { return FontFace; }
            set
            {
                FontFace = value;
                // Re-measure so the bitmap size and text margins follow the new font.
                UpdateSize();
            }
        }
        public Color Color
        {
            get { return TextColor; }
            set { TextColor = value; }
        }
        public string Text
        {
            get { return Content; }
            set
            {
                Content = value;
                UpdateSize();
            }
        }
        /// <summary>
        /// Read only by Initialize, and only on its first effective call.
        /// </summary>
        internal bool AsBitmap
        {
            get { return IsBitmap; }
            set { IsBitmap = value; }
        }

        /// <summary>
        /// Keeps the field defaults of Arial 8 and black.
        /// </summary>
        public ValbemexText(string s, double x, double y)
        {
            Content = s;
            base.positionX = x;
            base.positionY = y;
            UpdateSize();
        }

        public ValbemexText(string Text, double x, double y, Font font, Color color)
        {
            Content = Text;
            base.positionX = x;
            base.positionY = y;
            this.FontFace = font;
            this.TextColor = color;
            UpdateSize();
        }
        internal void UpdateSize()
        {
            // The 1x1 bitmap only supplies a Graphics to measure with; it does not limit the
            // measured size.
            Graphics g = Graphics.FromImage(new Bitmap(1, 1, PixelFormat.Format32bppArgb));
            MeasuredWidth = (int)g.MeasureString(Content, FontFace).Width;
            MeasuredHeight = (int)g.MeasureString(Content, FontFace).Height;
        }
        /// <summary>
        /// Moves a channel by one and stays within 0 to 255: 0 becomes 1, 254 becomes 255, 255
        /// becomes 254, so the result always differs from the input.
        /// </summary>
        private static int NudgeChannel(int value)
        {
            return value < 255 ? value + 1 : value - 1;
        }
        /// <summary>
        /// Replaces tag with a new ExportTag sized to the truncated measurements and always returns
        /// true.
        /// </summary>
        internal bool Rasterize(ref ExportTag tag, ushort id)
        {
            ushort bitmapWidth = (ushort)MeasuredWidth;
            ushort bitmapHeight = (ushort)MeasuredHeight;
            Bitmap image = new Bitmap(bitmapWidth, bitmapHeight, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(image);
            Color transparent = Color.FromArgb(0x00, 0, 0, 0);
            // Every pixel is set to alpha 0 so only drawn glyphs are visible.
            for (int i = 0; i < bitmapHeight; i++)
            {
                for (int j = 0; j < bitmapWidth; j++)
                {
                    image.SetPixel(j, i, transparent);
                }
            }
            // Glyphs are drawn without antialiasing, so edges are not blended against the
            // transparent background.
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            graphics.DrawString( Content, FontFace, new SolidBrush(TextColor), 0f, 0f );
            tag = new ExportTag(id, bitmapWidth, bitmapHeight);
            // Counts pixels in row order across the whole bitmap, so the nudged channel rotates
            // red, green, blue; in a bitmap 4 wide, pixel (3,0) is count 3 and gets red, and (0,1)
            // is count 4 and gets green.
            int counter = 0;
            for (int y = 0; y < bitmapHeight; y++)
            {
                for (int x = 0; x < bitmapWidth; x++)
                {
                    Color pixel = image.GetPixel(x, y);
                    int red = pixel.R;
                    int green = pixel.G;
                    int blue = pixel.B;
                    switch (counter % 3)
                    {
                        case 0:
                            red = NudgeChannel(red);
                            break;
                        case 1:
                            green = NudgeChannel(green);
                            break;
                        default:
                            blue = NudgeChannel(blue);
                            break;
                    }
                    // Alpha is kept; a transparent (0,0,0,0) pixel at count 0 becomes (0,1,0,0).
                    tag.Pixels[x, y] = Color.FromArgb(pixel.A, red, green, blue);
                    counter++;
                }
            }
            return true;
        }
        /// <summary>
        /// Work happens only while characterId is still 0, so a second call adds nothing to the frame.
        /// </summary>
        internal override void Initialize(FlashFrame frame)
        {
            ushort bitmapId = 0;
            ExportTag bitmapTag = null;
            // 为注册文本分配ID
            if (characterId == 0)
            {
                // The component's own id is taken first; the bitmap branch then takes one more for
                // the bitmap, the text branch one for the font record.
                characterId = frame.movie.NextCharacterId();
                // 位图文本
                if (this.IsBitmap)
                {
                    bitmapId = frame.movie.NextCharacterId();
                    // 添加位图
                    if (Rasterize(ref bitmapTag, bitmapId))
                    {
                        // 添加到数据帧
                        frame.placeObject(bitmapTag);
                        // 添加图形定义
                        ChannelState fillMatrix = new ChannelState();
                        fillMatrix.TranslateX = -0.5;
                        fillMatrix.TranslateY = -0.5;
                        fillMatrix.ScaleX = 20.0;
                        fillMatrix.ScaleY = 20.0;
                        var shape = new LineRecord(characterId);
                        // The bounds span the whole movie, not just the text rectangle.
                        shape.SetBounds(0.0, frame.movie.Width, 0.0, frame.movie.Height);
                        // The bitmap tag was placed before this shape, so bitmapId already names
                        // an added character when the fill refers to it.
                        shape.Fill.AddBitmapFill(bitmapId, fillMatrix, FillMode.Solid);
                        shape.Endpoints.SetFill(1u);
                        // Traces a closed rectangle; for 40 by 12 it runs (0,0), (0,12), (40,12),
                        // (40,0) and back to (0,0).
                        shape.Endpoints.MoveTo(0.0, 0.0);
                        shape.Endpoints.LineBy(0.0, MeasuredHeight);
                        shape.Endpoints.LineBy(MeasuredWidth, 0.0);
                        shape.Endpoints.LineBy(0.0, -MeasuredHeight);
                        shape.Endpoints.LineBy(-MeasuredWidth, 0.0);
                        frame.placeObject(shape);
                    }
                }
                // 动态文本
                else
                {
                    ushort typefaceId = frame.movie.NextCharacterId();
                    // Bold and Italic are copied into IsLocked and IsVisible as they stand.
                    TextRecord typefaceCase = new TextRecord(typefaceId, FontFace.Name);
                    typefaceCase.IsLocked = FontFace.Bold;
                    typefaceCase.IsVisible = FontFace.Italic;

                    TextStyleRecord textStyle = new TextStyleRecord(characterId,typefaceId);
                    textStyle.Text = Content;
                    textStyle.Color = TextColor;

                    // Converts the font's pixel height at 96 dpi to points: 16 becomes 12.0.
                    textStyle.FontHeight = (FontFace.Height * 72.0 / 96.0);
                    textStyle.Margin.XMin = 0.0;
                    textStyle.Margin.YMin = 0.0;
                    textStyle.Margin.XMax = MeasuredWidth;
                    // Height gets 2 extra units and width none, so 40 by 15 gives margins to 40
                    // and 17.
                    textStyle.Margin.YMax = MeasuredHeight + 2.0;

                    // The font record goes in before the text style that refers to typefaceId.
                    frame.placeObject(typefaceCase);
                    frame.placeObject(textStyle);
                }
            }
        }
    }
}
