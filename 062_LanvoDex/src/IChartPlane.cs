/*
 * Chart plotting plane with float bounds and a plane type. It converts coordinates to PointF
 * positions, produces points for a ChartModel and reports its center. SetBounds replaces all four
 * bounds at once, and Reset and Refresh act on its state.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal interface IChartPlane
{
	[System.Runtime.CompilerServices.SpecialName]
	float Left();

	[System.Runtime.CompilerServices.SpecialName]
	float Top();

	[System.Runtime.CompilerServices.SpecialName]
	float Width();

	[System.Runtime.CompilerServices.SpecialName]
	float Height();

	[System.Runtime.CompilerServices.SpecialName]
	DmlChartPlaneType PlaneType();

	PointF PointAt(float x, float y);

	PointF[] PointsFor(ChartModel model);

	PointF Center();

	void SetBounds(float left, float top, float width, float height);

	void Reset();

	void Refresh();
}
