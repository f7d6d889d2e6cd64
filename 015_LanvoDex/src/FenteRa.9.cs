/*
 * Converts CSS property values between enum members, text and parser tokens, and filters elements
 * by their display value. Each converter pairs one enum with three operations. Format turns a
 * member into its text. The string TryParse lowercases its input and compares it, in order,
 * against one text per member. The token TryParse maps the token type taken from a TokenReader
 * onto a member. On a miss the token path returns false with a fallback member, while the string
 * path throws ArgumentException. DisplayFilter holds a fixed set of Display values and accepts an
 * element whose computed display is among them.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Element filter that passes an element only when its computed display value is one of the values
/// given at construction.
/// </summary>
internal class DisplayFilter : FilterBase, spr᪵<ElementNode2> {
  private readonly List<Display> displays;

  /// <summary>
  /// The List constructor copies the params array, so later changes to the caller's array do not
  /// reach the filter; with no arguments the list is empty and Accepts returns false for every
  /// element.
  /// </summary>
  public DisplayFilter(params Display[] displayValues) {
    displays = new List<Display>(displayValues);
  }

  public override bool Accepts(ElementNode2 element) {
    // The owner must be a ComputedStyle: for any other type the as cast yields null and the next
    // line throws NullReferenceException.
    ComputedStyle style = element.OwnerDocument() as ComputedStyle;
    // Contains uses the default equality for Display, so passing the same value twice to the
    // constructor changes nothing.
    return displays.Contains(style.DisplayValue().ᜃ());
  }
}

internal class VisibilityConverter : sprᴊ<Visibility> {
  public override string Format(Visibility value) {
    const int key = 16;
    switch (value) {
      case Visibility.Visible:
        return PdfNamedAction.b(@"", key);
      case Visibility.Hidden:
        return PdfNamedAction.b(@"", key);
      case Visibility.Collapse:
        return PdfNamedAction.b(@"", key);
      // Values outside the three named members, such as a cast integer, land here and throw rather
      // than returning text.
      default:
        throw new ArgumentException(PdfNamedAction.b(@"", key));
    }
  }

  public override bool TryParse(string value, out Visibility result) {
    const int key = 3;
    // Lowercasing first lets mixed-case input match the same member as lowercase input. A null
    // value throws NullReferenceException here, before any comparison.
    string s = value.ToLower();
    // The checks run top to bottom and the first equal text decides the result.
    if (s == PdfNamedAction.b(@"", key)) {
      result = Visibility.Hidden;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = Visibility.Collapse;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = Visibility.Visible;
      return true;
    }
    // When no text matches, this overload throws instead of returning false, so result is never
    // assigned on this path.
    throw new ArgumentException(PdfNamedAction.b(@"", key));
  }

  public override bool TryParse(TokenReader reader, out Visibility result) {
    // Only the token type is used; the member is chosen by a switch on it.
    TokenType token = reader.ᜅ();
    switch (token) {
      case TokenType.KeywordCollapse:
        result = Visibility.Collapse;
        return true;
      case TokenType.KeywordHidden:
        result = Visibility.Hidden;
        return true;
      case TokenType.KeywordVisible:
        result = Visibility.Visible;
        return true;
      default:
        // A member must still be assigned to the out parameter, so Visible is used as a fallback;
        // callers should rely on the false return, not on result.
        result = Visibility.Visible;
        return false;
    }
  }
}

internal class UnicodeBidiConverter : sprᴊ<UnicodeBidi> {
  public override string Format(UnicodeBidi value) {
    const int key = 5;
    switch (value) {
      case UnicodeBidi.Normal:
        return PdfNamedAction.b(@"", key);
      case UnicodeBidi.Embed:
        return PdfNamedAction.b(@"", key);
      case UnicodeBidi.BidiOverride:
        return PdfNamedAction.b(@"", key);
      default:
        // Any UnicodeBidi value other than the three named members throws here.
        throw new ArgumentException(PdfNamedAction.b(@"", key));
    }
  }

  public override bool TryParse(TokenReader reader, out UnicodeBidi result) {
    TokenType token = reader.ᜅ();
    switch (token) {
      case TokenType.KeywordNormal:
        result = UnicodeBidi.Normal;
        return true;
      case TokenType.KeywordEmbed:
        result = UnicodeBidi.Embed;
        return true;
      case TokenType.KeywordBidiOverride:
        result = UnicodeBidi.BidiOverride;
        return true;
      default:
        // Normal is only a fallback to satisfy the out parameter; the false return marks the miss.
        result = UnicodeBidi.Normal;
        return false;
    }
  }

  public override bool TryParse(string value, out UnicodeBidi result) {
    const int key = 8;
    // As in the other converters, input is lowercased before comparing, and a null value throws at
    // this call.
    string s = value.ToLower();
    if (s == PdfNamedAction.b(@"", key)) {
      result = UnicodeBidi.Normal;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = UnicodeBidi.Embed;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = UnicodeBidi.BidiOverride;
      return true;
    }
    throw new ArgumentException(PdfNamedAction.b(@"", key));
  }
}

internal class TextUnderlinePositionConverter : sprᴊ<TextUnderlinePosition> {
  public override string Format(TextUnderlinePosition value) {
    const int key = 18;
    switch (value) {
      case TextUnderlinePosition.Auto:
        return PdfNamedAction.b(@"", key);
      case TextUnderlinePosition.Alphabetic:
        return PdfNamedAction.b(@"", key);
      case TextUnderlinePosition.Below:
        return PdfNamedAction.b(@"", key);
      case TextUnderlinePosition.Left:
        return PdfNamedAction.b(@"", key);
      case TextUnderlinePosition.Right:
        return PdfNamedAction.b(@"", key);
      default:
        // Reached only for values outside the five named members.
        throw new ArgumentException(PdfNamedAction.b(@"", key));
    }
  }

  public override bool TryParse(string value, out TextUnderlinePosition result) {
    const int key = 15;
    string s = value.ToLower();
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextUnderlinePosition.Auto;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextUnderlinePosition.Alphabetic;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextUnderlinePosition.Below;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextUnderlinePosition.Left;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextUnderlinePosition.Right;
      return true;
    }
    throw new ArgumentException(PdfNamedAction.b(@"", key));
  }

  public override bool TryParse(TokenReader reader, out TextUnderlinePosition result) {
    TokenType token = reader.ᜅ();
    // Each token type maps to exactly one member, so the order of the cases does not affect the
    // result.
    switch (token) {
      case TokenType.KeywordLeft:
        result = TextUnderlinePosition.Left;
        return true;
      case TokenType.KeywordRight:
        result = TextUnderlinePosition.Right;
        return true;
      case TokenType.KeywordAuto:
        result = TextUnderlinePosition.Auto;
        return true;
      case TokenType.KeywordBelow:
        result = TextUnderlinePosition.Below;
        return true;
      case TokenType.KeywordAlphabetic:
        result = TextUnderlinePosition.Alphabetic;
        return true;
      default:
        // On an unknown token result falls back to Auto and the method returns false.
        result = TextUnderlinePosition.Auto;
        return false;
    }
  }
}

internal class TextOrientationConverter : sprᴊ<TextOrientation> {
  public override string Format(TextOrientation value) {
    const int key = 15;
    switch (value) {
      case TextOrientation.MixedRight:
        return PdfNamedAction.b(@"", key);
      case TextOrientation.Upright:
        return PdfNamedAction.b(@"", key);
      case TextOrientation.SidewaysRight:
        return PdfNamedAction.b(@"", key);
      case TextOrientation.SidewaysLeft:
        return PdfNamedAction.b(@"", key);
      case TextOrientation.Sideways:
        return PdfNamedAction.b(@"", key);
      case TextOrientation.UseGlyphOrientation:
        return PdfNamedAction.b(@"", key);
      default:
        // Any value beyond the six named TextOrientation members throws.
        throw new ArgumentException(PdfNamedAction.b(@"", key));
    }
  }

  public override bool TryParse(string value, out TextOrientation result) {
    const int key = 2;
    // Six texts are tried in order after lowercasing; with no match the method throws at the end
    // rather than returning false.
    string s = value.ToLower();
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.MixedRight;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.Upright;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.SidewaysRight;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.SidewaysLeft;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.Sideways;
      return true;
    }
    if (s == PdfNamedAction.b(@"", key)) {
      result = TextOrientation.UseGlyphOrientation;
      return true;
    }
    throw new ArgumentException(PdfNamedAction.b(@"", key));
  }

  public override bool TryParse(TokenReader reader, out TextOrientation result) {
    TokenType token = reader.ᜅ();
    switch (token) {
      case TokenType.KeywordMixedRight:
        result = TextOrientation.MixedRight;
        return true;
      case TokenType.KeywordUpright:
        result = TextOrientation.Upright;
        return true;
      case TokenType.KeywordSidewaysRight:
        result = TextOrientation.SidewaysRight;
        return true;
      case TokenType.KeywordSidewaysLeft:
        result = TextOrientation.SidewaysLeft;
        return true;
      case TokenType.KeywordSideways:
        result = TextOrientation.Sideways;
        return true;
      case TokenType.KeywordUseGlyphOrientation:
        result = TextOrientation.UseGlyphOrientation;
        return true;
      default:
        // MixedRight fills the out parameter only because it must be assigned; the false return
        // tells the caller no keyword matched.
        result = TextOrientation.MixedRight;
        return false;
    }
  }
}
