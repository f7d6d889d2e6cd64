/*
 * Shifts a coordinate's angle by Period.andz() divided by 360, keeps its zxm part, and clones by
 * copying Period.
 */
using Spire.License;
using System.Windows.Forms;

internal class Rotation : ProcessorBase, IProcessor
{
	public RotationPeriod Period { get; set; }

	public override Coordinate Apply(Coordinate A_0)
	{
		AngleValue angleValue = new AngleValue(A_0);
		// For example, an andz() of 90 adds 0.25 to aieh().
		angleValue.aieh(angleValue.aieh() + Period.andz() / 360.0);
		return new Coordinate(A_0.zxm(), angleValue.aiej());
	}

	public override IProcessor Clone()
	{
		return new Rotation
		{
			Period = Period
		};
	}

	public Rotation()
	{
		Period = new RotationPeriod();
	}
}
