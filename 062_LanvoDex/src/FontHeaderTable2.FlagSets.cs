// The head table's flags and macStyle bit sets 015 FontHeaderTable2 reads (FontFlagsEnum/MacStyleEnum, nested there as in its copy
// 062 HeadTable.cs, not built, whose enums these are). 015 FenteRa_2_.cs (the face's metrics) reads it under scrambled names: aiki()
// the units per em it divides advances by (aikj(value) sets it), aikm..aikp the font box xMin, yMin, xMax, yMax of its BoundingBox3.
using System;

internal partial class FontHeaderTable2
{
  public uint aiki() { return UnitsPerEm(); }

  public void aikj(uint value) { SetUnitsPerEm(value); }

  public short aikm() { return XMin(); }

  public short aikn() { return YMin(); }

  public short aiko() { return XMax(); }

  public short aikp() { return YMax(); }

  [Flags]
  public enum FontFlagsEnum {
    Baseline = 1,
    LeftSideBearingPoint = 2,
    InstructionsDependOnPointSize = 4,
    ForcePpemToIntegerValues = 8,
    InstructionsMayAlterAdvanceWidth = 16, // 0x00000010
    FontMayRequireLayoutForCorrectLinguisticRendering = 32, // 0x00000020
    FontContainsMetamorphosisEffects = 64, // 0x00000040
    FontContainsStrongRightToLeftGlyphs = 128, // 0x00000080
    FontContainsIndicRotationGlyphs = 256, // 0x00000100
    LosslesslyCompressedFontData = 2048, // 0x00000800
    FontConvertedIsLossy = 4096, // 0x00001000
    FontOptimizedForClearType = 8192, // 0x00002000
  }

  [Flags]
  public enum MacStyleEnum {
    Bold = 1,
    Italic = 2,
    Underline = 4,
    Outline = 8,
    Shadow = 16, // 0x00000010
    Condensed = 32, // 0x00000020
    Extended = 64, // 0x00000040
  }
}
