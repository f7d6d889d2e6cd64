/*
 * Applies one named attribute, given as text, to the shape being built in `web`. Most keys parse
 * the text into an int, double, bool or helper-converted value and store it under a numeric id
 * through `SetShapeProperty`. Other keys set typed members of `web` or `web.Fill`, or the
 * converter fields `originX`, `originY`, `scaleX` and `scaleY`. Some results depend on state set
 * earlier (`CoordOriginX`/`CoordOriginY`, `group`, `currentPicture`), so the order in which keys
 * arrive matters.
 */
using System;
using WelriTec.Documents;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Keys are matched exactly and case-sensitively, and a key with no case is ignored. Parse
    /// failures are not caught: `int.Parse` throws `FormatException` on non-numeric text and
    /// `OverflowException` when the value is out of range, and the exception leaves this method.
    /// </summary>
    private void ApplyProperty(string key, string value)
    {
        switch (key)
        {
            case "coordorigin":
                web.SetShapeProperty(136, int.Parse(value));
                break;
            case "coordsize":
                web.SetShapeProperty(129, int.Parse(value));
                break;
            case "coordorigin.x":
                web.SetShapeProperty(130, int.Parse(value));
                break;
            case "coordorigin.y":
                web.SetShapeProperty(131, int.Parse(value));
                break;
            case "child.x":
                web.SetShapeProperty(132, int.Parse(value));
                break;
            case "child.y":
                // Flags are derived by comparing the raw string with "0". Only the exact text "0"
                // yields false, so "00" or " 0" count as true.
                web.SetShapeProperty(248, value != "0");
                break;
            case "@class":
                web.SetShapeProperty(381, value != "0");
                break;
            case "CellIndex":
                // The wrap style is changed only when it is inline, in front of text or behind, or
                // when id 4097 has not been stored yet. Any other wrap style already on the shape
                // is left alone, and id 954 is then not written.
                if (web.TextWrappingStyle == TextWrappingStyle.Inline
                    || web.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || web.TextWrappingStyle == TextWrappingStyle.Behind
                    || !web.ShapePr.HasKey(4097))
                {
                    // A nonzero value forces the wrap style to Behind. For "0" the wrap style is
                    // untouched, but false is still stored under 954.
                    if (value != "0")
                    {
                        web.SetShapeProperty(4097, TextWrappingStyle.Behind);
                    }
                    web.SetShapeProperty(954, value != "0");
                }
                break;
            case "DrawAspect":
                web.SetShapeProperty(1343, value != "0");
                break;
            case "DataType":
                web.SetShapeProperty(386, int.Parse(value));
                break;
            case "DataI":
                web.SetShapeProperty(240, value != "0");
                break;
            case "DataStyle":
                web.SetShapeProperty(197, value);
                break;
            case "DataR":
                web.SetShapeProperty(195, int.Parse(value));
                break;
            case "inset":
                web.SetShapeProperty(192, value);
                break;
            case "align":
                // The four alignment and origin keys set typed members of `web` through
                // `ColorHelper` lookups rather than numeric ids.
                web.HorizontalAlignment = ColorHelper.GetHorizontalAlignment(value);
                break;
            case "halign":
                web.HorizontalOrigin = ColorHelper.GetHorizontalOrigin(value);
                break;
            case "valign":
                web.VerticalAlignment = ColorHelper.GetVerticalAlignment(value);
                break;
            case "voriginalign":
                web.VerticalOrigin = ColorHelper.GetVerticalOrigin(value);
                break;
            case "o:regroupid":
                web.SetShapeProperty(129, int.Parse(value));
                break;
            case "RoundXArcSize":
                web.SetShapeProperty(130, int.Parse(value));
                break;
            case "RoundYArcSize":
                web.SetShapeProperty(131, int.Parse(value));
                break;
            case "Rot":
                web.SetShapeProperty(132, int.Parse(value));
                break;
            case "CropLeft":
                // Both "CropLeft" and "X" write `CoordOriginX`, so whichever key is applied last
                // wins.
                web.CoordOriginX = int.Parse(value);
                break;
            case "CropTop":
                web.CoordOriginY = int.Parse(value);
                break;
            case "width":
                // Width is stored relative to the current `CoordOriginX`. For example, with X =
                // 100 and width = 500, 400 is stored. If width arrives before the origin key, it
                // subtracts whatever `CoordOriginX` holds at that moment.
                web.SetShapeProperty(4127, int.Parse(value) - web.CoordOriginX);
                break;
            case "height":
                // Height is handled the same way against `CoordOriginY`, so the Y or CropTop key
                // must come first for a correct result.
                web.SetShapeProperty(4128, int.Parse(value) - web.CoordOriginY);
                break;
            case "center":
                // The value is converted by `ParseRanges` before it is stored. "o:hralign" uses
                // the same conversion.
                web.SetShapeProperty(325, ParseRanges(value));
                break;
            case "middle":
                web.SetShapeProperty(326, ParsePalette(value));
                break;
            case "style":
                web.SetShapeProperty(507, value != "0");
                break;
            case "AnchorLock":
                web.SetShapeProperty(327, int.Parse(value));
                break;
            case "AnchorLockRotate":
                web.SetShapeProperty(328, int.Parse(value));
                break;
            case "AnchorLockAspectRatio":
                web.SetShapeProperty(329, int.Parse(value));
                break;
            case "AnchorLockAdjustHandles":
                web.SetShapeProperty(330, int.Parse(value));
                break;
            case "AnchorLockPosition":
                web.SetShapeProperty(331, int.Parse(value));
                break;
            case "AnchorLockText":
                web.SetShapeProperty(332, int.Parse(value));
                break;
            case "AnchorLockShapeType":
                web.SetShapeProperty(333, int.Parse(value));
                break;
            case "AnchorLockVertices":
                web.SetShapeProperty(334, int.Parse(value));
                break;
            case "AnchorLockCrop":
                web.SetShapeProperty(335, int.Parse(value));
                break;
            case "AnchorLockGrouping":
                web.SetShapeProperty(336, int.Parse(value));
                break;
            case "HrefAddress":
                // Both href keys go through `ParseArrowhead`. The four client-data keys alternate
                // between the arrow-width and arrow-length parsers.
                web.SetShapeProperty(464, ColorHelper.ParseArrowhead(value));
                break;
            case "HrefTitle":
                web.SetShapeProperty(465, ColorHelper.ParseArrowhead(value));
                break;
            case "HrefTargetFrame":
                web.SetShapeProperty(771, ColorHelper.ParseConnectorStyle(value));
                break;
            case "HrefTooltip":
                web.SetShapeProperty(344, ColorHelper.ParseConnectionType(value));
                break;
            case "ClientDataUseInsets":
                web.SetShapeProperty(466, ColorHelper.ParseArrowWidth(value));
                break;
            case "ClientDataProperties":
                web.SetShapeProperty(467, ColorHelper.ParseArrowLength(value));
                break;
            case "ClientDataPrintObject":
                web.SetShapeProperty(468, ColorHelper.ParseArrowWidth(value));
                break;
            case "ClientDataLockedField":
                web.SetShapeProperty(469, ColorHelper.ParseArrowLength(value));
                break;
            case "CtrlID":
                web.SetShapeProperty(459, int.Parse(value));
                break;
            case "X":
                web.CoordOriginX = int.Parse(value);
                break;
            case "Y":
                web.CoordOriginY = int.Parse(value);
                break;
            case "Width":
                // "Width" and "Height" do not touch `web`. They fill converter fields that later
                // code on this class reads.
                originX = int.Parse(value);
                break;
            case "Height":
                originY = int.Parse(value);
                break;
            case "Left":
                // The parsed value is divided by `group.NumLevel`, so `group` must be set before
                // "Left" or "Top" is applied. If both operands are integers, the division
                // truncates: 1000 with NumLevel 3 gives 333.
                web.Left = int.Parse(value) / group.NumLevel;
                break;
            case "Top":
                web.Top = int.Parse(value) / group.NumLevel;
                break;
            case "Column":
                // `double.Parse` without a culture argument uses the current culture's number
                // format, so the decimal separator accepted depends on the running environment.
                scaleX = double.Parse(value);
                break;
            case "Row":
                scaleY = double.Parse(value);
                break;
            case "AutoLine":
                web.SetShapeProperty(135, ColorHelper.GetTextAnchor(value));
                break;
            case "LimoX":
                web.LimoX = int.Parse(value);
                break;
            case "LimoY":
                web.LimoY = int.Parse(value);
                break;
            case "EShapeType":
                // Three different keys all write `BWMode`, so the last of them to arrive decides
                // the mode.
                web.BWMode = ColorHelper.GetBlackWhiteMode(value);
                break;
            case "HShapeType":
                web.BWMode = ColorHelper.GetBlackWhiteMode(value);
                break;
            case "LShapeType":
                web.BWMode = ColorHelper.GetBlackWhiteMode(value);
                break;
            case "RShapeType":
                web.SetShapeProperty(644, int.Parse(value));
                break;
            case "SShapeType":
                web.SetShapeProperty(645, int.Parse(value));
                break;
            case "OLEType":
                web.ExtrusionOn = value != "0";
                break;
            case "TShapeType":
                web.SetShapeProperty(720, int.Parse(value));
                break;
            case "type":
                web.Fill.FillType = ColorHelper.GetFillType(value);
                break;
            case "imagedata":
                // The attribute text is ignored. The bytes come from `currentPicture`, which must
                // already be set when this key is processed.
                web.Fill.SetImageBytes(currentPicture.ImageBytes);
                break;
            case "color":
                // The colour is read as an unsigned decimal integer and converted by
                // `ColorConverter.FromUInt32`. A negative number throws `OverflowException`.
                web.FillColor = ColorConverter.FromUInt32(uint.Parse(value));
                break;
            case "color2":
                web.Fill.Color2 = ColorConverter.FromUInt32(uint.Parse(value));
                break;
            case "angle":
                // The angle is fixed point with 16 fractional bits. For example, 5898240 / 65536
                // gives 90.0.
                web.Fill.Angle = (double)(double.Parse(value) / 65536.0);
                break;
            case "focus":
                web.Fill.Focus = int.Parse(value);
                break;
            case "shapetype":
                // "shapetype" controls whether the shape is filled. It uses the same string test
                // against "0" as the other flags.
                web.Filled = value != "0";
                break;
            case "imageobject":
                web.SetShapeProperty(442, value != "0");
                break;
            case "imagedispalign":
                web.SetShapeProperty(503, value != "0");
                break;
            case "o:hrfillcolor":
                web.SetShapeProperty(448, ColorConverter.FromUInt32(uint.Parse(value)));
                break;
            case "o:cliptowrap":
                web.SetShapeProperty(508, value != "0");
                break;
            case "o:ole":
                // `long.Parse` is used here, so z-order values beyond the int range are accepted.
                web.ZOrder = long.Parse(value);
                break;
            case "o:allowincell":
                web.AllowInCell = value != "0";
                break;
            case "o:allowoverlap":
                web.AllowOverlap = value != "0";
                break;
            case "o:targetscreensize":
                web.SetShapeProperty(4155, int.Parse(value));
                break;
            case "o:hr":
            // These flags parse the number before testing it, so "00" is false here, unlike the
            // string comparisons above, and non-numeric text throws instead of counting as true.
            case "o:hrpct":
                web.SetShapeProperty(824, int.Parse(value) != 0);
                break;
            case "o:hrstd":
            case "o:hrnoshade":
                // "o:hrstd" and "o:hrnoshade" both write id 825, so the last of the two applied
                // decides its value.
                web.SetShapeProperty(825, int.Parse(value) != 0);
                break;
            case "o:detectmouseclick":
                web.SetShapeProperty(945, int.Parse(value) != 0);
                break;
            case "o:oleicon":
            // Both OLE keys write id 4, so the last one applied overwrites the other.
            case "o:oleid":
                web.SetShapeProperty(4, int.Parse(value));
                break;
            case "alt":
                web.SetShapeProperty(896, value);
                break;
            case "o:hralign":
                web.SetShapeProperty(899, ParseRanges(value));
                break;
            case "o:clip":
                // Like the "o:hr" flags, the two clip keys parse to an integer before testing
                // against zero.
                web.SetShapeProperty(190, int.Parse(value) != 0);
                break;
            case "o:clipped":
                web.SetShapeProperty(191, int.Parse(value) != 0);
                break;
        }
    }
}
