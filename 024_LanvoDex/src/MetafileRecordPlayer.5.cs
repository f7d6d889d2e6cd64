/*
 * Fills struct fields from unmanaged memory, and maps logical points, rectangles and sizes to
 * device space through LPtoDP on the handle from GetDeviceContext().adnu(), mirroring the logical
 * conversions built on DPtoLP.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
    /// <summary>
    /// Reads public fields in the order GetFields returns them, each from the bytes right after the
    /// previous one. A uint field sets the element count for any later array field, so a uint of 3
    /// followed by an int[] reads 12 bytes, and an array with no uint before it gets no elements.
    /// The struct is boxed so that SetValue changes the copy that is returned.
    /// </summary>
    private ValueType ReadStructFields(IntPtr pointer, ValueType value)
    {
        object boxed = value;
        Type structType = value.GetType();
        IntPtr current = new IntPtr(pointer.ToInt64());
        FieldInfo[] fields = structType.GetFields();
        uint count = 0u;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo fieldInfo = fields[i];
            Type type = fieldInfo.FieldType;
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                int elementSize = Marshal.SizeOf(elementType);
                ArrayList arrayList = new ArrayList();
                for (int j = 0; j < count; j++)
                {
                    object item = Marshal.PtrToStructure(current, elementType);
                    arrayList.Add(item);
                    current = new IntPtr(current.ToInt64() + elementSize);
                }
                Array items = arrayList.ToArray(elementType);
                fieldInfo.SetValue(boxed, items, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
            }
            else
            {
                object fieldValue = Marshal.PtrToStructure(current, type);
                fieldInfo.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
                if (type == typeof(uint))
                {
                    count = (uint)fieldValue;
                }
                int size = Marshal.SizeOf(type);
                current = new IntPtr(current.ToInt64() + size);
            }
        }
        return (ValueType)boxed;
    }

    private PointF ToDevicePoint(PointF A_0)
    {
        // Truncates before mapping, as ToLogicalPoint does, so fractional precision is lost.
        Point point = Point.Truncate(A_0);
        NativePoint[] array = new NativePoint[1] { NativePoint.aqpn(point) };
        GdiNative.LPtoDP(GetDeviceContext().adnu(), array, 1);
        point = NativePoint.aqpm(array[0]);
        return point;
    }

    public RectangleF ToDeviceRectangle(RectangleF A_0)
    {
        RectangleF empty = RectangleF.Empty;
        empty.Location = ToDevicePoint(A_0.Location);
        empty.Width = ToDeviceWidth(A_0.Width);
        empty.Height = ToDeviceHeight(A_0.Height);
        return empty;
    }

    private float ToDeviceX(float A_0)
    {
        // Maps (v, v) and keeps one axis, so unlike ToDeviceWidth the mapping's offset is
        // included.
        Point point = new Point((int)A_0, (int)A_0);
        NativePoint[] array = new NativePoint[1] { NativePoint.aqpn(point) };
        GdiNative.LPtoDP(GetDeviceContext().adnu(), array, 1);
        point = NativePoint.aqpm(array[0]);
        return point.X;
    }

    private float ToDeviceY(float A_0)
    {
        Point point = new Point((int)A_0, (int)A_0);
        NativePoint[] array = new NativePoint[1] { NativePoint.aqpn(point) };
        GdiNative.LPtoDP(GetDeviceContext().adnu(), array, 1);
        point = NativePoint.aqpm(array[0]);
        return point.Y;
    }

    private float ToDeviceWidth(float A_0)
    {
        PointF pt = new PointF(A_0, A_0);
        PointF pointF = ToDevicePoint(pt);
        PointF pointF2 = ToDevicePoint(PointF.Empty);
        // Subtracting the mapped origin leaves only the scale, so a width of 5 under scale 2 and
        // offset 100 gives 110 - 100 = 10.
        float num = pointF.X - pointF2.X;
        return num;
    }

    private float ToDeviceHeight(float A_0)
    {
        PointF pt = new PointF(A_0, A_0);
        PointF pointF = ToDevicePoint(pt);
        PointF pointF2 = ToDevicePoint(PointF.Empty);
        // Same as ToDeviceWidth on the Y axis; a mapping that flips Y yields a negative height.
        float num = pointF.Y - pointF2.Y;
        return num;
    }
}
