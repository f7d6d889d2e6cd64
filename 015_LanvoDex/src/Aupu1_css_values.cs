using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS8073
#pragma warning disable CA1063
#pragma warning disable CA1416
#pragma warning disable CA1822
#pragma warning disable CA1861
#pragma warning disable CA2243
#pragma warning disable BC42375

#if LANVODEX_015_AUPU1_RESTAFTER_COPY
// Out: the compiled RestAfterProperty is 015 RestAfterProperty.cs (CssPropertyValue<LengthProperty2>; the rest length).
 internal class RestAfterProperty : ValueProperty<CssValue2>
 {
  private RestAfterProperty()
  {
  }

  internal RestAfterProperty(TokenReader token, IList<TokenReader> tokens)
  :base(PropertyType.RestAfter, token, tokens)
  {
  }

  internal RestAfterProperty(CssValue2 value)
  :base(PropertyType.RestAfter, value)
  {
  }

  internal override CssValue2 Parse(IList<TokenReader> tokens)
  {
   PropertyValueParser parser = new PropertyValueParser(GetPropertyType(), tokens);
   parser.Parse();
   return new CssValue2(parser.Value());
  }

  protected override ValueProperty<CssValue2> CreateInstance()
  {
   return new RestAfterProperty();
  }

  public static RestAfterProperty Initial()
  {
   return new RestAfterProperty(CssValue2.Initial());
  }
 }

#endif
#if LANVODEX_015_AUPU1_LINESTACKINGRUBYPROPERTY_COPY
 internal class LineStackingRubyProperty : CssEnumProperty<LineStackingRuby>
 {
  private LineStackingRubyProperty()
  {
  }

  internal LineStackingRubyProperty(TokenReader token, IList<TokenReader> tokens)
  :base(PropertyType.LineStackingRuby, token, tokens)
  {
  }

  internal LineStackingRubyProperty(LineStackingRuby value)
  :base(PropertyType.LineStackingRuby, value)
  {
  }

  protected override ValueProperty<CssValue3<LineStackingRuby>> CreateInstance()
  {
   return new LineStackingRubyProperty();
  }

  public static LineStackingRubyProperty Initial()
  {
   return new LineStackingRubyProperty(LineStackingRuby.ExcludeRuby);
  }
 }
#endif

#if LANVODEX_015_AUPU1_LINEBREAKPROPERTY_COPY
 internal class LineBreakProperty : CssEnumProperty<LineBreak>
 {
  private LineBreakProperty()
  {
  }

  internal LineBreakProperty(TokenReader token, IList<TokenReader> tokens)
  :base(PropertyType.LineBreak, token, tokens)
  {
  }

  internal LineBreakProperty(LineBreak value)
  :base(PropertyType.LineBreak, value)
  {
  }

  protected override ValueProperty<CssValue3<LineBreak>> CreateInstance()
  {
   return new LineBreakProperty();
  }

  public static LineBreakProperty Initial()
  {
   return new LineBreakProperty(LineBreak.Auto);
  }
 }
#endif

#if LANVODEX_015_AUPU1_FLEXWRAPPROPERTY_COPY
 internal class FlexWrapProperty : CssEnumProperty<FlexWrap>
 {
  private FlexWrapProperty()
  {
  }

  internal FlexWrapProperty(TokenReader token, IList<TokenReader> tokens)
  :base(PropertyType.FlexWrap, token, tokens)
  {
  }

  internal FlexWrapProperty(FlexWrap value)
  :base(PropertyType.FlexWrap, value)
  {
  }

  protected override ValueProperty<CssValue3<FlexWrap>> CreateInstance()
  {
   return new FlexWrapProperty();
  }

  public static FlexWrapProperty Initial()
  {
   return new FlexWrapProperty(FlexWrap.Nowrap);
  }
 }
#endif

 internal class CursorProperty : ValueProperty<CursorValue>
 {
  private CursorProperty()
  {
  }

  internal CursorProperty(TokenReader token, IList<TokenReader> tokens)
  :base(PropertyType.Cursor, token, tokens)
  {
  }

  internal CursorProperty(CursorValue value)
  :base(PropertyType.Cursor, value)
  {
  }

  internal override CursorValue Parse(IList<TokenReader> tokens)
  {
   if (tokens.Count == 0)
   {
    throw new ParseException(GetPropertyType());
   }
   TokenReader token = tokens[0];
   LanvoDex.General.Paper.Css.Model.CursorType value = CursorType.Auto;
   if (!CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.CursorType>().TryParse(token, out value))
   {
    throw new ParseException(GetPropertyType());
   }
   if (value != CursorType.Url)
   {
    PropertyValueParser parser = new PropertyValueParser(GetPropertyType(), tokens);
    Inherit(parser.ParsedProperty());
    return new CursorValue(token, value);
   }
   string url;
   if (new UrlParser().TryParse(token, out url))
   {
    return new CursorValue(token, url);
   }
   throw new ParseException(GetPropertyType());
  }

  protected override ValueProperty<CursorValue> CreateInstance()
  {
   return new CursorProperty();
  }

  public static CursorProperty Initial()
  {
   return new CursorProperty(CursorValue.Default());
  }
 }

 internal class TargetProperties : CssPropertyContainer
 {
  public TargetNameValue TargetName()
  {
   return GetProperty<ParentValue>(PropertyType.TargetName, ParentValue.Initial()).Value();
  }

  public TargetNew TargetNew()
  {
   return GetProperty<TargetNewProperty>(PropertyType.TargetNew, TargetNewProperty.Initial()).Value().Keyword();
  }

  public TargetPosition TargetPosition()
  {
   return GetProperty<TargetPositionProperty>(PropertyType.TargetPosition, TargetPositionProperty.CreateAbove()).Value().Keyword();
  }

  internal TargetProperties(PseudoElementStyle style)
  :base(style)
  {
  }
 }

 internal class FalseOperator : OperatorBase, IOperator
 {
  public override void Execute(Stack<object> stack)
  {
   stack.Push(false);
  }

  void IOperator.Restore(Stack<object> stack)
  {
   ((OperatorBase)this).Execute(stack);
  }
 }
