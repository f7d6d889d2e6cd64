/// <summary>
/// Returns a new ArgbColor that keeps the input's aaae() value and takes the calculator's aihf()
/// after adding ilh().ahol() to aihg(). Each clone is a fresh instance.
/// </summary>
internal class BoxOffsetModifier : BoxModifier
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor value)
	{
		BoxOffsetCalculator calculator = new BoxOffsetCalculator(value);
		calculator.aihe(calculator.aihg() + this.ilh().ahol());
		return new ArgbColor(value.aaae(), calculator.aihf());
	}

	protected override BoxModifier __n4e07408562bedb8b60ce05c1()
	{
		return new BoxOffsetModifier();
	}
}
