/*
 * Immutable pair of a point origin and a float scale, both fixed at construction and read-only.
 */
using System.Drawing;

internal class Anchor
{
	private readonly PointF m_origin;
	private readonly float m_scale;

	internal Anchor(PointF origin, float scale)
	{
		m_origin = origin;
		m_scale = scale;
	}

	internal PointF Origin
	{
		get { return m_origin; }
	}

	internal float Scale
	{
		get { return m_scale; }
	}
}
