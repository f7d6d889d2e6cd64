/// <summary>
/// Two steps that each build a new Pair keeping the input's first value, replacing another value
/// using the step's parameter.
/// </summary>
internal class TwoChannelFilter:Step{
public override Pair Apply(Pair A_0)
{
PairTransform Pr = new PairTransform(A_0);
Pr.SetAmount(GetParameter().GetValue());
return new Pair(A_0.GetFirst(),Pr.GetResult());}
protected override Step Clone()
{
return new TwoChannelFilter();}
}

internal class AlphaFilter:Step{
public override Pair Apply(Pair A_0)
{
// The second value becomes the parameter times 255, so 1.0 gives 255; the first, third and fourth
// values pass through unchanged.
return new Pair(A_0.GetFirst(),Rounding.ToInt(255d*GetParameter().GetValue()),A_0.GetThird(),A_0.GetFourth());}
protected override Step Clone()
{
return new AlphaFilter();}
}
