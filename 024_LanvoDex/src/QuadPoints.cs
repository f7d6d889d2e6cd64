/*
 * Mutable value type holding four PointF corners, each behind a plain get/set property with no
 * validation. Being a struct, each assignment copies all four points, so changing a copy leaves
 * the original unchanged. A default instance has every point at (0, 0).
 */
using System.Drawing;

internal struct QuadPoints
{
	/// <summary>
	/// The property setters accept any point value, so nothing keeps the four corners in any order.
	/// </summary>
	private PointF point1;

	private PointF point2;

	private PointF point3;

	private PointF point4;

    public PointF Point1
    {
        get
        {
            return this.point1;
        }
        set
        {
            this.point1 = value;
        }
    }

    public PointF Point2
    {
        get
        {
            return this.point2;
        }
        set
        {
            this.point2 = value;
        }
    }

    public PointF Point3
    {
        get
        {
            return this.point3;
        }
        set
        {
            this.point3 = value;
        }
    }

    public PointF Point4
    {
        get
        {
            return this.point4;
        }
        set
        {
            this.point4 = value;
        }
    }
}
