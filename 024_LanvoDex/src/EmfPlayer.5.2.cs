internal partial class EmfPlayer : RecordPlayerBase
{
    #region Methods

    //Fill the fields of a structure with the data read from unmanaged memory
    private System.ValueType FillStructureFromPointer(System.IntPtr A_0, System.ValueType A_1)
    {
        object v_0 = A_1;
        System.Type v_1 = A_1.GetType();
        System.IntPtr v_2 = new System.IntPtr(A_0.ToInt64());
        System.Reflection.FieldInfo[] v_3 = v_1.GetFields();
        uint v_4 = 0u;                                          //Element count taken from the last uint field

        for (int v_5 = 0; v_5 < v_3.Length; v_5++)
        {
            System.Reflection.FieldInfo v_6 = v_3[v_5];
            System.Type v_7 = v_6.FieldType;

            if (v_7.IsArray)
            {
                System.Type v_8 = v_7.GetElementType();
                int v_9 = System.Runtime.InteropServices.Marshal.SizeOf(v_8);
                System.Collections.ArrayList v_10 = new System.Collections.ArrayList();
                for (int v_11 = 0; v_11 < v_4; v_11++)
                {
                    object v_12 = System.Runtime.InteropServices.Marshal.PtrToStructure(v_2, v_8);
                    v_10.Add(v_12);
                    v_2 = new System.IntPtr(v_2.ToInt64() + v_9);
                }
                System.Array v_13 = v_10.ToArray(v_8);
                v_6.SetValue(v_0, v_13, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                object v_14 = System.Runtime.InteropServices.Marshal.PtrToStructure(v_2, v_7);
                v_6.SetValue(v_0, v_14, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
                if (v_7 == typeof(uint))
                {
                    v_4 = (uint)v_14;
                }
                int v_15 = System.Runtime.InteropServices.Marshal.SizeOf(v_7);
                v_2 = new System.IntPtr(v_2.ToInt64() + v_15);
            }
        }

        return (System.ValueType)v_0;
    }

    #region Data transmit

    //Transmit the data such as POINT, RECTANGLE, POINTF, RECTANGLEF between device coordinates and logic coordinates
    private System.Drawing.PointF LogicalToDevicePoint(System.Drawing.PointF A_0)
    {
        System.Drawing.Point v_0 = System.Drawing.Point.Truncate(A_0);         //Convert PointF to Point

        DcOrigin[] v_1 = new DcOrigin[] { DcOrigin.aqox(v_0) };       //Transmit the point to DcOrigin[]
        GdiNative.LPtoDP(GetDeviceContext().admv(), v_1, 1);          //Call LPtoDP() for logic coordinates

        v_0 = DcOrigin.aqow(v_1[0]);                             //Transmit the converted data to Point
        return v_0;                                            //Return the converted point
    }

    public System.Drawing.RectangleF LogicalToDeviceRectangle(System.Drawing.RectangleF A_0)
    {
        System.Drawing.RectangleF v_0 = System.Drawing.RectangleF.Empty;
        v_0.Location = LogicalToDevicePoint(A_0.Location);                   //Convert position
        v_0.Width = LogicalToDeviceWidth(A_0.Width);                 //Convert rectangle's width
        v_0.Height = LogicalToDeviceHeight(A_0.Height);              //Convert rectangle's height
        return v_0;
    }

    private float LogicalToDeviceX(float A_0)
    {
        System.Drawing.Point v_0 = new System.Drawing.Point((int)A_0, (int)A_0);    //Store the data as Point type before conversion

        DcOrigin[] v_1 = new DcOrigin[] { DcOrigin.aqox(v_0) };       //Transmit the point to DcOrigin[]
        GdiNative.LPtoDP(GetDeviceContext().admv(), v_1, 1);          //Call LPtoDP() for logic coordinates

        v_0 = DcOrigin.aqow(v_1[0]);                             //Transmit the converted data to Point
        return v_0.X;                                          //Only need the width here
    }

    private float LogicalToDeviceY(float A_0)
    {
        System.Drawing.Point v_0 = new System.Drawing.Point((int)A_0, (int)A_0);    //Store the data as Point type before conversion

        DcOrigin[] v_1 = new DcOrigin[] { DcOrigin.aqox(v_0) };       //Transmit the point to DcOrigin[]
        GdiNative.LPtoDP(GetDeviceContext().admv(), v_1, 1);          //Call LPtoDP() for logic coordinates

        v_0 = DcOrigin.aqow(v_1[0]);                             //Transmit the converted data to Point
        return v_0.Y;                                          //Only need the height here
    }

    private float LogicalToDeviceWidth(float A_0)
    {
        System.Drawing.PointF v_0 = new System.Drawing.PointF(A_0, A_0);            //Store the data as PointF type before conversion
        System.Drawing.PointF v_1 = LogicalToDevicePoint(v_0);                    //Call LPtoDP() for the width point
        System.Drawing.PointF v_2 = LogicalToDevicePoint(System.Drawing.PointF.Empty);            //Call LPtoDP() again for zero coordinates
        float v_3 = v_1.X - v_2.X;                              //Calculate the width
        return v_3;
    }

    private float LogicalToDeviceHeight(float A_0)
    {
        System.Drawing.PointF v_0 = new System.Drawing.PointF(A_0, A_0);            //Store the data as PointF type before conversion
        System.Drawing.PointF v_1 = LogicalToDevicePoint(v_0);                    //Call LPtoDP() for the height point
        System.Drawing.PointF v_2 = LogicalToDevicePoint(System.Drawing.PointF.Empty);            //Call LPtoDP() again for zero coordinates
        float v_3 = v_1.Y - v_2.Y;                              //Calculate the height
        return v_3;
    }

    private System.Drawing.PointF DeviceToLogicalPoint(System.Drawing.PointF A_0)
    {
        System.Drawing.Point v_0 = System.Drawing.Point.Truncate(A_0);         //Convert PointF to Point

        DcOrigin[] v_1 = new DcOrigin[] { DcOrigin.aqox(v_0) };       //Transmit the point to DcOrigin[]
        GdiNative.DPtoLP(GetDeviceContext().admv(), v_1, 1);          //Call DPtoLP() for device coordinates

        v_0 = DcOrigin.aqow(v_1[0]);                             //Transmit the converted data to Point
        return v_0;
    }

    private float DeviceToLogicalWidth(float A_0)
    {
        System.Drawing.PointF v_0 = new System.Drawing.PointF(A_0, A_0);            //Store the data as PointF type
        System.Drawing.PointF v_1 = DeviceToLogicalPoint(v_0);                    //Call DPtoLP() for the width point
        System.Drawing.PointF v_2 = DeviceToLogicalPoint(System.Drawing.PointF.Empty);            //Call DPtoLP() again for zero coordinates
        float v_3 = v_1.X - v_2.X;                              //Calculate the width
        return v_3;
    }

    private float DeviceToLogicalHeight(float A_0)
    {
        System.Drawing.PointF v_0 = new System.Drawing.PointF(A_0, A_0);            //Store the data as PointF before conversion
        System.Drawing.PointF v_1 = DeviceToLogicalPoint(v_0);                    //Call DPtoLP() for the height point
        System.Drawing.PointF v_2 = DeviceToLogicalPoint(System.Drawing.PointF.Empty);            //Call DPtoLP() again for zero coordinates
        float v_3 = v_1.Y - v_2.Y;                              //Calculate the height
        return v_3;
    }

    private System.Drawing.RectangleF DeviceToLogicalRectangle(System.Drawing.RectangleF A_0)
    {
        System.Drawing.RectangleF v_0 = System.Drawing.RectangleF.Empty;
        v_0.Location = DeviceToLogicalPoint(A_0.Location);                   //Convert position
        v_0.Width = DeviceToLogicalWidth(A_0.Width);                 //Convert rectangle's width
        v_0.Height = DeviceToLogicalHeight(A_0.Height);              //Convert rectangle's height
        return v_0;
    }

    #endregion

    //Read a rectangle structure
    private EmfRect ReadRectangle(byte[] A_0, ref int A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("pBuff");
        }

        #region Stupid analysis
        int v_0 = RecordPlayerBase.pfk;
        int v_1 = System.BitConverter.ToInt32(A_0, A_1);
        A_1 += v_0;
        int v_2 = System.BitConverter.ToInt32(A_0, A_1);
        A_1 += v_0;
        int v_3 = System.BitConverter.ToInt32(A_0, A_1);
        A_1 += v_0;
        int v_4 = System.BitConverter.ToInt32(A_0, A_1);
        A_1 += v_0;
        #endregion

        //Store the rectangle structure
        EmfRect v_5 = new EmfRect(v_1, v_2, v_3, v_4);
        return v_5;                                            //Return the structure
    }

    //Transmit buffers to integer array
    private int[] ReadIntArray(byte[] A_0, int A_1, ref int A_2)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("pBuff");
        }

        int[] v_0 = new int[A_1];
        for (int v_1 = 0; v_1 < A_1; v_1++)
        {
            int v_2 = System.BitConverter.ToInt32(A_0, A_2);
            A_2 = A_2 + RecordPlayerBase.pfk;

            v_0[v_1] = v_2;
        }
        return v_0;
    }

    //Transmit buffers to Point []
    //pcptsIs32or16 == true, it is int32
    //pcptsIs32or16 == false.it is int16
    private System.Drawing.Point[] ReadPointArray(byte[] A_0, int A_1, ref int A_2, bool A_3)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("pBuff");
        }

        System.Drawing.Point[] v_0 = new System.Drawing.Point[A_1];
        for (int v_1 = 0; v_1 < A_1; v_1++)
        {
            int v_3 = ReadIntValue(A_0, ref A_2, A_3);
            int v_4 = ReadIntValue(A_0, ref A_2, A_3);
            System.Drawing.Point v_2 = new System.Drawing.Point(v_3, v_4);

            #region Stupid format transmit

            if (A_3 && (GetDeviceContext().adna().Width <= 1 || A_1 <= 1360))
                v_0[v_1] = System.Drawing.Point.Truncate(v_2);
            else
                v_0[v_1] = System.Drawing.Point.Truncate(LogicalToDevicePoint(v_2));

            #endregion
        }
        return v_0;
    }

    //Transmit the buffer to integer
    //pcptsIs32or16 == true, it is int32
    //pcptsIs32or16 == false.it is int16
    private int ReadIntValue(byte[] A_0, ref int A_1, bool A_2)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("pBuff");
        }

        int v_0 = A_2 ? System.BitConverter.ToInt32(A_0, A_1) : (int)System.BitConverter.ToInt16(A_0, A_1);
        A_1 = A_1 + (A_2 ? RecordPlayerBase.pfk : RecordPlayerBase.pfl);
        return v_0;
    }

    //Set the GraphicMode to GM_ADVANCED
    private void EnsureAdvancedGraphicsMode()
    {
        int v_0;
        v_0 = GdiNative.GetGraphicsMode(GetDeviceContext().admv());
        if (v_0 > 0 && (LanvoDex.Native.GM_GraphicsMode)v_0 != LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(GetDeviceContext().admv(), (int)LanvoDex.Native.GM_GraphicsMode.GM_ADVANCED);
        }
    }

    //Convert  NativePointF[]  to  PointF[]
    private System.Drawing.PointF[] ConvertNativePointFArray(NativePointF[] A_0)
    {
        System.Drawing.PointF[] v_0;

        if (A_0 != null)
        {
            v_0 = new System.Drawing.PointF[A_0.Length];
            for (int v_1 = 0; v_1 < A_0.Length; v_1++)
            {
                v_0[v_1] = LogicalToDevicePoint(NativePointF.aqpb(A_0[v_1]));
            }
        }
        else
        {
            throw new System.ArgumentNullException("PointFxIs");
        }

        return v_0;
    }

    //Convert  POINT[]  to  PointF[]
    private System.Drawing.PointF[] LogicalToDevicePointArray(DcOrigin[] A_0)
    {
        System.Drawing.PointF[] v_0 = default(System.Drawing.PointF[]);

        if (A_0 == null)
        {
            throw new System.ArgumentNullException("PointIs");
        }
        else
        {
            v_0 = new System.Drawing.PointF[A_0.Length];

            #region  Stupid format transmit

            if (GetDeviceContext().adna().Width <= 1 || A_0.Length <= 1360)
            {
                for (int v_1 = 0; v_1 < A_0.Length; v_1++)
                    v_0[v_1] = DcOrigin.aqox(A_0[v_1]);
            }
            else
            {
                for (int v_1 = 0; v_1 < A_0.Length; v_1++)
                    v_0[v_1] = LogicalToDevicePoint(DcOrigin.aqox(A_0[v_1]));
            }

            #endregion
        }

        return v_0;
    }

    //Transmit NativePointF[] To DcOrigin[]
    private DcOrigin[] ToNativePointArray(NativePointF[] A_0)
    {
        DcOrigin[] v_0 = default(DcOrigin[]);

        if (A_0 == null)
        {
            throw new System.ArgumentNullException("PointFxIs");
        }
        else
        {
            v_0 = new DcOrigin[A_0.Length];
            for (int v_1 = 0; v_1 < A_0.Length; v_1++)
            {
                NativePointF v_2 = A_0[v_1];
                v_0[v_1] = new DcOrigin((int)v_2.aqoy, (int)v_2.aqoz);
            }
        }

        return v_0;
    }

    //Put the current point in front of the point list
    private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] A_0)
    {
        System.Drawing.PointF[] v_0;

        if (A_0 == null)
        {
            throw new System.ArgumentNullException("pointList");
        }
        else
        {
            System.Drawing.PointF v_1 = GetDeviceContext().adne();
            v_0 = new System.Drawing.PointF[A_0.Length + 1];
            v_0[0] = LogicalToDevicePoint(v_1);                   //The first point is the current point
            System.Array.Copy(A_0, 0, v_0, 1, A_0.Length);
        }

        return v_0;
    }

    //Transmit NativeMatrix to Matrix
    private System.Drawing.Drawing2D.Matrix ConvertToMatrix(NativeMatrix A_0)
    {
        System.Drawing.Drawing2D.Matrix v_0 = new System.Drawing.Drawing2D.Matrix(A_0.aqnv, A_0.aqnw, A_0.aqnx, A_0.aqny, A_0.aqnz, A_0.aqoa);
        return v_0;
    }

    //Calculate the angle value
    private float CalculateArcAngle(float A_0, float A_1, float A_2, float A_3)
    {
        double v_0;
        float v_1;
        double v_2;
        float v_3;

        //Locate the angle value between coordinate axes and line
        v_0 = System.Math.Sqrt(System.Math.Pow(A_2 - A_0, 2) + System.Math.Pow(A_3 - A_1, 2));
        v_1 = 0;
        if (v_0 != 0)
        {
            v_2 = (A_2 - A_0) / v_0;
            v_3 = (float)System.Math.Acos(v_2);

            //Convert to Angle
            v_1 = (float)(v_3 / System.Math.PI * 180);

            if (A_3 < A_1)
            {
                v_1 = -v_1;
            }

            if (v_1 < 0)
            {
                v_1 = 360 + v_1;
            }
        }

        return v_1;
    }

    //Locate the end point of an arc without moving the current point
    private System.Drawing.PointF ArcToEndPoint(System.Drawing.Rectangle A_0, System.Drawing.Point A_1)
    {
        System.Drawing.PointF v_0,v_1;
        v_0 = GetDeviceContext().adne();
        GdiNative.ArcTo(GetDeviceContext().admv(), A_0.Left, A_0.Top, A_0.Right, A_0.Bottom, A_1.X, A_1.Y, A_1.X, A_1.Y);
        v_1 = GetDeviceContext().adne();                 //Get the endpoint location

        GetDeviceContext().admx(v_0);                          //Reset the current point location

        return v_1;
    }

    //Convert from MemorySoftDIB to Image
    private System.Drawing.Image CreateImageFromDib(int A_0, uint A_1, System.IntPtr A_2, nint A_3, BitmapHeader A_4, int A_5)
    {
        System.Drawing.Bitmap v_0;

        A_0 -= 2 * RecordPlayerBase.pfk;

        nint v_1 = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] v_2 = new byte[A_1];
        System.Runtime.InteropServices.Marshal.Copy(v_1, v_2, 0, v_2.Length);
        v_0 = new System.Drawing.Bitmap(A_4.aqto, A_4.aqtp, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData v_3 = new System.Drawing.Imaging.BitmapData();
        System.Drawing.Rectangle v_4 = new System.Drawing.Rectangle(0, 0, A_4.aqto, A_4.aqtp);
        v_0.LockBits(v_4, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, v_3);
        System.Runtime.InteropServices.Marshal.Copy(v_2, 0, v_3.Scan0, System.Math.Min(v_2.Length, System.Math.Abs(v_3.Stride) * v_3.Height));
        v_0.UnlockBits(v_3);
        v_0.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        System.IO.MemoryStream v_5 = new System.IO.MemoryStream();
        v_0.Save(v_5, System.Drawing.Imaging.ImageFormat.Png);
        v_0.Dispose();

        return System.Drawing.Image.FromStream(v_5);
    }

    //Convert from MemorySoftDIB to Bitmap
    private System.Drawing.Bitmap CreateBitmapFromDib(int A_0, uint A_1, System.IntPtr A_2, nint A_3, int A_4)
    {
        System.Drawing.Bitmap v_0 = null;

        A_0 -= 2 * RecordPlayerBase.pfk;

        nint v_1 = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] v_2 = new byte[A_1];
        System.Runtime.InteropServices.Marshal.Copy(v_1, v_2, 0, v_2.Length);
        nint v_3 = GdiNative.CreateDIBitmap(GetDeviceContext().admv(), A_3, 4u, v_2, A_3, (uint)A_4);
        if (v_3 != System.IntPtr.Zero)
        {
            v_0 = System.Drawing.Image.FromHbitmap(v_3);
            v_0 = v_0.Clone() as System.Drawing.Bitmap;
        }
        GdiNative.DeleteObject(v_3);

        return v_0;
    }

    //Convert from MemorySoftDIB to a bitmap handle
    private nint CreateDibBitmapHandle(int A_0, uint A_1, System.IntPtr A_2, nint A_3, int A_4)
    {
        A_0 -= 2 * RecordPlayerBase.pfk;

        nint v_1 = new System.IntPtr(A_2.ToInt64() + A_0);
        byte[] v_2 = new byte[A_1];
        System.Runtime.InteropServices.Marshal.Copy(v_1, v_2, 0, v_2.Length);
        nint v_0 = GdiNative.CreateDIBitmap(GetDeviceContext().admv(), A_3, 4u, v_2, A_3, (uint)A_4);

        return v_0;
    }

    //Height ratio
    private float AbsoluteLogicalHeight(float A_0)
    {
        A_0 = System.Math.Abs(A_0);
        float v_0 = LogicalToDeviceHeight(A_0);
        float v_1 = System.Math.Abs(v_0);
        return v_1;
    }

    private FontMetricsRecord ReadFontMetrics(System.Drawing.Font A_0)
    {
        FontMetricsRecord v_0 = default;

        if (A_0 != null)
        {
            v_0 = default;
            nint v_1 = A_0.ToHfont();

            using (System.Drawing.Bitmap v_2 = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics v_3 = System.Drawing.Graphics.FromImage(v_2))
            {
                nint v_4 = v_3.GetHdc();
                nint v_5 = GdiNative.SelectObject(v_4, v_1);

                int v_6 = GdiNative.gsu(v_4, 0, System.IntPtr.Zero);
                if (v_6 != 0)
                {
                    nint v_7 = System.Runtime.InteropServices.Marshal.AllocHGlobal(v_6);
                    v_6 = GdiNative.gsu(v_4, v_6, v_7);

                    if (v_6 != 0)
                    {
                        v_0 = (FontMetricsRecord)ReadStructure(v_7, typeof(FontMetricsRecord));
                    }

                    System.Runtime.InteropServices.Marshal.FreeHGlobal(v_7);
                }

                GdiNative.SelectObject(v_4, v_5);
                GdiNative.DeleteObject(v_1);
                v_3.ReleaseHdc(v_4);
            }
            
        }
        else
        {
            throw new System.ArgumentNullException("font");
        }
        return v_0;
    }

    #endregion
}
