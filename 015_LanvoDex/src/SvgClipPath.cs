/*
 * Supplies an element with a clip rule, a GraphicsPath and ten string lists. The two getters
 * return the stored clipRule and path fields directly. The constructor fills the inherited
 * Gradients, Patterns, Images, Texts, Masks, Transforms, Dashes, Filters, Markers and Symbols
 * lists with strings from PdfNamedAction.b, 105 entries in all. Each new instance therefore
 * repeats all 105 calls, and each list's starting Count is fixed by its array initializer.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgClipPath : SvgElementNode
{
  private SvgClipRule clipRule;

  /// <summary>
  /// This starts as an empty GraphicsPath created with the instance and is never reassigned here,
  /// so Path never returns null.
  /// </summary>
  private GraphicsPath path = new GraphicsPath();

  [SpecialName]
  public override SvgClipRule ClipRule()
  {
      return clipRule;
  }

  /// <summary>
  /// This returns the same GraphicsPath object each time rather than a copy, so figures a caller
  /// adds to it become part of this element's path.
  /// </summary>
  [SpecialName]
  public override GraphicsPath Path()
  {
      return path;
  }

  /// <summary>
  /// The lists are filled in the order written, one PdfNamedAction.b call per entry, and each
  /// ArrayList keeps the order of its array initializer.
  /// </summary>
  public SvgClipPath()
  {
      // The same key, 2, is passed for every entry of every list below.
      int stringKey = 2;
      // The ArrayList(ICollection) constructor copies the array's elements, so the list starts
      // with exactly these 5 entries and can then grow or shrink without affecting any array.
      Gradients = new ArrayList((ICollection)new string[5]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 3 entries, so the running total is 8.
      Patterns = new ArrayList((ICollection)new string[3]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 7 entries, the same count as Symbols at the end, so the running total is 15.
      Images = new ArrayList((ICollection)new string[7]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 5 entries, so the running total is 20.
      Texts = new ArrayList((ICollection)new string[5]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This is the shortest list, with 2 entries, so the running total is 22.
      Masks = new ArrayList((ICollection)new string[2]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 3 entries, so the running total is 25.
      Transforms = new ArrayList((ICollection)new string[3]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 4 entries, so the running total is 29.
      Dashes = new ArrayList((ICollection)new string[4]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This list has 10 entries, so the running total is 39.
      Filters = new ArrayList((ICollection)new string[10]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This is by far the longest list, with 59 of the 105 entries, so the running total is 98.
      // Adding or removing an initializer line changes both this array's size and the starting
      // Count of Markers.
      Markers = new ArrayList((ICollection)new string[59]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
      // This is the last of the ten lists, and its 7 entries bring the total to
      // 5+3+7+5+2+3+4+10+59+7 = 105 strings.
      Symbols = new ArrayList((ICollection)new string[7]
      {
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey),
          PdfNamedAction.b("", stringKey)
      });
  }
}
