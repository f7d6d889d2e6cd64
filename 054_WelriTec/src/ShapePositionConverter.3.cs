/*
 * Converts shape anchoring and alignment settings between the enums RelativeHorizontalPosition,
 * RelativeVerticalPosition, ShapeHorizontalAlignment and ShapeVerticalAlignment and integer codes.
 * The static constructor builds pairs of hashtables, one for each direction, from flat arrays of
 * alternating code and enum values, and the lookup methods read those tables through
 * DictionaryHelper. Alignment also has switch-based converters that use the same negative codes as
 * the code tables but do not touch them. All state is static and private, filled once by the
 * static constructor and only read afterward.
 */
using System.Collections;
using WelriTec;

internal class ShapePositionConverter
{
  /// <summary>
  /// Passed as the default to HorizontalPositionToCode; 0 is the code the horizontal table pairs
  /// with Column.
  /// </summary>
  private const int DefaultHorizontalPositionCode = 0;
  /// <summary>
  /// Passed as the default to VerticalPositionToCode; in the vertical table 2 is paired with
  /// Paragraph, while Margin is 0.
  /// </summary>
  private const int DefaultVerticalPositionCode = 2;
  /// <summary>
  /// -1 is the code that both alignment code tables pair with None.
  /// </summary>
  private const int DefaultHorizontalAlignmentCode = -1;
  private const int DefaultVerticalAlignmentCode = -1;
  /// <summary>
  /// Each pair of tables holds one mapping in both directions. Keys are boxed ints or boxed enum
  /// values, and a boxed enum does not equal a boxed int, so every lookup must box the matching
  /// type.
  /// </summary>
  private static readonly Hashtable horizontalPositionByCode = new Hashtable();
  private static readonly Hashtable codeByHorizontalPosition = new Hashtable();
  private static readonly Hashtable verticalPositionByCode = new Hashtable();
  private static readonly Hashtable codeByVerticalPosition = new Hashtable();
  private static readonly Hashtable horizontalAlignmentByIndex = new Hashtable();
  private static readonly Hashtable indexByHorizontalAlignment = new Hashtable();
  private static readonly Hashtable verticalAlignmentByIndex = new Hashtable();
  private static readonly Hashtable indexByVerticalAlignment = new Hashtable();
  private static readonly Hashtable horizontalAlignmentByCode = new Hashtable();
  private static readonly Hashtable codeByHorizontalAlignment = new Hashtable();
  private static readonly Hashtable verticalAlignmentByCode = new Hashtable();
  private static readonly Hashtable codeByVerticalAlignment = new Hashtable();

  /// <summary>
  /// Private, so the class is used only through its static members.
  /// </summary>
  private ShapePositionConverter()
  {
  }

