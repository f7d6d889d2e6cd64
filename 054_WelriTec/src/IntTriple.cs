/// <summary>
/// Plain holder for three integer values, with no behavior of its own.
/// </summary>
internal class IntTriple
{
  internal int FirstValue;
  internal int SecondValue;
  internal int ThirdValue;
}
