using System;
using System.Drawing.Imaging;

internal class ScaleFilter : Filter
{
	public override FilterValue Transform(FilterValue A_0)
	{
		return new FilterValue(ValueHelper.Normalize(A_0.GetValue() * this.GetParameter().GetFactor()), A_0);
	}

	protected override Filter Clone()
	{
		return new ScaleFilter();
	}
}
