/// <summary>
/// Grid row sizing property holding a NumberValue. CreateValue reads the tokens with
/// CssValueParser.ParseNumber, passing the property token for error reporting. The value
/// constructor is private and is used here only by CreateDefault, which pairs an empty
/// ComponentValue with AutoIndex.CreateDefault. CreateEmpty returns a blank instance.
/// </summary>
internal class GridRowSizingProperty : CssProperty<NumberValue>
{
    internal GridRowSizingProperty(ComponentValue token, global::System.Collections.Generic.IList<ComponentValue> tokens)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, token, tokens)
    {
    }

    private GridRowSizingProperty(NumberValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, value)
    {
    }

    private GridRowSizingProperty()
    {
    }

    internal override NumberValue CreateValue(global::System.Collections.Generic.IList<ComponentValue> tokens)
    {
      CssValueParser parser = new CssValueParser(this.GetToken(), tokens);
      return new NumberValue(parser.ParseNumber());
    }

    protected override CssProperty<NumberValue> CreateEmpty()
    {
      return new GridRowSizingProperty();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static GridRowSizingProperty CreateDefault()
    {
      return new GridRowSizingProperty(new NumberValue(ComponentValue.CreateEmpty(), AutoIndex.CreateDefault()));
    }
}
