internal partial class EnumTextConverter2
{
   /// <summary>
   /// Maps a FunctionCode to a CellErrorValue through a fixed table of 37 pairs. ToScanCode holds
   /// the exact reverse of every pair, so ToScanCode(ToKeyCode(x)) returns x for each listed x.
   /// Inputs with no case get the marker value 4095 instead of an exception.
   /// </summary>
   internal static CellErrorValue ToKeyCode(FunctionCode A_0)
   {
      // The switch runs on the underlying int, so any integer stored in the enum is handled, named
      // or not. Values with no case fall to the default. The casts on the returns do not check
      // that the number is a defined member of CellErrorValue.
      switch ((int)A_0)
      {
      case 3:
         return (CellErrorValue)5;
      case 4:
         return (CellErrorValue)6;
      case 5:
         return (CellErrorValue)1;
      case 6:
         return (CellErrorValue)4;
      case 7:
         return (CellErrorValue)7;
      case 8:
         return (CellErrorValue)8;
      // Example: ToKeyCode((FunctionCode)10) returns 56, and ToScanCode((CellErrorValue)56) gives
      // back 10.
      case 10:
         return (CellErrorValue)56;
      case 11:
         return (CellErrorValue)9;
      case 13:
         return (CellErrorValue)10;
      case 26:
         return (CellErrorValue)2;
      case 34:
         return (CellErrorValue)21;
      case 35:
         return (CellErrorValue)3;
      // The input order follows FunctionCode, so the outputs jump around, as in 41 to 95 next to
      // 42 to 23; the order of the cases has no effect on the result.
      case 41:
         return (CellErrorValue)95;
      case 42:
         return (CellErrorValue)23;
      case 43:
         return (CellErrorValue)57;
      case 73:
         return (CellErrorValue)16;
      case 74:
         return (CellErrorValue)22;
      case 75:
         return (CellErrorValue)73;
      case 76:
         return (CellErrorValue)74;
      case 77:
         return (CellErrorValue)183;
      case 78:
         return (CellErrorValue)184;
      case 79:
         return (CellErrorValue)96;
      case 82:
         return (CellErrorValue)65;
      case 83:
         return (CellErrorValue)84;
      case 89:
         return (CellErrorValue)19;
      case 90:
         return (CellErrorValue)85;
      case 91:
         return (CellErrorValue)86;
      case 92:
         return (CellErrorValue)87;
      case 93:
         return (CellErrorValue)88;
      case 94:
         return (CellErrorValue)185;
      case 95:
         return (CellErrorValue)186;
      case 96:
         return (CellErrorValue)32;
      case 117:
         return (CellErrorValue)61;
      case 118:
         return (CellErrorValue)62;
      case 119:
         return (CellErrorValue)63;
      case 120:
         return (CellErrorValue)106;
      // The largest FunctionCode handled here is 131, which comes back from 11 in ToScanCode.
      case 131:
         return (CellErrorValue)11;
      // 4095 is never returned by a listed case, so it always means the input was unmapped.
      // ToScanCode sends 4095 to its own default, 188, and ToKeyCode sends 188 back to 4095, so
      // the two markers round trip to each other.
      default:
         return (CellErrorValue)4095;
      }
   }

