/*
 * Holds a fixed 2D location as a single-precision point; integer coordinates are widened to float,
 * and Point hands back a boxed copy.
 */
using System;
using System.Drawing;

class LocationPoint : PointBase {
	private PointF point;

	public Object Point {
		get { return point; }
	}

	public LocationPoint(int x, int y) {
		point = new PointF(x, y);
	}

	public LocationPoint(float x, float y) {
		point = new PointF(x, y);
	}

	public float X {
		get { return point.X; }
	}

	public float Y {
		get { return point.Y; }
	}
}
