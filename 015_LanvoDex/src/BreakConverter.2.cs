/*
 * Converts between the Break enum and its keywords. The text parser does not compare strings one
 * by one. It lowercases the input, looks it up in a keyword-to-index dictionary, and switches on
 * that index. The dictionary is built on the first text parse and kept in
 * CharacterMaps.BreakKeywords, so later calls reuse it. The token parser works separately and maps
 * token types straight to members.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class BreakConverter : KeywordConverter<Break> {
  public override string Format(Break value) {
    Break @break = value;
    switch (@break) {
      case Break.Auto:
        return "";
      case Break.Always:
        return "";
      case Break.Avoid:
        return "";
      case Break.Left:
        return "";
      case Break.Right:
        return "";
      case Break.Page:
        return "";
      case Break.Column:
        return "";
      case Break.AvoidPage:
        return "";
      case Break.AvoidColumn:
        return "";
      // Reached for any value not matched above, such as an integer cast to Break.
      default:
        string exceptionMessage = "";
        throw new ArgumentException(exceptionMessage);
    }
  }

  /// <summary>
  /// The text goes through two steps: a lookup to an integer index, then a switch from index to
  /// member. The map and the switch must agree on the numbering.
  /// </summary>
  public override bool TryParse(string text, out Break result) {
    string key = text.ToLower();
    Dictionary<string, int> dictionary;
    // Builds the map only on the first call. Later calls take the stored instance from
    // CharacterMaps.BreakKeywords.
    if (CharacterMaps.BreakKeywords != null) {
      dictionary = CharacterMaps.BreakKeywords;
    } else {
      // The capacity of 9 matches the nine entries. Each value is the index that the switch below
      // turns into a member; for example, a key whose value is 5 becomes Break.Page.
      CharacterMaps.BreakKeywords = new Dictionary<string, int>(9) {
        {
          "",
          0
        },
        {
          "",
          1
        },
        {
          "",
          2
        },
        {
          "",
          3
        },
        {
          "",
          4
        },
        {
          "",
          5
        },
        {
          "",
          6
        },
        {
          "",
          7
        },
        {
          "",
          8
        }
      };
      dictionary = CharacterMaps.BreakKeywords;
    }
    int index;
    // A key missing from the map throws ArgumentException rather than returning false, so the
    // method returns true whenever it completes.
    if (!dictionary.TryGetValue(key, out index))
      throw new ArgumentException("");
    // Indices run 0 to 8 in the same order as Format's cases, Auto through AvoidColumn. The
    // default branch runs only if the stored map holds a value outside that range.
    switch (index) {
      case 0:
        result = Break.Auto;
        break;
      case 1:
        result = Break.Always;
        break;
      case 2:
        result = Break.Avoid;
        break;
      case 3:
        result = Break.Left;
        break;
      case 4:
        result = Break.Right;
        break;
      case 5:
        result = Break.Page;
        break;
      case 6:
        result = Break.Column;
        break;
      case 7:
        result = Break.AvoidPage;
        break;
      case 8:
        result = Break.AvoidColumn;
        break;
      default:
        throw new ArgumentException("");
    }
    return true;
  }

  /// <summary>
  /// Nine keyword token types map one to one onto members. Any other token returns false with Auto
  /// as a placeholder. KeywordLeft and KeywordRight are also read by AlignConverter, so the same
  /// token becomes Break.Left here but Align.Left there.
  /// </summary>
  public override bool TryParse(TokenReader reader, out Break result) {
    TokenType type = reader.GetTokenType();
    switch (type) {
      case TokenType.KeywordAlways:
        result = Break.Always;
        return true;
      case TokenType.KeywordAuto:
        result = Break.Auto;
        return true;
      case TokenType.KeywordAvoid:
        result = Break.Avoid;
        return true;
      case TokenType.KeywordColumn:
        result = Break.Column;
        return true;
      case TokenType.KeywordLeft:
        result = Break.Left;
        return true;
      case TokenType.KeywordRight:
        result = Break.Right;
        return true;
      case TokenType.KeywordPage:
        result = Break.Page;
        return true;
      case TokenType.KeywordAvoidPage:
        result = Break.AvoidPage;
        return true;
      case TokenType.KeywordAvoidColumn:
        result = Break.AvoidColumn;
        return true;
      default:
        result = Break.Auto;
        return false;
    }
  }
}
