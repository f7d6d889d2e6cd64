/// <summary>
/// Path geometry built on System.Drawing. It exposes origin, center, anchor, bounds, weights, a
/// GraphicsPath and an int Count, and gives per-index segments, closed flags, weights and index
/// mappings. CreatePath builds a GraphicsPath for one index, and BuildPath builds one for a
/// start-to-end span. ResolveIndex maps a span to an int, and SetPoint takes x, y and a closed
/// flag.
/// </summary>
internal interface IPathGeometry
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.PointF Origin();

	[System.Runtime.CompilerServices.SpecialName]
	float[] Weights();

	PathSegment2 GetSegment(int index);

	System.Drawing.Drawing2D.GraphicsPath CreatePath(int index);

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.RectangleF Bounds();

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Drawing2D.GraphicsPath Path();

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.PointF Center();

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.PointF Anchor();

	void SetPoint(float x, float y, bool closed);

	bool IsClosed(int index);

	float GetWeightAt(int index);

	System.Drawing.Drawing2D.GraphicsPath BuildPath(int start, int end);

	int IndexAt(int index);

	[System.Runtime.CompilerServices.SpecialName]
	int Count();

	int ResolveIndex(int start, int end);
}
