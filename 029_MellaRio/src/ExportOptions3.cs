/// <summary>
/// Plain data holder with seven strings, two flags that start false, and one byte payload.
/// </summary>
internal class ExportOptions3{
  internal string FirstText,SecondText,ThirdText,FourthText,FifthText,SixthText,SeventhText;
  internal bool IsFirstFlagSet=false, IsSecondFlagSet=false;
  internal byte[]Payload;}
