/*
 * A container that, when built, fills fhi with one ASCII byte array and fhh with three, all taken
 * from PdfNamedAction.b called with 7, and registers a single cy child. Items passed to ᜀ(object)
 * that are cy nodes are also recorded as String-typed sprᵣ entries through Owner.ᜀ() before the
 * base class handles them. Reset gives the container a fresh ResourceOwner.
 */
using System.Text;
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
internal class StringResourceContainer : ContainerBase
{
  /// <summary>
  /// Owner is null until Reset or the setter assigns one, so a cy item arriving before that fails
  /// at Owner.ᜀ().
  /// </summary>
  private ResourceOwner owner;

  public StringResourceContainer( DocumentContext context, ContainerBase parent): base( context, parent)
  {
    int num = 7;
    this.fhi = new byte[1][]
    {
      System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
    };
    this.fhh = new byte[3][]
    {
      System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
      System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
      System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
    };
    this.ᜀ( new ChildNode[1]{ new cy( context, this)});
  }

  public ResourceOwner Owner
  {
    get
    {
      return this.owner;
    }
    set
    {
      this.owner = value;
    }
  }

  public override void Reset()
  {
    // The new owner is assigned before base.Reset, so entries recorded after the reset go to it
    // rather than to the previous owner.
    this.owner = new ResourceOwner();
    base.Reset();
  }

  protected override void ᜀ( int value)
  {
    base.ᜀ( value);
  }

  public override void ᜀ( object item)
  {
    // Non-cy items skip the recording and go straight to the base call, which runs for every item.
    cy node = item as cy;
    if (node != null)
    {
      sprᵣ entry = new sprᵣ();
      entry.ᜀ( (object) node.ᜀ());
      entry.ᜀ( ObjectTypeEnum.String);
      this.Owner.ᜀ().ᜀ( entry);
    }
    base.ᜀ( item);
  }
}
