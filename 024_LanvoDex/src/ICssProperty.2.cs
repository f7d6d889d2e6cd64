/// <summary>
/// Describes one CSS property by its type, name, current value and definition.
/// </summary>
interface ICssProperty
{
  LanvoDex.General.Paper.Css.Model.PropertyType PropertyType { get; }
  string Name { get; }
  PropertyValue Content { get; }
  PropertyDefinition Definition { get; }
}