   /// <summary>
   /// Reverse of ToKeyCode: it holds the same 37 pairs with the two sides swapped, checked pair by
   /// pair. Any CellErrorValue that ToKeyCode cannot produce returns the marker 188.
   /// </summary>
   internal static FunctionCode ToScanCode(CellErrorValue A_0)
   {
      // Cases are ordered by the CellErrorValue number, 1 through 186, which is why the outputs
      // are not in order.
      switch ((int)A_0)
      {
      // Example: input 1 returns 5, and ToKeyCode(5) returns 1.
      case 1:
         return (FunctionCode)5;
      case 2:
         return (FunctionCode)26;
      case 3:
         return (FunctionCode)35;
      case 4:
         return (FunctionCode)6;
      case 5:
         return (FunctionCode)3;
      case 6:
         return (FunctionCode)4;
      case 7:
         return (FunctionCode)7;
      case 8:
         return (FunctionCode)8;
      case 9:
         return (FunctionCode)11;
      case 10:
         return (FunctionCode)13;
      case 11:
         return (FunctionCode)131;
      // There are no cases for 12 to 15, so those inputs return 188 here even though
      // ToLegacyScanCode maps 12, 13 and 15.
      case 16:
         return (FunctionCode)73;
      case 19:
         return (FunctionCode)89;
      case 21:
         return (FunctionCode)34;
      case 22:
         return (FunctionCode)74;
      case 23:
         return (FunctionCode)42;
      case 32:
         return (FunctionCode)96;
      case 56:
         return (FunctionCode)10;
      case 57:
         return (FunctionCode)43;
      case 61:
         return (FunctionCode)117;
      case 62:
         return (FunctionCode)118;
      case 63:
         return (FunctionCode)119;
      case 65:
         return (FunctionCode)82;
      case 73:
         return (FunctionCode)75;
      case 74:
         return (FunctionCode)76;
      case 84:
         return (FunctionCode)83;
      case 85:
         return (FunctionCode)90;
      case 86:
         return (FunctionCode)91;
      case 87:
         return (FunctionCode)92;
      case 88:
         return (FunctionCode)93;
      case 95:
         return (FunctionCode)41;
      case 96:
         return (FunctionCode)79;
      case 106:
         return (FunctionCode)120;
      case 183:
         return (FunctionCode)77;
      case 184:
         return (FunctionCode)78;
      case 185:
         return (FunctionCode)94;
      case 186:
         return (FunctionCode)95;
      // 188 is never returned by a listed case, so a caller can test for it to detect an unmapped
      // input.
      default:
         return (FunctionCode)188;
      }
   }

