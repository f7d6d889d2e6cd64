/// <summary>
/// Fourteen byte constants, covering each value 0 through 13 exactly once, each named for its
/// value.
/// </summary>
internal class PrimaryCodes
{
  /// <summary>
  /// Listed out of numeric order, but no two names share a value.
  /// </summary>
  internal const byte CodeThree = 3;
  internal const byte CodeThirteen = 13;
  internal const byte CodeTen = 10;
  internal const byte CodeTwelve = 12;
  internal const byte CodeEleven = 11;
  internal const byte CodeZero = 0;
  internal const byte CodeTwo = 2;
  internal const byte CodeSeven = 7;
  internal const byte CodeEight = 8;
  internal const byte CodeFour = 4;
  internal const byte CodeSix = 6;
  internal const byte CodeFive = 5;
  internal const byte CodeNine = 9;
  internal const byte CodeOne = 1;
}
