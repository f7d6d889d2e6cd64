/*
 * Collects string entries into a ShapeHolder as ParsedObject values. The constructor fills hpl
 * with one ASCII-encoded byte array and hpk with three, then passes a single StringEntry child to
 * hpz. __n0e17daca5f3e175f448bacac gives each run a fresh container before calling base.hqe.
 * ProcessItem wraps each StringEntry's adea result in a String-typed ParsedObject, adds it to the
 * container's Outline collection and passes every item on to the base handler.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class StringArrayParser : ActionNode, IObjectParser
{
  private ShapeHolder container;

  public StringArrayParser(ActionHost A_0, ActionNode A_1)
      : base(A_0, A_1)
  {
      int stringKey = 13;
      hpl = new byte[1][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)) };
      hpk = new byte[3][]
      {
          Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)),
          Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)),
          Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey))
      };
      hpz(new ActionBase[1] { new StringEntry(A_0, this) });
  }

  [SpecialName]
  public ShapeHolder GetContainer()
  {
      return container;
  }

  [SpecialName]
  public void SetContainer(ShapeHolder A_0)
  {
      container = A_0;
  }

  public override void __n0e17daca5f3e175f448bacac()
  {
      // This discards objects from any earlier run, and it sets the container that ProcessItem
      // writes to.
      container = new ShapeHolder();
      base.hqe();
  }

  protected override void ProcessIndex(int A_0)
  {
      base.hpz(A_0);
  }

  public override void ProcessItem(object A_0)
  {
      StringEntry entry = A_0 as StringEntry;
      // Items of any other type add nothing here but still reach the base call below.
      if (entry != null)
      {
          ParsedObject parsedObject = new ParsedObject();
          parsedObject.SetValue((object)entry.adea());
          parsedObject.SetObjectType(ObjectTypeEnum.String);
          GetContainer().Outline().AddObject(parsedObject);
      }
      base.__n5feceb66ffc86f38d952786c(A_0);
  }
}
