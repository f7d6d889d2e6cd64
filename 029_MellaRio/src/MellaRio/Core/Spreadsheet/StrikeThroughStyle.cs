/*
 * Single or double strikethrough, each with separate on and off values.
 */
namespace MellaRio.Core.Spreadsheet
{
  public enum StrikeThroughStyle
  {
    SingleOn,
    SingleOff,
    DoubleOn,
    DoubleOff,
  }
}
