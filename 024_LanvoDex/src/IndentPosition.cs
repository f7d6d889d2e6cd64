/// <summary>
/// Color effect that sets the calculator's agbi to agbk() plus ido().afis(), then builds an
/// ArgbColor from color.ylp() and agbj().
/// </summary>
internal class IndentPosition : ColorEffect
{
    public override ArgbColor Apply(ArgbColor color)
    {
        PositionCalculator calculator = new PositionCalculator(color);
        calculator.agbi(calculator.agbk() + ido().afis());
        return new ArgbColor(color.ylp(), calculator.agbj());
    }

    protected override ColorEffect CreateInstance()
    {
        return new IndentPosition();
    }
}
