/*
 * Converts FontVariantCaps values to text and back, and maps keyword tokens onto the same seven
 * values. Format returns a string from PdfNamedAction.b for each member and throws for anything
 * else. The string TryParse lowers its input and looks it up in the static dictionary
 * SymbolTables.NameIndex30, which it builds on the first call and reuses on later ones. The
 * dictionary yields an index from 0 to 6, and a switch turns that index back into a member. The
 * token TryParse reads only token.Kind.
 */
using System;
using System.Collections.Generic;

internal class FontVariantCapsConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.FontVariantCaps>
{
    public override string Format(
      LanvoDex.General.Paper.Css.Model.FontVariantCaps value)
    {
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase:
          return LanvoDex.Actions.PdfNamedAction.b("", 18);
        default:
          throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
      }
    }

    public override bool TryParse(
      string text,
      out LanvoDex.General.Paper.Css.Model.FontVariantCaps result)
    {
      // The dictionary uses the default case-sensitive string comparer, so lowering here is what
      // makes the lookup case-insensitive. A null text throws before the table is touched.
      string lowered = text.ToLower();
      // The table is filled only while the static field is null, so the seven Add calls run once
      // and the capacity of 7 matches them. Add throws ArgumentException if two keys are equal, so
      // the seven strings must stay distinct.
      if (SymbolTables.NameIndex30 == null)
      {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 0);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 1);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 2);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 3);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 4);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 5);
        dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 6);
        // The field is assigned only after all seven entries are added, so this method never
        // stores a partly filled table in it.
        SymbolTables.NameIndex30 = dictionary;
      }
      int index;
      if (SymbolTables.NameIndex30.TryGetValue(lowered, out index))
      {
        // The indices mirror the Add order above. For example, the string added with 2 yields
        // index 2 and then AllSmallCaps. Adding a member means adding both an entry and a case
        // with the same number.
        switch (index)
        {
          case 0:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
            return true;
          case 1:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
            return true;
          case 2:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
            return true;
          case 3:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
            return true;
          case 4:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
            return true;
          case 5:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
            return true;
          case 6:
            result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
            return true;
        }
      }
      // Reached when the lookup misses or when an index has no case. Either way the method throws
      // rather than returning false.
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public override bool TryParse(
      Token token,
      out LanvoDex.General.Paper.Css.Model.FontVariantCaps result)
    {
      LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
      switch (kind)
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllSmallCaps:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPetiteCaps:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllPetiteCaps:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTitlingCaps:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnicase:
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
          return true;
        default:
          // Normal only fills the out parameter; the false return is what signals a token kind
          // with no match.
          result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
          return false;
      }
    }

    public FontVariantCapsConverter()
    {
    }
}
