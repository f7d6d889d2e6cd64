/*
 * Reads a run of child elements into a ContainerNode2 or a LayoutRenderer by mapping each
 * element's local name to a case index and handing the element to one of four helper components.
 * Both read methods call nkl(reader), then loop while nkj.IsStartElement with a fixed argument is
 * true. Each pass looks the local name up in a static table on SymbolTables that is filled on
 * first use and shared by every instance. Matched indexes pass nkj to Formatter, Target, Handler
 * or Resolver, or call nkm(); null or unmatched names call nkn().
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ActionSlots : ActionBase, IActionWriter
{
    /// <summary>
    /// Each helper field stays null until its property getter first runs or a setter assigns it;
    /// assigning null makes the next get build a fresh default from nkk().
    /// </summary>
    private ITransformer target;
    private HandlerAction handler;
    private IProducer resolver;
    private FormatterAction formatter;

    public ActionSlots(ActionContext context)
        : base(context)
    {
    }

    internal HandlerAction Handler
    {
        get
        {
            if (handler == null)
            {
                handler = new NamedActionBuilder2(nkk());
            }
            return handler;
        }
        set
        {
            handler = value;
        }
    }

    public ITransformer Target
    {
        get
        {
            if (target == null)
            {
                target = new DmlFillParser(nkk());
            }
            return target;
        }
        set
        {
            target = value;
        }
    }

    public FormatterAction Formatter
    {
        get
        {
            if (formatter == null)
            {
                formatter = new ActionBuilder(nkk());
            }
            return formatter;
        }
        set
        {
            formatter = value;
        }
    }

    public IProducer Resolver
    {
        get
        {
            if (resolver == null)
            {
                resolver = new ShapeLineConverter(nkk());
            }
            return resolver;
        }
        set
        {
            resolver = value;
        }
    }

    /// <summary>
    /// Fills node: index 0 adds a child built by Formatter, indexes 1 to 6 set the node's effect
    /// from Target, and 7 to 10 go to nkm(). The loop ends only when the IsStartElement check
    /// fails, so it depends on the called readers, nkm() or nkn() moving nkj forward.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(XmlContentReader reader, ContainerNode2 node)
    {
        // The loop reads only through nkj, never through reader, so nkl(reader) has to run before
        // it.
        nkl(reader);
        while (nkj.IsStartElement(PdfNamedAction.b("", 8)))
        {
            string name = nkj.LocalName();
            int index;
            if (name != null)
            {
                if (SymbolTables.NameIndex94 == null)
                {
                    // Dictionary.Add throws on a repeated key, so the eleven names must be
                    // distinct; the table is assigned to SymbolTables only after every entry is
                    // added.
                    Dictionary<string, int> table = new Dictionary<string, int>(11);
                    table.Add(PdfNamedAction.b("", 8), 0);
                    table.Add(PdfNamedAction.b("", 8), 1);
                    table.Add(PdfNamedAction.b("", 8), 2);
                    table.Add(PdfNamedAction.b("", 8), 3);
                    table.Add(PdfNamedAction.b("", 8), 4);
                    table.Add(PdfNamedAction.b("", 8), 5);
                    table.Add(PdfNamedAction.b("", 8), 6);
                    table.Add(PdfNamedAction.b("", 8), 7);
                    table.Add(PdfNamedAction.b("", 8), 8);
                    table.Add(PdfNamedAction.b("", 8), 9);
                    table.Add(PdfNamedAction.b("", 8), 10);
                    SymbolTables.NameIndex94 = table;
                }
                // A name missing from the table falls through to nkn(), as does a null name.
                if (SymbolTables.NameIndex94.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            node.AddChild(Formatter.__n5feceb66ffc86f38d952786c(nkj));
                            // continue goes back to the loop test and skips the nkn() call below,
                            // which is reached only for null or unknown names.
                            continue;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            node.SetEffect(Target.__n5feceb66ffc86f38d952786c(nkj));
                            continue;
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            nkm();
                            continue;
                    }
                }
            }
            nkn();
        }
    }

    /// <summary>
    /// Fills renderer the same way with its own fifteen-name table: indexes 0 and 2 both set the
    /// layout from Handler, 1 sets the builder from Formatter.BuildShape, 3 to 8 set the effect
    /// from Target, 9 sets options from Resolver, and 10 to 14 go to nkm().
    /// </summary>
    public void ReadState(XmlContentReader reader, LayoutRenderer renderer)
    {
        nkl(reader);
        while (nkj.IsStartElement(PdfNamedAction.b("", 13)))
        {
            string name = nkj.LocalName();
            int index;
            if (name != null)
            {
                if (SymbolTables.NameIndex95 == null)
                {
                    // Capacity 15 matches the fifteen entries; as above, a duplicate name would
                    // make Add throw.
                    Dictionary<string, int> table = new Dictionary<string, int>(15);
                    table.Add(PdfNamedAction.b("", 13), 0);
                    table.Add(PdfNamedAction.b("", 13), 1);
                    table.Add(PdfNamedAction.b("", 13), 2);
                    table.Add(PdfNamedAction.b("", 13), 3);
                    table.Add(PdfNamedAction.b("", 13), 4);
                    table.Add(PdfNamedAction.b("", 13), 5);
                    table.Add(PdfNamedAction.b("", 13), 6);
                    table.Add(PdfNamedAction.b("", 13), 7);
                    table.Add(PdfNamedAction.b("", 13), 8);
                    table.Add(PdfNamedAction.b("", 13), 9);
                    table.Add(PdfNamedAction.b("", 13), 10);
                    table.Add(PdfNamedAction.b("", 13), 11);
                    table.Add(PdfNamedAction.b("", 13), 12);
                    table.Add(PdfNamedAction.b("", 13), 13);
                    table.Add(PdfNamedAction.b("", 13), 14);
                    SymbolTables.NameIndex95 = table;
                }
                if (SymbolTables.NameIndex95.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            renderer.SetLayout(Handler.__n5feceb66ffc86f38d952786c(nkj));
                            continue;
                        case 1:
                            renderer.SetBuilder(Formatter.BuildShape(nkj));
                            continue;
                        case 2:
                            renderer.SetLayout(Handler.__n5feceb66ffc86f38d952786c(nkj));
                            continue;
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            renderer.SetEffect(Target.__n5feceb66ffc86f38d952786c(nkj));
                            continue;
                        case 9:
                            // The cast throws InvalidCastException if Resolver yields something
                            // that is not an ActionValue.
                            renderer.SetOptions((ActionValue)Resolver.__n5feceb66ffc86f38d952786c(nkj));
                            continue;
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                            nkm();
                            continue;
                    }
                }
            }
            nkn();
        }
    }
}
