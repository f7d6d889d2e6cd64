/*
 * Typed read access to bookmark style properties. Each getter fetches its property through
 * GetProperty with a PropertyType key and the property class's static method. It then unwraps the
 * result with jsd(), and with jtm() or jsh() where a more specific type is returned.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkProperties : StyleRuleBase
{
  internal BookmarkProperties(StyleContext context)
    : base(context)
  {
  }

  [SpecialName]
  public BookmarkLevelValue BookmarkLevel()
  {
    return this.GetProperty<BookmarkLevelProperty>(PropertyType.BookmarkLevel, BookmarkLevelProperty.xfn()).jsd().jtm();
  }

  [SpecialName]
  public BookmarkState BookmarkState()
  {
    return this.GetProperty<BookmarkStateProperty>(PropertyType.BookmarkState, BookmarkStateProperty.ablf()).jsd().jsh();
  }

  [SpecialName]
  public ComputedValue BookmarkTarget()
  {
    return this.GetProperty<BookmarkTargetProperty>(PropertyType.BookmarkTarget, BookmarkTargetProperty.anli()).jsd();
  }

  [SpecialName]
  public BookmarkLabelValue BookmarkLabel()
  {
    return this.GetProperty<BookmarkLabelProperty>(PropertyType.BookmarkLabel, BookmarkLabelProperty.ablg()).jsd();
  }
}
