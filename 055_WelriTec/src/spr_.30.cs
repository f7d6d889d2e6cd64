/*
 * Writes paragraph frame, paragraph border and run-level settings (language, character spacing,
 * toggle properties) by passing element and attribute names, with namespace entries looked up in
 * odc, to the nzz writer. Each method begins with an nzz.ᜃ call naming an element, adds attributes
 * through nzz.ᜀ or nzz.ᜁ calls with values, and ends with the argument-free nzz.ᜁ() call. Most
 * attributes are written only when HasValue or HasKey reports that their key is set, so the order
 * of the checks fixes the order in which attributes are written.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
#region implement paragraph styles
private void ᜀ(ParagraphFormat A_0, bool A_1)
{
  int key = 11;
  //<w:framePr w:dropCap="none" w:lines="3" w:hSpace="142" w:wrap="around" w:vAnchor="text" w:hAnchor="text" w:x="1" w:y="3710" />
  nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
  // The drop cap attribute needs both a set value and a position other than None.
  if (A_0.HasValue(1440) && A_0.DropCapPosition != DropCapPosition.None)
  {
    //Drop cap frame
    string dropCap = A_0.DropCapPosition == DropCapPosition.Normal
      ? ColumnCollection.b("", key)
      : ColumnCollection.b("", key);
    nzz.ᜀ("w", "dropCap", odc["w"], dropCap);
  }
  if (A_0.HasValue(1450))
  {
    // A line count of zero or less is skipped even when the value is set.
    if (A_0.DropCapLinesToDrop > 0)
    {
      nzz.ᜀ("w", "lines", odc["w"], A_0.DropCapLinesToDrop.ToString());
    }
  }
  if (A_0.Frame.HasValue(11))
  {
    string hAnchor = null;
    // A zero anchor value writes the key-derived string instead of the enum's lowercase name.
    if ((int)A_0.FrameHorizontalAnchor != 0)
    {
      hAnchor = A_0.FrameHorizontalAnchor.ToString().ToLower();
    }
    else
    {
      hAnchor = ColumnCollection.b("", key);
    }
    nzz.ᜀ("w", "hAnchor", odc["w"], hAnchor);
  }
  if (A_0.Frame.HasValue(12))
  {
    nzz.ᜀ("w", "vAnchor", odc["w"], A_0.FrameVerticalAnchor.ToString().ToLower());
  }
  if (A_0.Frame.HasValue(3))
  {
    // The values 0, -4, -8, -12 and -16 are treated as alignment codes and written as xAlign using
    // the PageNumberAlignment name. Any other value, such as 1440, goes through ᜁ(float) as x.
    if (A_0.FrameX == 0 || A_0.FrameX == -4 || A_0.FrameX == -8 || A_0.FrameX == -12 || A_0.FrameX == -16)
    {
      nzz.ᜀ("w", "xAlign", odc["w"], ((PageNumberAlignment)A_0.FrameX).ToString().ToLower());  //X
    }
    else
    {
      nzz.ᜀ("w", "x", odc["w"], ᜁ((float)A_0.FrameX)); //X
    }
  }
  if (A_0.Frame.HasValue(4))
  {
    // Y adds -20 to the alignment codes, but 0 counts as an alignment only when
    // FrameVerticalPosition is non-zero. With FrameY 0 and vertical position 0, a plain y of 0 is
    // written.
    if ((A_0.FrameY == 0 && (int)A_0.FrameVerticalPosition != 0)
      || A_0.FrameY == -4 || A_0.FrameY == -8 || A_0.FrameY == -12 || A_0.FrameY == -16 || A_0.FrameY == -20)
    {
      nzz.ᜀ("w", "yAlign", odc["w"], ((FrameVerticalAlign)A_0.FrameY).ToString().ToLower());   //Y
    }
    else
    {
      nzz.ᜀ("w", "y", odc["w"], ᜁ((float)A_0.FrameY));   //Y
    }
  }
  if (A_0.Frame.HasValue(17))
  {
    // A zero width is not written.
    if (A_0.FrameWidth != 0)
    {
      nzz.ᜀ("w", "w", odc["w"], ᜁ((float)A_0.FrameWidth));
    }
  }
  if (A_0.Frame.HasValue(6))
  {
    if (A_0.FrameHeight != 0)
    {
      ushort yy = (ushort)A_0.FrameHeight;
      // For example, a height of 0x82D0 (33488) becomes 0x02D0 (720) before conversion.
      float height = yy & 0x7fff;//only get the low significance 15 bits
      nzz.ᜀ("w", "h", odc["w"], ᜁ(height));
      if (A_0.Frame.igl() == FrameSizeRule.Exact)
      {
        nzz.ᜀ("w", "hRule", odc["w"], "exact");
      }
    }
  }
  string wrap = string.Empty;
  // Enum values not listed in the switch leave wrap empty, so the check below writes no wrap
  // attribute.
  if (A_0.Frame.HasKey(18))
  {
    switch (A_0.FrameWrapType)
    {
      case FrameTextWrap.Auto:
        wrap = ColumnCollection.b("", key);
        break;
      case FrameTextWrap.NotBeside:
        wrap = "notBeside";
        break;
      case FrameTextWrap.Around:
        wrap = "around";
        break;
      case FrameTextWrap.None:
        wrap = "none";
        break;
      case FrameTextWrap.Tight:
        wrap = "tight";
        break;
      case FrameTextWrap.Through:
        wrap = "through";
        break;
    }
  }
  if (!string.IsNullOrEmpty(wrap))
  {
    nzz.ᜁ("wrap", odc["w"], wrap);
  }
  if (A_0.Frame.HasValue(9))
  {
    nzz.ᜀ("w", "hSpace", odc["w"], ᜁ((float)A_0.FrameHorizontalDistanceFromText));   //Left and right
  }
  if (A_0.Frame.HasValue(16))
  {
    nzz.ᜀ("w", "vSpace", odc["w"], ᜁ((float)A_0.FrameVerticalDistanceFromText));    //Up and down
  }
  if (A_0.Frame.HasValue(5))
  {
    //Lock the anchor
    string anchorLock = A_0.FrameAnchorLock
      ? ColumnCollection.b("", key)
      : ColumnCollection.b("", key);
    nzz.ᜀ("w", "anchorLock", odc["w"], anchorLock);
  }
  nzz.ᜁ();
}
#endregion
#region Implement paragraph border
private void ᜀ(Border A_0, string A_1, int A_2)
{
  int key = 4;
  BorderStyle _loc_ = A_0.BorderType;
  // Line width is scaled by A_2 and then truncated by the int cast, so 0.75 times 8 gives 6.
  int _loc2_ = (int)(float)(A_0.LineWidth * A_2);
  float _loc3_ = A_0.Space;
  // A cleared border writes only val none and returns before size, space and color.
  if (_loc_ == BorderStyle.Cleared)
  {
    nzz.ᜃ(A_1, odc["pbdr"]);
    nzz.ᜀ("w", "val", odc["w"], "none");
    nzz.ᜁ();
    return;
  }
  nzz.ᜃ(A_1, odc["pbdr"]);
  nzz.ᜀ("w", "val", odc["w"], ᜀ(_loc_));    //Border type
  nzz.ᜁ("sz", odc["w"], _loc2_.ToString());    //Line width
  nzz.ᜁ("space", odc["w"], _loc3_.ToString());   //Space
  Color _loc4_ = A_0.Color;
  // An empty or black color falls back to the fixed key-derived value instead of going through
  // ᜀ(Color).
  if (!_loc4_.IsEmpty && A_0.Color != Color.Black)
  {
    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(A_0.Color));    //Color
  }
  else
  {
    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
  }
  if (A_0.Shadow)
  {
    nzz.ᜁ("shadow", odc["w"], ColumnCollection.b("", key));  //Attribute is shadow
  }
  nzz.ᜁ();
}
#endregion
#region Implement run styles
/// <summary>
/// The language element is opened even when none of the three locale keys is set, and then it holds
/// no attributes.
/// </summary>
private void ᜁ(CharacterFormat A_0)
{
  string _loc_, _loc2_, _loc3_;
  nzz.ᜃ("w", odc["lang"]);
  if (A_0.HasValue(380))
  {
    //westernRange
    _loc_ = ᜁ((int)A_0.LocaleIdASCII);
    nzz.ᜀ("w", "val", odc["w"], _loc_);
  }
  if (A_0.HasValue(390))
  {
    //eastern asiaRange
    _loc2_ = ᜁ((int)A_0.LocaleIdFarEast);
    nzz.ᜀ("w", "eastAsia", odc["w"], _loc2_);
  }
  if (A_0.HasValue(340))
  {
    //Complex script(bi direction) range
    _loc3_ = ᜁ((int)A_0.LocaleIdBi);
    nzz.ᜀ("w", "bidi", odc["w"], _loc3_);
  }
  nzz.ᜁ();
}
#endregion
#region Implement CharacterSpacing
private void ᜀ(sprᠣ A_0)
{
  //<w:spacing>
  nzz.ᜃ("w", odc["spacing"]);
  string _loc2_ = ᜁ((int)A_0.ᜃ());
  nzz.ᜀ("w", "w", odc["w"], _loc2_);
  string _loc3_ = ᜁ((int)A_0.ᜀ());
  nzz.ᜀ("w", "val", odc["w"], _loc3_);
  string _loc4_ = ᜁ((int)A_0.ᜂ());
  nzz.ᜀ("w", "kern", odc["w"], _loc4_);
  nzz.ᜁ();
}
/// <summary>
/// 1034 always returns zh-CN. Any other id uses its LocaleIDs name with underscores turned into
/// hyphens, so a member named xx_YY gives xx-YY. An id with no named member gives its digits.
/// </summary>
private string ᜁ(int A_0)
{
  //Convert LocaleIDs from _ to -
  if (A_0 == 1034)
  {
    return "zh-CN";
  }
  return ((LocaleIDs)A_0).ToString().Replace('_', '-');
}
#endregion
/// <summary>
/// When ᜂ(A_0) is true, the element is written with no attributes. When the value is only present,
/// one key-derived attribute is added. When neither holds, nothing is written.
/// </summary>
private void ᜀ(short A_0, string A_1, CharacterFormat A_2)
{
  int key = 10;
  bool isOn = A_2.ᜂ(A_0);
  if (isOn)
  {
    nzz.ᜃ(A_1, odc[ColumnCollection.b("", key)]);
    nzz.ᜁ();
    return;
  }
  if (A_2.HasValue(A_0))
  {
    nzz.ᜃ(A_1, odc[ColumnCollection.b("", key)]);
    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
    nzz.ᜁ();
  }
}
}
