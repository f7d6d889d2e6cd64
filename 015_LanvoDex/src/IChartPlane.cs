/*
 * Describes a chart plane by its position, size and type, and maps coordinates or series data to
 * drawing points. SetBounds and ResetPlane change its geometry.
 */
using System.Drawing;

interface IChartPlane
{
	float X();

	float Y();

	float PlaneWidth();

	float PlaneHeight();

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType();

	PointF ToPoint(float x, float y);

	PointF[] ToPoints(SeriesData series);

	PointF GetOrigin();

	void SetBounds(float x, float y, float width, float height);

	void ResetPlane();
}
