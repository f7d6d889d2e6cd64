internal partial class CellTokenMapper
{
  /// <summary>
  /// Maps an AlphaSetting to its ShapeKind5 token through a fixed table of 37 pairs.
  /// DecodeCharacter holds the exact reverse of every pair, so encoding and then decoding returns
  /// the original value for each listed input. For example, 10 encodes to 56, and 56 decodes back
  /// to 10. A case added here needs the matching reverse case in both decoders, or that round trip
  /// breaks.
  /// </summary>
  internal static ShapeKind5 EncodeCharacter(AlphaSetting value)
  {
    // The switch works on the numeric value, not on named members. Any number, including one with
    // no named member, therefore reaches the switch and falls to the default instead of throwing.
    switch ((int) value)
    {
      case 3: return (ShapeKind5) 5;
      case 4: return (ShapeKind5) 6;
      case 5: return (ShapeKind5) 1;
      case 6: return (ShapeKind5) 4;
      case 7: return (ShapeKind5) 7;
      case 8: return (ShapeKind5) 8;
      case 10: return (ShapeKind5) 56;
      case 11: return (ShapeKind5) 9;
      case 13: return (ShapeKind5) 10;
      case 26: return (ShapeKind5) 2;
      case 34: return (ShapeKind5) 21;
      case 35: return (ShapeKind5) 3;
      case 41: return (ShapeKind5) 95;
      case 42: return (ShapeKind5) 23;
      case 43: return (ShapeKind5) 57;
      case 73: return (ShapeKind5) 16;
      case 74: return (ShapeKind5) 22;
      case 75: return (ShapeKind5) 73;
      case 76: return (ShapeKind5) 74;
      case 77: return (ShapeKind5) 183;
      case 78: return (ShapeKind5) 184;
      case 79: return (ShapeKind5) 96;
      case 82: return (ShapeKind5) 65;
      case 83: return (ShapeKind5) 84;
      case 89: return (ShapeKind5) 19;
      case 90: return (ShapeKind5) 85;
      case 91: return (ShapeKind5) 86;
      case 92: return (ShapeKind5) 87;
      case 93: return (ShapeKind5) 88;
      case 94: return (ShapeKind5) 185;
      case 95: return (ShapeKind5) 186;
      case 96: return (ShapeKind5) 32;
      case 117: return (ShapeKind5) 61;
      case 118: return (ShapeKind5) 62;
      case 119: return (ShapeKind5) 63;
      case 120: return (ShapeKind5) 106;
      case 131: return (ShapeKind5) 11;
      // Every unlisted input, such as 9 or 188, becomes 4095. Both decoders send 4095 to 188, and
      // 188 encodes back to 4095, so an unknown value stays the same across repeated round trips
      // instead of turning into a listed token.
      default: return (ShapeKind5) 4095;
    }
  }

  /// <summary>
  /// Reverse of EncodeCharacter over its 37 tokens, one-to-one, so each listed token decodes to a
  /// distinct setting. Tokens that DecodeExtendedCharacter accepts but this table lacks, such as 12
  /// or 2049, come out here as the fallback 188.
  /// </summary>
  internal static AlphaSetting DecodeCharacter(ShapeKind5 value)
  {
    switch ((int) value)
    {
      case 1: return (AlphaSetting) 5;
      case 2: return (AlphaSetting) 26;
      case 3: return (AlphaSetting) 35;
      case 4: return (AlphaSetting) 6;
      case 5: return (AlphaSetting) 3;
      case 6: return (AlphaSetting) 4;
      case 7: return (AlphaSetting) 7;
      case 8: return (AlphaSetting) 8;
      case 9: return (AlphaSetting) 11;
      case 10: return (AlphaSetting) 13;
      case 11: return (AlphaSetting) 131;
      case 16: return (AlphaSetting) 73;
      case 19: return (AlphaSetting) 89;
      case 21: return (AlphaSetting) 34;
      case 22: return (AlphaSetting) 74;
      case 23: return (AlphaSetting) 42;
      case 32: return (AlphaSetting) 96;
      case 56: return (AlphaSetting) 10;
      case 57: return (AlphaSetting) 43;
      case 61: return (AlphaSetting) 117;
      case 62: return (AlphaSetting) 118;
      case 63: return (AlphaSetting) 119;
      case 65: return (AlphaSetting) 82;
      case 73: return (AlphaSetting) 75;
      case 74: return (AlphaSetting) 76;
      case 84: return (AlphaSetting) 83;
      case 85: return (AlphaSetting) 90;
      case 86: return (AlphaSetting) 91;
      case 87: return (AlphaSetting) 92;
      case 88: return (AlphaSetting) 93;
      case 95: return (AlphaSetting) 41;
      case 96: return (AlphaSetting) 79;
      case 106: return (AlphaSetting) 120;
      case 183: return (AlphaSetting) 77;
      case 184: return (AlphaSetting) 78;
      case 185: return (AlphaSetting) 94;
      case 186: return (AlphaSetting) 95;
      // The fallback 188 is not an EncodeCharacter input, so re-encoding it gives 4095, not the
      // token that was decoded.
      default: return (AlphaSetting) 188;
    }
  }

  /// <summary>
  /// Wider decoder that accepts every token DecodeCharacter does and gives identical results for
  /// those 37. It adds many more tokens in two ranges, 1 through 188 and 2049 through 2076. Most of
  /// the added results are not EncodeCharacter inputs, so decoding here and re-encoding gives 4095
  /// for them: 12 decodes to 17, and 17 encodes to 4095.
  /// </summary>
  internal static AlphaSetting DecodeExtendedCharacter(ShapeKind5 value)
  {
    switch ((int) value)
    {
      // Rows shared with DecodeCharacter must change together with it; editing one table alone
      // makes the two decoders disagree on the same token.
      case 1: return (AlphaSetting) 5;
      case 2: return (AlphaSetting) 26;
      case 3: return (AlphaSetting) 35;
      case 4: return (AlphaSetting) 6;
      case 5: return (AlphaSetting) 3;
      case 6: return (AlphaSetting) 4;
      case 7: return (AlphaSetting) 7;
      case 8: return (AlphaSetting) 8;
      case 9: return (AlphaSetting) 11;
      case 10: return (AlphaSetting) 13;
      case 11: return (AlphaSetting) 131;
      // Tokens present only in this table start here; DecodeCharacter returns 188 for 12.
      case 12: return (AlphaSetting) 17;
      case 13: return (AlphaSetting) 44;
      case 15: return (AlphaSetting) 37;
      case 16: return (AlphaSetting) 73;
      case 19: return (AlphaSetting) 89;
      case 20: return (AlphaSetting) 1;
      case 21: return (AlphaSetting) 34;
      case 22: return (AlphaSetting) 74;
      case 23: return (AlphaSetting) 42;
      case 32: return (AlphaSetting) 96;
      case 33: return (AlphaSetting) 97;
      case 34: return (AlphaSetting) 98;
      case 35: return (AlphaSetting) 99;
      case 36: return (AlphaSetting) 100;
      case 37: return (AlphaSetting) 101;
      case 38: return (AlphaSetting) 102;
      case 39: return (AlphaSetting) 103;
      case 40: return (AlphaSetting) 104;
      case 41: return (AlphaSetting) 105;
      case 42: return (AlphaSetting) 106;
      case 43: return (AlphaSetting) 107;
      case 44: return (AlphaSetting) 108;
      case 45: return (AlphaSetting) 109;
      case 46: return (AlphaSetting) 110;
      case 47: return (AlphaSetting) 111;
      case 48: return (AlphaSetting) 112;
      case 49: return (AlphaSetting) 113;
      case 50: return (AlphaSetting) 114;
      case 51: return (AlphaSetting) 115;
      case 52: return (AlphaSetting) 116;
      case 53: return (AlphaSetting) 122;
      case 54: return (AlphaSetting) 123;
      case 55: return (AlphaSetting) 38;
      case 56: return (AlphaSetting) 10;
      case 57: return (AlphaSetting) 43;
      case 58: return (AlphaSetting) 20;
      case 59: return (AlphaSetting) 23;
      case 60: return (AlphaSetting) 25;
      case 61: return (AlphaSetting) 117;
      case 62: return (AlphaSetting) 118;
      case 63: return (AlphaSetting) 119;
      case 64: return (AlphaSetting) 129;
      case 65: return (AlphaSetting) 82;
      case 66: return (AlphaSetting) 45;
      case 67: return (AlphaSetting) 47;
      case 68: return (AlphaSetting) 46;
      case 69: return (AlphaSetting) 51;
      case 70: return (AlphaSetting) 52;
      case 71: return (AlphaSetting) 80;
      case 72: return (AlphaSetting) 81;
      case 73: return (AlphaSetting) 75;
      case 74: return (AlphaSetting) 76;
      // Gaps in the first range, such as 14, 17, 75, 100 and 129, have no case and decode to the
      // default 188 like any other unlisted token.
      case 76: return (AlphaSetting) 55;
      case 77: return (AlphaSetting) 56;
      case 78: return (AlphaSetting) 57;
      case 79: return (AlphaSetting) 58;
      case 80: return (AlphaSetting) 59;
      case 81: return (AlphaSetting) 60;
      case 82: return (AlphaSetting) 61;
      case 83: return (AlphaSetting) 62;
      case 84: return (AlphaSetting) 83;
      case 85: return (AlphaSetting) 90;
      case 86: return (AlphaSetting) 91;
      case 87: return (AlphaSetting) 92;
      case 88: return (AlphaSetting) 93;
      case 89: return (AlphaSetting) 53;
      case 90: return (AlphaSetting) 50;
      case 91: return (AlphaSetting) 63;
      case 92: return (AlphaSetting) 24;
      case 93: return (AlphaSetting) 48;
      case 94: return (AlphaSetting) 49;
      case 95: return (AlphaSetting) 41;
      case 96: return (AlphaSetting) 79;
      case 97: return (AlphaSetting) 127;
      case 98: return (AlphaSetting) 128;
      case 99: return (AlphaSetting) 65;
      case 101: return (AlphaSetting) 64;
      case 102: return (AlphaSetting) 68;
      case 103: return (AlphaSetting) 69;
      case 104: return (AlphaSetting) 70;
      case 105: return (AlphaSetting) 71;
      case 106: return (AlphaSetting) 120;
      case 107: return (AlphaSetting) 124;
      case 108: return (AlphaSetting) 125;
      case 109: return (AlphaSetting) 132;
      case 110: return (AlphaSetting) 133;
      case 111: return (AlphaSetting) 134;
      case 112: return (AlphaSetting) 135;
      case 113: return (AlphaSetting) 136;
      case 114: return (AlphaSetting) 137;
      case 115: return (AlphaSetting) 138;
      case 116: return (AlphaSetting) 139;
      case 117: return (AlphaSetting) 140;
      case 118: return (AlphaSetting) 141;
      case 119: return (AlphaSetting) 142;
      case 120: return (AlphaSetting) 143;
      case 121: return (AlphaSetting) 144;
      case 122: return (AlphaSetting) 145;
      case 123: return (AlphaSetting) 146;
      case 124: return (AlphaSetting) 147;
      case 125: return (AlphaSetting) 148;
      case 126: return (AlphaSetting) 149;
      case 127: return (AlphaSetting) 150;
      case 128: return (AlphaSetting) 151;
      case 130: return (AlphaSetting) 153;
      case 131: return (AlphaSetting) 154;
      case 132: return (AlphaSetting) 155;
      case 133: return (AlphaSetting) 156;
      case 134: return (AlphaSetting) 157;
      case 135: return (AlphaSetting) 158;
      // Tokens 136 through 175 have no cases and decode to 188, even though the values on both
      // sides of that gap are densely listed.
      case 176: return (AlphaSetting) 159;
      case 177: return (AlphaSetting) 160;
      // Tokens 178 and 179 both decode to 105, which token 41 also yields; likewise 47, 180 and
      // 181 all give 111. Decoding therefore loses which of those tokens was seen. None of these
      // results re-encode, because EncodeCharacter has no case for 105 or 111.
      case 178: return (AlphaSetting) 105;
      case 179: return (AlphaSetting) 105;
      case 180: return (AlphaSetting) 111;
      case 181: return (AlphaSetting) 111;
      case 182: return (AlphaSetting) 54;
      case 183: return (AlphaSetting) 77;
      case 184: return (AlphaSetting) 78;
      case 185: return (AlphaSetting) 94;
      case 186: return (AlphaSetting) 95;
      case 187: return (AlphaSetting) 16;
      // Token 188 decodes to 130 here, whereas DecodeCharacter returns its fallback 188 for the
      // same input because it has no such case.
      case 188: return (AlphaSetting) 130;
      // A separate block of tokens, 2049 through 2076, follows, each decoding to a distinct
      // setting. None of those settings is an EncodeCharacter input, so encoding any of them back
      // yields 4095.
      case 2049: return (AlphaSetting) 12;
      case 2050: return (AlphaSetting) 14;
      case 2051: return (AlphaSetting) 15;
      case 2052: return (AlphaSetting) 18;
      case 2053: return (AlphaSetting) 19;
      case 2054: return (AlphaSetting) 21;
      case 2055: return (AlphaSetting) 22;
      case 2056: return (AlphaSetting) 27;
      case 2057: return (AlphaSetting) 28;
      case 2058: return (AlphaSetting) 29;
      case 2059: return (AlphaSetting) 30;
      case 2060: return (AlphaSetting) 31;
      case 2061: return (AlphaSetting) 32;
      case 2062: return (AlphaSetting) 33;
      case 2063: return (AlphaSetting) 36;
      case 2064: return (AlphaSetting) 40;
      case 2065: return (AlphaSetting) 84;
      case 2066: return (AlphaSetting) 85;
      case 2067: return (AlphaSetting) 86;
      case 2068: return (AlphaSetting) 87;
      case 2069: return (AlphaSetting) 88;
      case 2070: return (AlphaSetting) 121;
      case 2071: return (AlphaSetting) 176;
      case 2072: return (AlphaSetting) 177;
      case 2073: return (AlphaSetting) 178;
      case 2074: return (AlphaSetting) 179;
      case 2075: return (AlphaSetting) 180;
      case 2076: return (AlphaSetting) 181;
      // Any token outside both ranges returns 188, the same fallback DecodeCharacter uses. This
      // includes 4095, the EncodeCharacter fallback.
      default: return (AlphaSetting) 188;
    }
  }
}
