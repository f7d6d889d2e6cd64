/*
 * Holds a document context for pattern nodes. The constructor rejects a context whose akrb() is
 * null. The overridden lookup delegates to FindMatch and rethrows any failure as
 * FontParseException.
 */
using System; 

using LanvoDex.Actions;

internal abstract class ContainerBase : PatternNode
{
  private DocumentContext context;

  protected ContainerBase(DocumentContext context, ContainerBase parent)
    : base(parent, context.akrb())
  {
    int a = 0;
    this.context = context;
    // This check runs after the base constructor has already received the same akrb() value.
    if (context.akrb() == null)
      throw new FontParseException(string.Format(PdfNamedAction.b("8×¥Å_EãL\"ÀU9\x00C0X\x0095¸ \x00E5\x0098lSí6&_HY}Â\x00B3¬@Ç", a), (object) this.GetType().Name));
  }

  public DocumentContext Context
  {
    get
    {
      return this.context;
    }
  }

  public override void __n0e17daca5f3e175f448bacac(int index, out int result)
  {
    int b = 14;
    try
    {
      this.FindMatch(index, out result);
    }
    catch (Exception ex)
    {
      // The message adds the concrete type name and the node's label, and keeps the original
      // exception as inner.
      throw new FontParseException(string.Format(PdfNamedAction.b("8×¥Å_EãL\"ÀU9\x00C0X\x0095¸ \x00E5\x0098lSí6&_HY}Â\x00B3¬@Ç0¦½Å\x00E0_\x00E8HÌ®U?ÕXÈ¬ÿå\x0082lL°6|_@Y8zÂ\v¿J½", b), (object) (this.GetType().Name + new LabelRenderer().GetLabel(this))), ex);
    }
  }
}