   /// <summary>
   /// A larger table than ToScanCode. Every key ToScanCode handles gives the same result here, and
   /// many extra keys are added. Unlike ToScanCode, this table is not one-to-one, and most of its
   /// extra results are not inputs ToKeyCode knows. For example, 12 returns 17, and ToKeyCode(17)
   /// returns 4095, so those results do not round trip.
   /// </summary>
   internal static FunctionCode ToLegacyScanCode(CellErrorValue A_0)
   {
      // The switch again runs on the underlying int. Gaps in the keys, such as 14, 17, 18, 24 to
      // 31, 75, 100, 129 and 136 to 175, fall to the default.
      switch ((int)A_0)
      {
      case 1:
         return (FunctionCode)5;
      case 2:
         return (FunctionCode)26;
      case 3:
         return (FunctionCode)35;
      case 4:
         return (FunctionCode)6;
      case 5:
         return (FunctionCode)3;
      case 6:
         return (FunctionCode)4;
      case 7:
         return (FunctionCode)7;
      case 8:
         return (FunctionCode)8;
      case 9:
         return (FunctionCode)11;
      case 10:
         return (FunctionCode)13;
      case 11:
         return (FunctionCode)131;
      // This is the first key with no counterpart in ToScanCode. Calling ToScanCode with 12
      // returns 188, while this method returns 17.
      case 12:
         return (FunctionCode)17;
      case 13:
         return (FunctionCode)44;
      case 15:
         return (FunctionCode)37;
      case 16:
         return (FunctionCode)73;
      case 19:
         return (FunctionCode)89;
      case 20:
         return (FunctionCode)1;
      case 21:
         return (FunctionCode)34;
      case 22:
         return (FunctionCode)74;
      case 23:
         return (FunctionCode)42;
      case 32:
         return (FunctionCode)96;
      case 33:
         return (FunctionCode)97;
      case 34:
         return (FunctionCode)98;
      case 35:
         return (FunctionCode)99;
      case 36:
         return (FunctionCode)100;
      case 37:
         return (FunctionCode)101;
      case 38:
         return (FunctionCode)102;
      case 39:
         return (FunctionCode)103;
      // From 33 to 52 the results rise by one for each key, 97 up to 116. After that the run
      // breaks, and 53 and 54 map to 122 and 123.
      case 40:
         return (FunctionCode)104;
      case 41:
         return (FunctionCode)105;
      case 42:
         return (FunctionCode)106;
      case 43:
         return (FunctionCode)107;
      case 44:
         return (FunctionCode)108;
      case 45:
         return (FunctionCode)109;
      case 46:
         return (FunctionCode)110;
      case 47:
         return (FunctionCode)111;
      case 48:
         return (FunctionCode)112;
      case 49:
         return (FunctionCode)113;
      case 50:
         return (FunctionCode)114;
      case 51:
         return (FunctionCode)115;
      case 52:
         return (FunctionCode)116;
      case 53:
         return (FunctionCode)122;
      case 54:
         return (FunctionCode)123;
      case 55:
         return (FunctionCode)38;
      case 56:
         return (FunctionCode)10;
      case 57:
         return (FunctionCode)43;
      case 58:
         return (FunctionCode)20;
      case 59:
         return (FunctionCode)23;
      case 60:
         return (FunctionCode)25;
      case 61:
         return (FunctionCode)117;
      case 62:
         return (FunctionCode)118;
      case 63:
         return (FunctionCode)119;
      case 64:
         return (FunctionCode)129;
      case 65:
         return (FunctionCode)82;
      case 66:
         return (FunctionCode)45;
      case 67:
         return (FunctionCode)47;
      case 68:
         return (FunctionCode)46;
      case 69:
         return (FunctionCode)51;
      case 70:
         return (FunctionCode)52;
      case 71:
         return (FunctionCode)80;
      case 72:
         return (FunctionCode)81;
      case 73:
         return (FunctionCode)75;
      case 74:
         return (FunctionCode)76;
      // Key 75 has no case, so it returns 188 even though its neighbours 74 and 76 are mapped.
      case 76:
         return (FunctionCode)55;
      case 77:
         return (FunctionCode)56;
      case 78:
         return (FunctionCode)57;
      case 79:
         return (FunctionCode)58;
      case 80:
         return (FunctionCode)59;
      case 81:
         return (FunctionCode)60;
      case 82:
         return (FunctionCode)61;
      case 83:
         return (FunctionCode)62;
      case 84:
         return (FunctionCode)83;
      case 85:
         return (FunctionCode)90;
      case 86:
         return (FunctionCode)91;
      case 87:
         return (FunctionCode)92;
      case 88:
         return (FunctionCode)93;
      case 89:
         return (FunctionCode)53;
      case 90:
         return (FunctionCode)50;
      case 91:
         return (FunctionCode)63;
      case 92:
         return (FunctionCode)24;
      case 93:
         return (FunctionCode)48;
      case 94:
         return (FunctionCode)49;
      // 95 and 96 agree with ToScanCode, as all 37 shared keys do.
      case 95:
         return (FunctionCode)41;
      case 96:
         return (FunctionCode)79;
      case 97:
         return (FunctionCode)127;
      case 98:
         return (FunctionCode)128;
      case 99:
         return (FunctionCode)65;
      case 101:
         return (FunctionCode)64;
      case 102:
         return (FunctionCode)68;
      case 103:
         return (FunctionCode)69;
      case 104:
         return (FunctionCode)70;
      case 105:
         return (FunctionCode)71;
      case 106:
         return (FunctionCode)120;
      case 107:
         return (FunctionCode)124;
      case 108:
         return (FunctionCode)125;
      case 109:
         return (FunctionCode)132;
      case 110:
         return (FunctionCode)133;
      case 111:
         return (FunctionCode)134;
      case 112:
         return (FunctionCode)135;
      case 113:
         return (FunctionCode)136;
      case 114:
         return (FunctionCode)137;
      case 115:
         return (FunctionCode)138;
      case 116:
         return (FunctionCode)139;
      case 117:
         return (FunctionCode)140;
      case 118:
         return (FunctionCode)141;
      case 119:
         return (FunctionCode)142;
      case 120:
         return (FunctionCode)143;
      case 121:
         return (FunctionCode)144;
      case 122:
         return (FunctionCode)145;
      case 123:
         return (FunctionCode)146;
      case 124:
         return (FunctionCode)147;
      case 125:
         return (FunctionCode)148;
      case 126:
         return (FunctionCode)149;
      case 127:
         return (FunctionCode)150;
      case 128:
         return (FunctionCode)151;
      // Key 129 is skipped, so 128 maps to 151 and 130 maps to 153. No key here produces 152.
      case 130:
         return (FunctionCode)153;
      case 131:
         return (FunctionCode)154;
      case 132:
         return (FunctionCode)155;
      case 133:
         return (FunctionCode)156;
      case 134:
         return (FunctionCode)157;
      case 135:
         return (FunctionCode)158;
      // After 135 the keys jump to 176, so every input from 136 to 175 returns 188.
      case 176:
         return (FunctionCode)159;
      case 177:
         return (FunctionCode)160;
      // 178 and 179 both return 105, which key 41 also returns. Three inputs share one output, so
      // this table cannot be inverted.
      case 178:
         return (FunctionCode)105;
      case 179:
         return (FunctionCode)105;
      // 180 and 181 both return 111, the same result as key 47.
      case 180:
         return (FunctionCode)111;
      case 181:
         return (FunctionCode)111;
      case 182:
         return (FunctionCode)54;
      case 183:
         return (FunctionCode)77;
      case 184:
         return (FunctionCode)78;
      case 185:
         return (FunctionCode)94;
      case 186:
         return (FunctionCode)95;
      case 187:
         return (FunctionCode)16;
      // Key 188 is a real entry here and returns 130. This differs from the 188 marker the
      // defaults return, because the key is a CellErrorValue and the marker is a FunctionCode.
      case 188:
         return (FunctionCode)130;
      // The keys 2049 to 2076 form a separate block with no gaps, 28 values in all. None of them
      // is in ToScanCode or can come out of ToKeyCode. Their results rise in order, from 12 up to
      // 181.
      case 2049:
         return (FunctionCode)12;
      case 2050:
         return (FunctionCode)14;
      case 2051:
         return (FunctionCode)15;
      case 2052:
         return (FunctionCode)18;
      case 2053:
         return (FunctionCode)19;
      case 2054:
         return (FunctionCode)21;
      case 2055:
         return (FunctionCode)22;
      case 2056:
         return (FunctionCode)27;
      case 2057:
         return (FunctionCode)28;
      case 2058:
         return (FunctionCode)29;
      case 2059:
         return (FunctionCode)30;
      case 2060:
         return (FunctionCode)31;
      case 2061:
         return (FunctionCode)32;
      case 2062:
         return (FunctionCode)33;
      case 2063:
         return (FunctionCode)36;
      case 2064:
         return (FunctionCode)40;
      case 2065:
         return (FunctionCode)84;
      case 2066:
         return (FunctionCode)85;
      case 2067:
         return (FunctionCode)86;
      case 2068:
         return (FunctionCode)87;
      case 2069:
         return (FunctionCode)88;
      case 2070:
         return (FunctionCode)121;
      case 2071:
         return (FunctionCode)176;
      case 2072:
         return (FunctionCode)177;
      case 2073:
         return (FunctionCode)178;
      case 2074:
         return (FunctionCode)179;
      case 2075:
         return (FunctionCode)180;
      case 2076:
         return (FunctionCode)181;
      // The default is the same marker as in ToScanCode, so callers can test both methods' results
      // against 188 in the same way.
      default:
         return (FunctionCode)188;
      }
   }
}
