using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    #region field

    /// <summary>
    /// Legacy code used for preset kinds that have no legacy equivalent.
    /// </summary>
    private const int NoPresetCode = 4095;

    /// <summary>
    /// First legacy text shape code.
    /// </summary>
    private const int FirstTextShapeCode = 136;

    /// <summary>
    /// Last legacy text shape code.
    /// </summary>
    private const int LastTextShapeCode = 175;

    /// <summary>
    /// Legacy text shape code inside the range that is not treated as one.
    /// </summary>
    private const int ExcludedTextShapeCode = 166;

    /// <summary>
    /// Legacy shape codes, indexed by the preset kind.
    /// </summary>
    private static readonly int[] PresetShapeCodes = new int[]
    {
        NoPresetCode, 20, NoPresetCode, 5, 6, 1, 4, 7, 8, NoPresetCode,
        56, 9, 2049, 10, 2050, 2051, 187, 12, 2052, 2053,
        58, 2054, 2055, 59, 92, 60, 2, 2056, 2057, 2058,
        2059, 2060, 2061, 2062, 21, 3, 2063, 15, 55, NoPresetCode,
        2064, 95, 23, 57, 13, 66, 68, 67, 93, 94,
        90, 69, 70, 89, 182, 76, 77, 78, 79, 80,
        81, 82, 83, 91, 101, 99, NoPresetCode, NoPresetCode, 102, 103,
        104, 105, NoPresetCode, 16, 22, 73, 74, 183, 184, 96,
        71, 72, 65, 84, 2065, 2066, 2067, 2068, 2069, 19,
        85, 86, 87, 88, 185, 186, 32, 33, 34, 35,
        36, 37, 38, 39, 40, 178, 42, 43, 44, 45,
        46, 180, 48, 49, 50, 51, 52, 61, 62, 63,
        106, 2070, 53, 54, 107, 108, NoPresetCode, 97, 98, 64,
        188, 11, 109, 110, 111, 112, 113, 114, 115, 116,
        117, 118, 119, 120, 121, 122, 123, 124, 125, 126,
        127, 128, NoPresetCode, 130, 131, 132, 133, 134, 135, 176,
        177, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode,
        NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, NoPresetCode, 2071, 2072, 2073, 2074,
        2075, 2076
    };

    #endregion

    #region method

    /// <summary>
    /// Gets the legacy shape code of a preset kind.
    /// </summary>
    /// <param name="shapeType">Preset kind.</param>
    /// <returns>Legacy shape code.</returns>
    internal static CellErrorValue ToStatusCode(FunctionCode shapeType)
    {
        int index = (int)shapeType;
        if (index < 0 || index >= PresetShapeCodes.Length)
        {
            return CellErrorValue.NotPrimitive;
        }
        return (CellErrorValue)PresetShapeCodes[index];
    }

    /// <summary>
    /// Gets whether the drawing object can be written with a legacy shape code.
    /// </summary>
    /// <param name="drawingObject">Drawing object.</param>
    /// <returns>True if it can be written.</returns>
    internal static bool IsSuccessResult(DrawingObject drawingObject)
    {
        if (drawingObject.Mode() == ShapeKind.Picture)
        {
            return false;
        }
        if (drawingObject.Options() == CellErrorValue.NotPrimitive
            || ToLegacyScanCode(drawingObject.Options()) == (FunctionCode)188)
        {
            return drawingObject.Mode() == ShapeKind.AutoShape;
        }
        return true;
    }

    /// <summary>
    /// Gets the text of a legacy text shape code.
    /// </summary>
    /// <param name="value">Legacy shape code.</param>
    /// <returns>The text, or an empty string.</returns>
    internal static string GetCodeText(CellErrorValue value)
    {
        if (!IsInCodeRange(value))
        {
            return "";
        }
        return RecordTableEnumerator.b("", 6);
    }

    /// <summary>
    /// Gets whether the legacy shape code is a text shape code.
    /// </summary>
    /// <param name="value">Legacy shape code.</param>
    /// <returns>True if it is a text shape code.</returns>
    internal static bool IsInCodeRange(CellErrorValue value)
    {
        int code = (int)value;
        return code >= FirstTextShapeCode && code <= LastTextShapeCode && code != ExcludedTextShapeCode;
    }

    #endregion
}