  /// <summary>
  /// Reads the table built from objArray1, with Column passed as the default, which is also what
  /// code 0 maps to.
  /// </summary>
  internal static RelativeHorizontalPosition ToHorizontalPosition(int code) => (RelativeHorizontalPosition) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.horizontalPositionByCode, (object) code, (object) RelativeHorizontalPosition.Column);

  internal static int HorizontalPositionToCode(RelativeHorizontalPosition position) => (int) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.codeByHorizontalPosition, (object) position, (object) DefaultHorizontalPositionCode);

  /// <summary>
  /// Margin, passed as the default here, is also the value that code 0 maps to in the vertical
  /// table.
  /// </summary>
  internal static RelativeVerticalPosition ToVerticalPosition(int code) => (RelativeVerticalPosition) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.verticalPositionByCode, (object) code, (object) RelativeVerticalPosition.Margin);

  internal static int VerticalPositionToCode(RelativeVerticalPosition position) => (int) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.codeByVerticalPosition, (object) position, (object) DefaultVerticalPositionCode);

  /// <summary>
  /// Returns the raw object from the table with no default argument, so the caller casts the result
  /// itself.
  /// </summary>
  internal static object GetHorizontalAlignmentFromCode(int code) => DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.horizontalAlignmentByCode, (object) code);

  internal static int HorizontalAlignmentToWordCode(ShapeHorizontalAlignment alignment) => (int) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.codeByHorizontalAlignment, (object) alignment, (object) DefaultHorizontalAlignmentCode);

  /// <summary>
  /// Gives the same codes as objArray5 but computes them with a switch, so it does not depend on
  /// the static tables. Any value outside the listed cases returns 0, the Left code.
  /// </summary>
  internal static int HorizontalAlignmentToCode(ShapeHorizontalAlignment alignment)
  {
    switch (alignment)
    {
      case ShapeHorizontalAlignment.None:
        return -1;
      case ShapeHorizontalAlignment.Left:
        return 0;
      case ShapeHorizontalAlignment.Center:
        return -4;
      case ShapeHorizontalAlignment.Right:
        return -8;
      case ShapeHorizontalAlignment.Inside:
        return -12;
      case ShapeHorizontalAlignment.Outside:
        return -16;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Inverse of HorizontalAlignmentToCode. For example -8 gives Right, while 0 and any unlisted
  /// code such as 5 or -2 fall through to Left.
  /// </summary>
  internal static ShapeHorizontalAlignment HorizontalAlignmentFromCode(int code)
  {
    switch (code)
    {
      case -16:
        return ShapeHorizontalAlignment.Outside;
      case -12:
        return ShapeHorizontalAlignment.Inside;
      case -8:
        return ShapeHorizontalAlignment.Right;
      case -4:
        return ShapeHorizontalAlignment.Center;
      case -1:
        return ShapeHorizontalAlignment.None;
      default:
        return ShapeHorizontalAlignment.Left;
    }
  }

  internal static object GetVerticalAlignmentFromCode(int code) => DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.verticalAlignmentByCode, (object) code);

  internal static int VerticalAlignmentToWordCode(ShapeVerticalAlignment alignment) => (int) DictionaryHelper.Lookup((IDictionary) ShapePositionConverter.codeByVerticalAlignment, (object) alignment, (object) DefaultVerticalAlignmentCode);

  /// <summary>
  /// Codes step by -4, from Top at -4 down to Outside at -20, with None at -1 and Inline at 0.
  /// Unlisted enum values return -4, the Top code.
  /// </summary>
  internal static int VerticalAlignmentToCode(ShapeVerticalAlignment alignment)
  {
    switch (alignment)
    {
      case ShapeVerticalAlignment.None:
        return -1;
      case ShapeVerticalAlignment.Inline:
        return 0;
      case ShapeVerticalAlignment.Top:
        return -4;
      case ShapeVerticalAlignment.Center:
        return -8;
      case ShapeVerticalAlignment.Bottom:
        return -12;
      case ShapeVerticalAlignment.Inside:
        return -16;
      case ShapeVerticalAlignment.Outside:
        return -20;
      default:
        return -4;
    }
  }

  /// <summary>
  /// -4 has no case of its own: it reaches the default and yields Top, as does any unlisted code
  /// such as 3.
  /// </summary>
  internal static ShapeVerticalAlignment VerticalAlignmentFromCode(int code)
  {
    switch (code)
    {
      case -20:
        return ShapeVerticalAlignment.Outside;
      case -16:
        return ShapeVerticalAlignment.Inside;
      case -12:
        return ShapeVerticalAlignment.Bottom;
      case -8:
        return ShapeVerticalAlignment.Center;
      case -1:
        return ShapeVerticalAlignment.None;
      case 0:
        return ShapeVerticalAlignment.Inline;
      default:
        return ShapeVerticalAlignment.Top;
    }
  }

  /// <summary>
  /// Runs once, before the first static member is used, so every table is filled before any lookup.
  /// Each FillBidirectional call is given an array of code, value pairs and two empty tables.
  /// </summary>
  static ShapePositionConverter()
  {
    object[] objArray1 = new object[6]
    {
      (object) 0,
      (object) RelativeHorizontalPosition.Column,
      (object) 1,
      (object) RelativeHorizontalPosition.Margin,
      (object) 2,
      (object) RelativeHorizontalPosition.Page
    };
    DictionaryHelper.FillBidirectional(objArray1, (IDictionary) ShapePositionConverter.horizontalPositionByCode, (IDictionary) ShapePositionConverter.codeByHorizontalPosition);
    // Vertical position codes differ from the horizontal ones: Page is 1 here but 2 in objArray1,
    // and 2 here means Paragraph.
    object[] objArray2 = new object[6]
    {
      (object) 0,
      (object) RelativeVerticalPosition.Margin,
      (object) 2,
      (object) RelativeVerticalPosition.Paragraph,
      (object) 1,
      (object) RelativeVerticalPosition.Page
    };
    DictionaryHelper.FillBidirectional(objArray2, (IDictionary) ShapePositionConverter.verticalPositionByCode, (IDictionary) ShapePositionConverter.codeByVerticalPosition);
    object[] objArray3 = new object[12]
    {
      (object) 0,
      (object) ShapeHorizontalAlignment.None,
      (object) 1,
      (object) ShapeHorizontalAlignment.Left,
      (object) 2,
      (object) ShapeHorizontalAlignment.Center,
      (object) 3,
      (object) ShapeHorizontalAlignment.Right,
      (object) 4,
      (object) ShapeHorizontalAlignment.Inside,
      (object) 5,
      (object) ShapeHorizontalAlignment.Outside
    };
    DictionaryHelper.FillBidirectional(objArray3, (IDictionary) ShapePositionConverter.horizontalAlignmentByIndex, (IDictionary) ShapePositionConverter.indexByHorizontalAlignment);
    // Here Inline is paired with -1 and None with 0, which is the reverse of their codes in
    // objArray6.
    object[] objArray4 = new object[14]
    {
      (object) 0,
      (object) ShapeVerticalAlignment.None,
      (object) -1,
      (object) ShapeVerticalAlignment.Inline,
      (object) 1,
      (object) ShapeVerticalAlignment.Top,
      (object) 2,
      (object) ShapeVerticalAlignment.Center,
      (object) 3,
      (object) ShapeVerticalAlignment.Bottom,
      (object) 4,
      (object) ShapeVerticalAlignment.Inside,
      (object) 5,
      (object) ShapeVerticalAlignment.Outside
    };
    DictionaryHelper.FillBidirectional(objArray4, (IDictionary) ShapePositionConverter.verticalAlignmentByIndex, (IDictionary) ShapePositionConverter.indexByVerticalAlignment);
    // These codes must match HorizontalAlignmentToCode and HorizontalAlignmentFromCode; changing
    // only one side makes the table and switch conversions disagree.
    object[] objArray5 = new object[12]
    {
      (object) -1,
      (object) ShapeHorizontalAlignment.None,
      (object) 0,
      (object) ShapeHorizontalAlignment.Left,
      (object) -4,
      (object) ShapeHorizontalAlignment.Center,
      (object) -8,
      (object) ShapeHorizontalAlignment.Right,
      (object) -12,
      (object) ShapeHorizontalAlignment.Inside,
      (object) -16,
      (object) ShapeHorizontalAlignment.Outside
    };
    DictionaryHelper.FillBidirectional(objArray5, (IDictionary) ShapePositionConverter.horizontalAlignmentByCode, (IDictionary) ShapePositionConverter.codeByHorizontalAlignment);
    // Must match VerticalAlignmentToCode and VerticalAlignmentFromCode. -4 is listed here for Top,
    // while the switch reaches Top for -4 only through its default.
    object[] objArray6 = new object[14]
    {
      (object) -1,
      (object) ShapeVerticalAlignment.None,
      (object) 0,
      (object) ShapeVerticalAlignment.Inline,
      (object) -4,
      (object) ShapeVerticalAlignment.Top,
      (object) -8,
      (object) ShapeVerticalAlignment.Center,
      (object) -12,
      (object) ShapeVerticalAlignment.Bottom,
      (object) -16,
      (object) ShapeVerticalAlignment.Inside,
      (object) -20,
      (object) ShapeVerticalAlignment.Outside
    };
    DictionaryHelper.FillBidirectional(objArray6, (IDictionary) ShapePositionConverter.verticalAlignmentByCode, (IDictionary) ShapePositionConverter.codeByVerticalAlignment);
  }
}
