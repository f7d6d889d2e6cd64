/*
 * Defines typed CSS property classes, each pairing a PropertyType with a value object. Every class
 * has three constructors: one from a parsed component value plus its original token list, one from
 * a ready value, and a private parameterless one that CreateInstance uses so the base class can
 * build an empty copy of the right subclass. Classes that override ParseInternal turn the original
 * tokens into their value type, either through a CssTokenReader or by handing the tokens to a
 * value constructor. The enum-based classes derive from EnumProperty and define no parsing here.
 * Each Initial getter builds a fresh instance holding the property's default value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Drawing;

/// <summary>
/// Holds a marquee loop count as a ColumnWidthValue, accepting either a non-negative integer or the
/// infinite keyword.
/// </summary>
internal class MarqueeLoopProperty : CssProperty<ColumnWidthValue> {
  internal MarqueeLoopProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.MarqueeLoop, val, orig) {
    ;
  }
  
  internal MarqueeLoopProperty(ColumnWidthValue val) : base(PropertyType.MarqueeLoop, val) {
    ;
  }
  
  MarqueeLoopProperty()
    : base() {
  }

  /// <summary>
  /// Inspects the reader's current token. An integer is parsed and kept when it is non-negative,
  /// the infinite keyword becomes a positive-infinity number, and any other token type throws.
  /// </summary>
  internal override ColumnWidthValue ParseInternal(IList<ComponentValue2> orig)
  {
    var parser = new CssTokenReader(Expression, orig);
    switch (parser.Token.Type)
    {
      case TokenType.Integer:
        var integer = new NumberParser(true).Parse(parser.Token);
        
        // A negative count leaves the switch through break and reaches the throw after it, so -1
        // is rejected while 0 or 3 is returned.
        if (integer.Value < 0.0f)
        {
          break;
        }
      return new ColumnWidthValue(parser.Token,integer);
      case TokenType.KeywordInfinite:
        // Infinity is stored as a unitless CssAngle, which gives it the same numeric shape as the
        // integer case.
        return new ColumnWidthValue(parser.Token,new CssAngle(float.PositiveInfinity, CssUnitType.Number));
      default:
        throw new CssParseException(parser.Token);
    }
    // Only the negative-integer break reaches this line; every other path returns or throws inside
    // the switch.
    throw new CssParseException(parser.Token);
  }
    /// <summary>
    /// Supplies a blank instance of this subclass, built with the private parameterless
    /// constructor.
    /// </summary>
    protected override CssProperty<ColumnWidthValue> CreateInstance() {
      return new MarqueeLoopProperty();
    }
    /// <summary>
    /// Each access constructs a new property holding ColumnWidthValue.Default instead of sharing
    /// one instance; the Initial getters below follow the same pattern.
    /// </summary>
    public static MarqueeLoopProperty Initial
    {
        get { return new MarqueeLoopProperty(ColumnWidthValue.Default); }
    }
}

/// <summary>
/// Has no ParseInternal override, so the length is parsed by the inherited implementation; the
/// initial value is auto.
/// </summary>
internal class LeftProperty : CssProperty<LengthValue> {
  internal LeftProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.Left, val, orig) {
    ;
  }
  
  internal LeftProperty(LengthValue val) : base(PropertyType.Left, val) {
    ;
  }
  
  LeftProperty()
    : base() {
  }

    protected override CssProperty<LengthValue> CreateInstance() {
      return new LeftProperty();
    }
    public static LeftProperty Initial
    {
        get { return new LeftProperty(LengthValue.Auto); }
    }
}

/// <summary>
/// Enum-valued property whose token conversion is inherited from EnumProperty; its initial value is
/// Normal.
/// </summary>
internal class FontVariantPositionProperty : EnumProperty<FontVariantPosition> {
  internal FontVariantPositionProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.FontVariantPosition, val, orig) {
    ;
  }
  
  internal FontVariantPositionProperty(FontVariantPosition val) : base(PropertyType.FontVariantPosition, val) {
    ;
  }
  
  FontVariantPositionProperty()
    : base() {
  }

    /// <summary>
    /// The return type wraps the enum in CssValue2 because that is the value type EnumProperty
    /// stores.
    /// </summary>
    protected override CssProperty<CssValue2<FontVariantPosition>> CreateInstance() {
      return new FontVariantPositionProperty();
    }
    public static FontVariantPositionProperty Initial
    {
        get { return new FontVariantPositionProperty(FontVariantPosition.Normal); }
    }
}

internal class FlexShrinkProperty : CssProperty<ColumnWidthValue> {
  internal FlexShrinkProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.FlexShrink, val, orig) {
    ;
  }
  
  internal FlexShrinkProperty(ColumnWidthValue val) : base(PropertyType.FlexShrink, val) {
    ;
  }
  
  FlexShrinkProperty()
    : base() {
  }

  /// <summary>
  /// Advances to the first token, wraps it as a ColumnWidthValue and rejects a negative Number, so
  /// 0 or 2 pass while -0.5 throws a CssParseException.
  /// </summary>
  internal override ColumnWidthValue ParseInternal(IList<ComponentValue2> orig)
  {
    var parser = new CssTokenReader(Expression, orig);
    parser.Next();
    var val = new ColumnWidthValue(parser.Token);
    if (val.Number.Value < 0.0f)
    {
      throw new CssParseException(parser.Token);
    }
    return val;
  }
    protected override CssProperty<ColumnWidthValue> CreateInstance() {
      return new FlexShrinkProperty();
    }
    public static FlexShrinkProperty Initial
    {
        get { return new FlexShrinkProperty(ColumnWidthValue.Default); }
    }
}

internal class DropInitialAfterAdjustProperty : CssProperty<DropAfterAdjustTerm> {
  internal DropInitialAfterAdjustProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.DropInitialAfterAdjust, val, orig) {
    ;
  }
  
  internal DropInitialAfterAdjustProperty(DropAfterAdjustTerm val) : base(PropertyType.DropInitialAfterAdjust, val) {
    ;
  }
  
  DropInitialAfterAdjustProperty()
    : base() {
  }

    /// <summary>
    /// Advances once and hands that single token to DropAfterAdjustTerm; this method performs no
    /// range or keyword check of its own.
    /// </summary>
    internal override DropAfterAdjustTerm ParseInternal(IList<ComponentValue2> orig)
  {
    var parser = new CssTokenReader(Expression, orig);
    parser.Next();
    return new DropAfterAdjustTerm(parser.Token);
  }
    protected override CssProperty<DropAfterAdjustTerm> CreateInstance() {
      return new DropInitialAfterAdjustProperty();
    }
    public static DropInitialAfterAdjustProperty Initial
    {
        get { return new DropInitialAfterAdjustProperty(DropAfterAdjustTerm.Baseline); }
    }
}

internal class CropProperty : CssProperty<CropTerm> {
  internal CropProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.Crop, val, orig) {
    ;
  }
  
  internal CropProperty(CropTerm val) : base(PropertyType.Crop, val) {
    ;
  }
  
  CropProperty()
    : base() {
  }

    /// <summary>
    /// Same single-token pattern: the first token after advancing becomes a CropTerm, and any
    /// validation is left to that constructor.
    /// </summary>
    internal override CropTerm ParseInternal(IList<ComponentValue2> orig)
  {
    var parser = new CssTokenReader(Expression, orig);
    parser.Next();
    return new CropTerm(parser.Token);
  }
    protected override CssProperty<CropTerm> CreateInstance() {
      return new CropProperty();
    }
    public static CropProperty Initial
    {
        get { return new CropProperty(CropTerm.Auto); }
    }
}

internal class ColumnGapProperty : CssProperty<ColumnGapTerm> {
  internal ColumnGapProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.ColumnGap, val, orig) {
    ;
  }
  
  internal ColumnGapProperty(ColumnGapTerm val) : base(PropertyType.ColumnGap, val) {
    ;
  }
  
  ColumnGapProperty()
    : base() {
  }

    /// <summary>
    /// Advances once and wraps the token in a ColumnGapTerm; a property with no override here would
    /// use the inherited parsing instead.
    /// </summary>
    internal override ColumnGapTerm ParseInternal(IList<ComponentValue2> orig)
  {
    var parser = new CssTokenReader(Expression, orig);
    parser.Next();
    return new ColumnGapTerm(parser.Token);
  }
    protected override CssProperty<ColumnGapTerm> CreateInstance() {
      return new ColumnGapProperty();
    }
    public static ColumnGapProperty Initial
    {
        get { return new ColumnGapProperty(ColumnGapTerm.Normal); }
    }
}

/// <summary>
/// Enum property whose initial value is Balance.
/// </summary>
internal class ColumnFillProperty : EnumProperty<ColumnFill> {
  internal ColumnFillProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.ColumnFill, val, orig) {
    ;
  }
  
  internal ColumnFillProperty(ColumnFill val) : base(PropertyType.ColumnFill, val) {
    ;
  }
  
  ColumnFillProperty()
    : base() {
  }

    protected override CssProperty<CssValue2<ColumnFill>> CreateInstance() {
      return new ColumnFillProperty();
    }
    public static ColumnFillProperty Initial
    {
        get { return new ColumnFillProperty(ColumnFill.Balance); }
    }
}

/// <summary>
/// Enum property whose initial value is None.
/// </summary>
internal class ClearProperty : EnumProperty<ClearType> {
  internal ClearProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.Clear, val, orig) {
    ;
  }
  
  internal ClearProperty(ClearType val) : base(PropertyType.Clear, val) {
    ;
  }
  
  ClearProperty()
    : base() {
  }

    protected override CssProperty<CssValue2<ClearType>> CreateInstance() {
      return new ClearProperty();
    }
    public static ClearProperty Initial
    {
        get { return new ClearProperty(ClearType.None); }
    }
}

/// <summary>
/// Enum property whose initial value is ContentBox.
/// </summary>
internal class BoxSizingProperty : EnumProperty<BoxSizing> {
  internal BoxSizingProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.BoxSizing, val, orig) {
    ;
  }
  
  internal BoxSizingProperty(BoxSizing val) : base(PropertyType.BoxSizing, val) {
    ;
  }
  
  BoxSizingProperty()
    : base() {
  }

    protected override CssProperty<CssValue2<BoxSizing>> CreateInstance() {
      return new BoxSizingProperty();
    }
    public static BoxSizingProperty Initial
    {
        get { return new BoxSizingProperty(BoxSizing.ContentBox); }
    }
}

/// <summary>
/// Stores a ColorPropertyValue. The Color and ColorValue2 constructors wrap their argument with
/// ComponentValue2.Empty as its source token, since no token was parsed for them.
/// </summary>
internal class BorderTopColorProperty : CssProperty<ColorPropertyValue> {
  internal BorderTopColorProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.BorderTopColor, val, orig) {
    ;
  }
  
  internal BorderTopColorProperty(Color val) : base(PropertyType.BorderTopColor, new ColorPropertyValue(ComponentValue2.Empty, val)) {
    ;
  }
  
  internal BorderTopColorProperty(ColorValue2 val) : base(PropertyType.BorderTopColor, new ColorPropertyValue(ComponentValue2.Empty, val)) {
    ;
  }
  
  BorderTopColorProperty()
    : base() {
  }

  /// <summary>
  /// Unlike the public Initial getters elsewhere, this one is internal, and its value comes from a
  /// default-constructed ColorValue2.
  /// </summary>
  internal static BorderTopColorProperty Initial
  {
    get { return new BorderTopColorProperty(new ColorValue2()); }
  }
    protected override CssProperty<ColorPropertyValue> CreateInstance() {
      return new BorderTopColorProperty();
    }
}

internal class AnimationTimingFunctionProperty : CssProperty<TimingFunction> {
  internal AnimationTimingFunctionProperty(ComponentValue2 val, IList<ComponentValue2> orig) : base(PropertyType.AnimationTimingFunction, val, orig) {
    ;
  }
  
  AnimationTimingFunctionProperty()
    : base() {
  }

  internal AnimationTimingFunctionProperty(TimingFunction val) : base(PropertyType.AnimationTimingFunction, val) {
    ;
  }

  /// <summary>
  /// Skips the token reader entirely and passes the whole original token list to TimingFunction, so
  /// a value made of several tokens reaches it intact.
  /// </summary>
  internal override TimingFunction ParseInternal(IList<ComponentValue2> orig)
  {
    return new TimingFunction(orig);
  }
    protected override CssProperty<TimingFunction> CreateInstance() {
      return new AnimationTimingFunctionProperty();
    }
    /// <summary>
    /// Initial value is the Ease timing function.
    /// </summary>
    public static AnimationTimingFunctionProperty Initial
    {
        get { return new AnimationTimingFunctionProperty(TimingFunction.Ease); }
    }
}
