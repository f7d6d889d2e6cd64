using System;
using System.Runtime.InteropServices;
using System.IO;
using LanvoDex;
using LanvoDex.Native;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanvoDex.Native
{
    internal partial class EmfRecordRenderer: DataSizes
    {
        #region 转换成设备坐标
        public RectangleF LogicalToDeviceRectangle(RectangleF rect)
        {
            RectangleF rectangle = RectangleF.Empty;
            PointF tl = TransformPoint(rect.Location);
            rectangle.Location = tl;
            rectangle.Width = LogicalToDeviceWidth(rect.Width);
            rectangle.Height = LogicalToDeviceHeight(rect.Height);
            return rectangle;
        }

        private float LogicalToDeviceX(float DPx)
        {
            Point p = new Point((int)DPx, (int)DPx);
            NativePoint[] points = new NativePoint[] { NativePoint.yap(p) };
            GdiNative.LPtoDP(this.GetDeviceContext().aeai(), points, 1);
            p = NativePoint.yao(points[0]);
            return p.X;
        }

        private float LogicalToDeviceY(float DPy)
        {
            Point p = new Point((int)DPy, (int)DPy);
            NativePoint[] points = new NativePoint[] { NativePoint.yap(p) };
            GdiNative.LPtoDP(this.GetDeviceContext().aeai(), points, 1);
            p = NativePoint.yao(points[0]);
            return p.Y;

        }

        private float LogicalToDeviceWidth(float LPx)
        {
            PointF p = new PointF(LPx, LPx);
            PointF tlp = TransformPoint(p);
            PointF s = TransformPoint(PointF.Empty);
            float tw = tlp.X - s.X;
            return tw;
        }

        private float LogicalToDeviceHeight(float LPy)
        {
            PointF p = new PointF(LPy, LPy);
            PointF tlp = TransformPoint(p);
            PointF s = TransformPoint(PointF.Empty);
            float th = tlp.Y - s.Y;
            return th; 
        }

        private PointF DeviceToLogicalPoint(PointF point)
        {
            Point p = Point.Truncate(point);
            NativePoint[] points = new NativePoint[] { NativePoint.yap(p) };
            GdiNative.DPtoLP(this.GetDeviceContext().aeai(), points, 1);
            p = NativePoint.yao(points[0]);
            return p;
        }

        private float DeviceToLogicalWidth(float DPx)
        {
            PointF p = new PointF(DPx, DPx);
            PointF tlp = DeviceToLogicalPoint(p);
            PointF s = DeviceToLogicalPoint(PointF.Empty);
            float tw = tlp.X - s.X;
            return tw;
        }

        private float DeviceToLogicalHeight(float DPx)
        {
            PointF p = new PointF(DPx, DPx);
            PointF tlp = DeviceToLogicalPoint(p);
            PointF s = DeviceToLogicalPoint(PointF.Empty);
            float tw = tlp.Y - s.Y;
            return tw;
        }

        private RectangleF DeviceToLogicalRectangle(RectangleF rect)
        {
            RectangleF rectangle = RectangleF.Empty;
            PointF p = DeviceToLogicalPoint(rect.Location);
            rectangle.Location = p;
            rectangle.Width = DeviceToLogicalWidth(rect.Width);
            rectangle.Height = DeviceToLogicalHeight(rect.Height);
            return rectangle;

        }

        #endregion

        //This method reads the header of the Picture Header Object
        private BoundsReader ReadIntQuad(byte[] record, ref int index)
        {
            #region PictureHeader
            // Left..............4 bytes
            // Top...............4 bytes
            // Width.............4 bytes
            // Height............4 bytes

            #endregion
            if (record == null)
                throw new ArgumentNullException("record");
            int sizeInt = DataSizes.kmp;

            // Read left, top, width and height
            int left = BitConverter.ToInt32(record, index);
            index += sizeInt;
            int top = BitConverter.ToInt32(record, index);
            index += sizeInt;
            int width = BitConverter.ToInt32(record, index);
            index += sizeInt;
            int height = BitConverter.ToInt32(record, index);
            index += sizeInt;

            return new BoundsReader(left, top, width, height);
        }

        // Reads array of 32 bit integers starting from given index.
        private int[] ReadInt32Array(byte[] record, int countOfElements, ref int index)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            int[] retVal = new int[countOfElements];
            for (int i = 0; i < countOfElements; i++)
            {
                int val = BitConverter.ToInt32(record, index);
                index += DataSizes.kmp;
                retVal[i] = val;
            }
            return retVal;
        }

        // Reads array of points starting from given index.
        private System.Drawing.Point[] ReadPointArray(byte[] record, int count, ref int index, bool smallSignatures)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            System.Drawing.Point[] retVal = new System.Drawing.Point[count];
            for (int i = 0; i < count; i++)
            {
                int x = ReadSizedInt(record, ref index, smallSignatures);
                int y = ReadSizedInt(record, ref index, smallSignatures);
                System.Drawing.Point point = new System.Drawing.Point(x, y);
                if (smallSignatures)
                {
                    if (count > 1360 && this.GetDeviceContext().aean().Width > 1.0f)
                        retVal[i] = Point.Truncate(TransformPoint(point));
                    else retVal[i] = point;
                }
                else
                    retVal[i] = Point.Truncate(TransformPoint(point));

            }
            return retVal;
        }

        // Reads integer item from record.
        private int ReadSizedInt(byte[] record, ref int index, bool smallSignatures)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            int retVal;
            if (smallSignatures)
            {
                int val = BitConverter.ToInt32(record, index);
                retVal = val;
                index += DataSizes.kmp;
            }
            else
            {
                short val = BitConverter.ToInt16(record, index);
                retVal = val;
                index += DataSizes.kmq;
            }
            return retVal;
        }

        // Sets graphics mode to advanced for NT/2000/XP.
        private void EnableAdvancedGraphicsMode()
        {
            // AccourdingTo MSDN
            // Unless an application sets the graphics mode for a context to GM_ADVANCED,
            // Windows 98/Me always uses the identity transform. For this reason,
            // if an application might be run under Windows 98/Me,
            // it must set the graphics mode to GM_ADVANCED.
            // By doing so confirms a transform control.
            const int GM_ADVANCED = 2;

            int gm = GdiNative.GetGraphicsMode(this.GetDeviceContext().aeai());
            if (gm > 0 && (LanvoDex.Native.GM_GraphicsMode)gm != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
            {
                GdiNative.SetGraphicsMode(this.GetDeviceContext().aeai(), GM_ADVANCED);
            }
        }

        // Converts all points through current transform.
        private PointF[] ToPointFArrayFromNativeInt(NativeIntPoint[] points)
        {
            PointF[] retVal;
            if (points == null)
                throw new ArgumentNullException("points");
            retVal = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
                retVal[i] = TransformPoint(NativeIntPoint.yat(points[i]));
            return retVal;
        }

        // Converts all points through current transform.
        private PointF[] ToPointFArray(NativePoint[] points)
        {
            PointF[] retVal;
            if (points == null)
                throw new ArgumentNullException("points");
            retVal = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
                if (points.Length > 1360 && this.GetDeviceContext().aean().Width > 1.0f)
                    retVal[i] = TransformPoint(NativePoint.yap(points[i]));
                else retVal[i] = NativePoint.yap(points[i]);
            return retVal;
        }

        private NativePoint[] ToNativePointArray(NativeIntPoint[] points)
        {
            NativePoint[] retVal;
            if (points == null)
                throw new ArgumentNullException("points");
            retVal = new NativePoint[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                NativeIntPoint p = points[i];
                retVal[i] = new NativePoint((int)p.yaq, (int)p.yar);
            }
            return retVal;
        }

        // Prepends the current position, converted through current transform, to the points.
        private PointF[] PrependCurrentPoint(PointF[] points)
        {
            if (points == null)
                throw new ArgumentNullException("points");

            this.GetDeviceContext().aear();

            PointF[] retVal = new PointF[points.Length + 1];
            retVal[0] = TransformPoint(this.GetDeviceContext().aear());
            Array.Copy(points, 0, retVal, 1, points.Length);
            return retVal;
        }

        // Converts matrix from interop representation to System.Drawing representation.
        private Matrix ToMatrix(NativeMatrix matrix)
        {
            return new Matrix(matrix.xzn, matrix.xzo, matrix.xzp, matrix.xzq, matrix.xzr, matrix.xzs);
        }

        #region 两点之间的角度
        // Calculates angle between two points.
        private float ComputeAngle(float xS, float yS, float xE, float yE)
        {
            double d = Math.Sqrt(Math.Pow(xE - xS, 2) + Math.Pow(yE - yS, 2));
            float ans = 0;
            if (d != 0)
            {
                double c2 = (xE - xS) / d;
                float arcAngle = (float)Math.Acos(c2);
                ans = (float)((arcAngle) / Math.PI * 180);
                if (yE < yS)
                {
                    ans = -ans;
                }
                if (ans < 0)
                {
                    ans = 360f + ans;
                }
            }
            return ans;
        }

        #endregion

        #region 绘制圆弧
        // Draws an arc, restores the current position and returns the end of the arc.
        private PointF ArcToEndPoint(Rectangle r, Point p)
        {
            PointF retVal = this.GetDeviceContext().aear();
            GdiNative.ArcTo(this.GetDeviceContext().aeai(), r.Left, r.Top, r.Right, r.Bottom, p.X, p.Y, p.X, p.Y);
            PointF newPosition = this.GetDeviceContext().aear();
            this.GetDeviceContext().aeak(retVal);
            return newPosition;
        }

        #endregion

        //Create image
        private System.Drawing.Image CreateImageFromDib(int biSize, uint cbBmpBits, IntPtr bmBits, IntPtr hbm, ImageInfo2 bmInfo, int DIBPalColors)
        {
            #region DIB(device-independent bitmap)

            // BITMAPINFOHEADER
            //  -DWORD        biSize         4bytes       size of the structure=40  
            //  -LONG         biWidth        4bytes       width  
            //  -LONG         biHeight       4bytes       height  
            //  -WORD         biPlanes       2bytes       bit planes of the target device,normally to be 1  
            //  -WORD         biBitCount     2bytes       bits per pixel, must be 1,4,8,16(x^16color),24(x^24color) or 32  
            //  -DWORD        biCompression  4bytes       compression type,Advanced compression format are not support  
            //  -DWORD        biSizeImage    4bytes       size of DIB in bytes,works when decompress only,may can't support  
            //  -LONG         biXPelsPerMeter4bytes       horizontal resolution,pixel per meter  
            //  -LONG         biYPelsPerMeter4bytes       vertical resolution,pixel per meter  
            //  -DWORD        biClrUsed      4bytes       number of color index,0 means all  
            //  -DWORD        biClrImportant 4bytes       number of important color index,0 means all  
            // typedef struct tagRGBQUAD {  
            //  BYTE   rgbBlue;          blue wight   
            //  BYTE   rgbGreen;         green wight  
            //  BYTE   rgbRed;           red wight
            //  BYTE   rgbReserved;      reserved  
            // } RGBQUAD;  

            #endregion

            biSize -= 2 * DataSizes.kmp;
            IntPtr inPtr = new IntPtr(bmBits.ToInt64() + biSize);
            byte[] srcBits = new byte[cbBmpBits];
            System.Runtime.InteropServices.Marshal.Copy(inPtr, srcBits, 0, srcBits.Length);

            Bitmap bitmap = new Bitmap(bmInfo.yfg, bmInfo.yfh, PixelFormat.Format32bppPArgb);
            BitmapData data = new BitmapData();
            System.Drawing.Rectangle rectangle = default(System.Drawing.Rectangle);
            rectangle.X = 0;
            rectangle.Y = 0;
            rectangle.Width = bmInfo.yfg;
            rectangle.Height = bmInfo.yfh;

            bitmap.LockBits(rectangle, ImageLockMode.WriteOnly
                , PixelFormat.Format32bppPArgb, data);

            System.Runtime.InteropServices.Marshal.Copy(
                srcBits, 0, data.Scan0, srcBits.Length);

            bitmap.UnlockBits(data);
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            bitmap.Dispose();

            Image result = Image.FromStream(stream);
            return result;
        }

        //Create Dib
        private Bitmap CreateBitmapFromDib(int biSize, UInt32 cbBmpBits, IntPtr bmBits, IntPtr hbm, int dibPalColors)
        {
            #region DIB(device-independent bitmap)
            // BITMAPINFOHEADER
            //  -DWORD        biSize         4bytes       size of the structure=40  
            //  -LONG         biWidth        4bytes       width  
            //  -LONG         biHeight       4bytes       height  
            //  -WORD         biPlanes       2bytes       bit planes of the target device,normally to be 1  
            //  -WORD         biBitCount     2bytes       bits per pixel, must be 1,4,8,16(x^16color),24(x^24color) or 32  
            //  -DWORD        biCompression  4bytes       compression type,Advanced compression format are not support  
            //  -DWORD        biSizeImage    4bytes       size of DIB in bytes,works when decompress only,may can't support  
            //  -LONG         biXPelsPerMeter4bytes       horizontal resolution,pixel per meter  
            //  -LONG         biYPelsPerMeter4bytes       vertical resolution,pixel per meter  
            //  -DWORD        biClrUsed      4bytes       number of color index,0 means all  
            //  -DWORD        biClrImportant 4bytes       number of important color index,0 means all  
            // typedef struct tagRGBQUAD {  
            //  BYTE   rgbBlue;          blue wight   
            //  BYTE   rgbGreen;         green wight  
            //  BYTE   rgbRed;           red wight
            //  BYTE   rgbReserved;      reserved  
            // } RGBQUAD;  
            #endregion

            biSize -= 2 * DataSizes.kmp;
            IntPtr inPtr = new IntPtr(bmBits.ToInt64() + biSize);
            byte[] srcBits = new byte[cbBmpBits];
            System.Runtime.InteropServices.Marshal.Copy(inPtr, srcBits, 0, srcBits.Length);
            IntPtr pDDB = GdiNative.CreateDIBitmap(
                this.GetDeviceContext().aeai(),
                hbm,
                (UInt32)DIBInit.CBM_INIT,
                srcBits,
                hbm,
                (uint)dibPalColors);
            Bitmap dib = null;
            if (pDDB != IntPtr.Zero)
            {
                dib = Image.FromHbitmap(pDDB).Clone() as Bitmap;
            }
            GdiNative.DeleteObject(pDDB);
            return dib;
        }

        //Create Bitmap
        private IntPtr CreateDibHandle(int biSize, uint cbBmpBits, IntPtr bmBits, IntPtr hbm, int dibPalColors)
        {
            biSize -= 2 * DataSizes.kmp;
            IntPtr inPtr = new IntPtr(bmBits.ToInt64() + biSize);
            byte[] srcBits = new byte[cbBmpBits];
            System.Runtime.InteropServices.Marshal.Copy(inPtr, srcBits, 0, srcBits.Length);
            IntPtr pDDB = GdiNative.CreateDIBitmap(
                this.GetDeviceContext().aeai(),
                hbm,
                (uint)DIBInit.CBM_INIT,
                srcBits,
                hbm,
                (uint)dibPalColors);
            return pDDB;
        }

        // Calculates width of the pen.
        private float AbsoluteLogicalLength(float width)
        {
            width = Math.Abs(width);

            // get width of the pen in device unit
            float retVal = LogicalToDeviceHeight(width);
            return Math.Abs(retVal);
        }

        // Reads the metrics of a System.Drawing.Font object.
        private FontHandle GetFontMetricsHandle(Font font)
        {
            if (font == null)
                throw new ArgumentNullException("font");

            FontHandle logFont = default(FontHandle);

            // Generate a font handle from the current font object
            IntPtr lplf = font.ToHfont();

            // Get device context of the current Graphics object
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    IntPtr hdc = graphics.GetHdc();

                    // Apply the current font to this device context
                    IntPtr ft = GdiNative.SelectObject(hdc, lplf);

                    // Get the font data
                    int cb = GdiNative.aanq(hdc, 0, IntPtr.Zero);
                    if (cb != 0)
                    {
                        IntPtr lptr = Marshal.AllocHGlobal(cb);
                        cb = GdiNative.aanq(hdc, cb, lptr);
                        if (cb != 0)
                        {
                            logFont = (FontHandle)ReadStructure(lptr, typeof(FontHandle));
                        }
                        Marshal.FreeHGlobal(lptr);
                    }

                    // Restore and free resources.
                    GdiNative.SelectObject(hdc, ft);
                    GdiNative.DeleteObject(lplf);
                    graphics.ReleaseHdc(hdc);
                }
            }

            return logFont;
        }
    }
}
