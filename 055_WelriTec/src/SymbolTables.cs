/*
 * Holds two static lookup tables between int codes and names and a fixed list of four property
 * keys, all built once in the static constructor. GetNameByCode and GetCodeByName read the tables
 * through DictionaryHelper, and ValidateKeys checks a character style's run-property values for
 * those keys against the name table. The private constructor leaves only static use.
 */
using System;
using System.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SymbolTables
{
  private static readonly Hashtable codeToName;
  private static readonly Hashtable nameToCode;
  private static readonly ArrayList checkedPropertyKeys;

  private SymbolTables()
  {
  }

  internal static string GetNameByCode(int code)
  {
    // The cast needs the helper to return a string or null; "Unknown-" is passed in beside the
    // boxed code.
    return (string) DictionaryHelper.ᜀ((IDictionary) SymbolTables.codeToName, (object) code, (object) "Unknown-");
  }

  internal static int GetCodeByName(string name)
  {
    // The unboxing cast throws unless the helper returns a boxed int; 0 goes in as the third
    // argument.
    return (int) DictionaryHelper.ᜀ((IDictionary) SymbolTables.nameToCode, (object) name, (object) 0);
  }

  internal static bool ValidateKeys(CharacterStyle2 style)
  {
    // Returns true at the first entry whose run properties have a checked key (per kjd) whose ᜐ
    // value gets null from the helper on nameToCode; it returns false if none does, including for
    // a style with no entries.
    foreach (ConditionalFormattingCode key in (IEnumerable) style.ᜄ().Keys)
    {
      CharacterFormat runPr = style.ᜄ()[key].RunPr;
      if (runPr == null)
        continue;
      foreach (int propertyKey in SymbolTables.checkedPropertyKeys)
      {
        if (!runPr.kjd(propertyKey))
          continue;
        if (DictionaryHelper.ᜀ((IDictionary) SymbolTables.nameToCode, runPr.ᜐ(propertyKey)) == null)
          return true;
      }
    }
    return false;
  }

  static SymbolTables()
  {
    // Even slots hold int codes and odd slots their names, 36 pairs for codes 0 to 35; codes 17 to
    // 30 share one name, as do 31 to 35.
    object[] objArray = new object[72];
    objArray[0] = (object) 0;
    objArray[1] = (object) "Undefined";
    objArray[2] = (object) 1;
    objArray[3] = (object) "Decimal";
    objArray[4] = (object) 2;
    objArray[5] = (object) "";
    objArray[6] = (object) 3;
    objArray[7] = (object) "UpperRoman";
    objArray[8] = (object) 4;
    objArray[9] = (object) "LowerRoman";
    objArray[10] = (object) 5;
    objArray[11] = (object) "UpperLetter";
    objArray[12] = (object) 6;
    objArray[13] = (object) "";
    objArray[14] = (object) 7;
    objArray[15] = (object) "Ordinal";
    objArray[16] = (object) 8;
    objArray[17] = (object) "CardinalText";
    objArray[18] = (object) 9;
    objArray[19] = (object) "OrdinalText";
    objArray[20] = (object) 10;
    objArray[21] = (object) "Kanji";
    objArray[22] = (object) 11;
    objArray[23] = (object) "KanjiDigit";
    objArray[24] = (object) 12;
    objArray[25] = (object) "AiueoHalfWidth";
    objArray[26] = (object) 13;
    objArray[27] = (object) "IrohaHalfWidth";
    objArray[28] = (object) 14;
    objArray[29] = (object) "Arabic";
    objArray[30] = (object) 15;
    objArray[31] = (object) "Hex";
    objArray[32] = (object) 16;
    objArray[33] = (object) "Custom";
    objArray[34] = (object) 17;
    objArray[35] = (object) "KanjiTraditional2";
    objArray[36] = (object) 18;
    objArray[37] = (object) "KanjiTraditional2";
    objArray[38] = (object) 19;
    objArray[39] = (object) "KanjiTraditional2";
    objArray[40] = (object) 20;
    objArray[41] = (object) "KanjiTraditional2";
    objArray[42] = (object) 21;
    objArray[43] = (object) "KanjiTraditional2";
    objArray[44] = (object) 22;
    objArray[45] = (object) "KanjiTraditional2";
    objArray[46] = (object) 23;
    objArray[47] = (object) "KanjiTraditional2";
    objArray[48] = (object) 24;
    objArray[49] = (object) "KanjiTraditional2";
    objArray[50] = (object) 25;
    objArray[51] = (object) "KanjiTraditional2";
    objArray[52] = (object) 26;
    objArray[53] = (object) "KanjiTraditional2";
    objArray[54] = (object) 27;
    objArray[55] = (object) "KanjiTraditional2";
    objArray[56] = (object) 28;
    objArray[57] = (object) "KanjiTraditional2";
    objArray[58] = (object) 29;
    objArray[59] = (object) "KanjiTraditional2";
    objArray[60] = (object) 30;
    objArray[61] = (object) "KanjiTraditional2";
    objArray[62] = (object) 31;
    objArray[63] = (object) "MandKorGolZen";
    objArray[64] = (object) 32;
    objArray[65] = (object) "MandKorGolZen";
    objArray[66] = (object) 33;
    objArray[67] = (object) "MandKorGolZen";
    objArray[68] = (object) 34;
    objArray[69] = (object) "MandKorGolZen";
    objArray[70] = (object) 35;
    objArray[71] = (object) "MandKorGolZen";
    // Both Hashtables are created here and assigned to the static fields before the helper
    // receives them with the pair array.
    DictionaryHelper.ᜁ(objArray, (IDictionary) (codeToName = new Hashtable()), (IDictionary) (nameToCode = new Hashtable()));
    // The ArrayList boxes the four keys from the int array, and ValidateKeys tests them in this
    // order.
    checkedPropertyKeys = new ArrayList((ICollection) new int[4]
    {
      230,
      270,
      235,
      240
    });
  }
}
