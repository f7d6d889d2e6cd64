/// <summary>
/// Gets and sets an offset and a speed, and reports a delay, a span type and a numeric measure.
/// </summary>
interface ITimeline
{
	double Offset();

	void Offset(double value);

	double Speed();

	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType();

	INumericMeasure Measure();

	double Delay();

	void Speed(double value);
}
