/// <summary>
/// Mutable holder of one LineStyle3 options object, created in the constructor, and eleven string
/// labels that start null.
/// </summary>
internal class FieldState
{
 internal LineStyle3 Options;
 internal string Label1;
 internal string Label2;
 internal string Label3;
 internal string Label4;
 internal string Label5;
 internal string Label6;
 internal string Label7;
 internal string Label8;
 internal string Label9;
 internal string Label10;
 internal string Label11;
 internal FieldState()
 {
  Options = new LineStyle3 ();
 }
}
