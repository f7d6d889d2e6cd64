/*
 * Keeps one StyleParser together with two growable lists, one of drawings and one of style
 * parsers, and returns each list as a new typed array through the PropertyBase overrides.
 */
using System.Collections;

internal class ElementContainer2 : PropertyBase
{
  internal ElementContainer2(string A_0, string A_1)
  {
    this.parser = new StyleParser(A_0, A_1);
    this.parser.Owner = this;
  }

  internal ElementContainer2(string A_0)
  {
    this.parser = new StyleParser(A_0, this);
  }

  internal void AddDrawing(PdfEntry drawing)
  {
    this.drawings.Add(drawing);
  }

  internal void AddParser(StyleParser styleParser)
  {
    this.parsers.Add(styleParser);
  }

  /// <summary>
  /// ArrayList.ToArray copies into a new array of the given type, so every stored drawing must also
  /// be an ActionInfo, just as every stored parser must be a NamedActionItem.
  /// </summary>
  public override ActionInfo[] __n5feceb66ffc86f38d952786c()
  {
    return (ActionInfo[]) this.drawings.ToArray(typeof(ActionInfo));
  }

  public override NamedActionItem[] GetChildren()
  {
    return (NamedActionItem[]) this.parsers.ToArray(typeof(NamedActionItem));
  }

  public static StyleParser Parser(ElementContainer2 container)
  {
    return container.parser;
  }

  private System.Collections.ArrayList drawings = new System.Collections.ArrayList();
  private System.Collections.ArrayList parsers = new System.Collections.ArrayList();
  private StyleParser parser;
}
