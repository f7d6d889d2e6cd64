/*
 * Reads a sequence of named entries through ReaderHelper and turns them into an ActionBuilder.
 * ReadAction first calls ohn on the given context. It then takes names from obt while oby returns
 * true and looks each one up in a static table that maps names to case numbers 0 to 20. Each case
 * either passes a value read by obu straight into a builder member, or hands ReaderHelper to a
 * lazily created ActionCache. Unknown and null names go to ohp, and apve is called on the builder
 * before it is returned.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NamedActionReader : ActionParserBase
{
  /// <summary>
  /// This table is static, so every instance shares it once it has been built.
  /// </summary>
  private static Dictionary<string, int> actionNames;
  private ActionCache cache;

  public NamedActionReader(IComponentProvider document)
    : base(document)
  {
  }

  private ActionCache Cache
  {
    // The ActionCache is built on first use from ohm(), and later calls reuse it.
    get
    {
      if (this.cache == null)
        this.cache = new ActionCache(this.ohm());
      return this.cache;
    }
  }

  private static Dictionary<string, int> ActionNames
  {
    get
    {
      // The table is built on the first access with 21 entries, the capacity it is given. Each
      // name produced by PdfNamedAction.b maps to the number its switch case handles.
      if (NamedActionReader.actionNames == null)
      {
        Dictionary<string, int> names = new Dictionary<string, int>(21);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 0);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 1);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 2);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 3);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 4);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 5);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 6);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 7);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 8);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 9);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 10);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 11);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 12);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 13);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 14);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 15);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 16);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 17);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 18);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 19);
        names.Add(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 20);
        NamedActionReader.actionNames = names;
      }
      return NamedActionReader.actionNames;
    }
  }

  internal ActionBuilder ReadAction(ActionContext actionDictionary)
  {
    // ohn receives the context before any name is read.
    this.ohn(actionDictionary);
    ActionBuilder destination = new ActionBuilder();
    while (this.ReaderHelper.oby(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12)))
    {
      string name = this.ReaderHelper.obt();
      int val;
      // A null name or one not in the table falls through to ohp, just as an unmatched value
      // would.
      if (name != null && NamedActionReader.ActionNames.TryGetValue(name, out val))
      {
        switch (val)
        {
          case 0:
            destination.apul(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 0));
            break;
          case 1:
            destination.apun(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 0));
            break;
          case 2:
            // Cases 2 through 4 write to the object returned by apva rather than to the builder
            // itself. Case 2 passes a default of 0 to obu, and cases 3 and 4 pass true.
            destination.apva().yen(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), 0));
            break;
          case 3:
            destination.apva().yen(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), true));
            break;
          case 4:
            destination.apva().yem(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), true));
            break;
          case 5:
            destination.apul(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), true));
            break;
          case 6:
            // Here the value obu reads, with an empty-string default, goes through
            // ActionFactory.ampg before it is stored.
            destination.apul(ActionFactory.ampg(this.ReaderHelper.obu(PdfNamedAction.b("ǹȍɑʝ˭ͱϵѹ", 12), "")));
            break;
          // Each pair of names here goes through the same cache call with the same builder member.
          case 7:
          case 8:
            this.Cache.yff(this.ReaderHelper, destination.apur());
            break;
          case 9:
          case 10:
            this.Cache.yff(this.ReaderHelper, destination.apus());
            break;
          case 11:
            this.Cache.yff(this.ReaderHelper, destination.apun());
            break;
          case 12:
            // Cases 12, 14 and 18 store what the cache returns. The cases that take two arguments
            // instead pass a builder member to the cache.
            destination.apul(this.Cache.yfv(this.ReaderHelper));
            break;
          case 13:
            this.Cache.yff(this.ReaderHelper, destination.apva().yep());
            break;
          case 14:
            destination.apul(this.Cache.yfg(this.ReaderHelper));
            break;
          case 15:
            destination.apvb().rbt(this.Cache.yfu(this.ReaderHelper));
            break;
          case 16:
            destination.apva().yem(this.Cache.yfk(this.ReaderHelper));
            break;
          case 17:
            // This is the only case that passes ohl() instead of ReaderHelper to the cache.
            destination.apul(this.Cache.yfi(this.ohl()));
            break;
          case 18:
            destination.apul(this.Cache.yfe(this.ReaderHelper));
            break;
          case 19:
            this.Cache.yfg(this.ReaderHelper, destination.apva().yer());
            break;
          case 20:
            // Case 20 calls oho and does not touch the builder.
            this.oho();
            break;
          default:
            this.ohp();
            break;
        }
      }
      else
        this.ohp();
    }
    // apve runs once, after every name has been handled.
    destination.apve();
    return destination;
  }
}
