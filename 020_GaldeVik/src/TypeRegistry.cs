/*
 * Pairs EncodingMode flags with handler objects once, in the static constructor, and records the
 * flags in an ArrayList in registration order. Resolve makes a new ElementNode for a binarizer. It
 * then walks that list and calls Register on the handler of every flag that shares a bit with the
 * requested mode. The node collects whatever those handlers attach. All state is static and filled
 * before first use; GetInstance hands out the one instance, whose Resolve reads only that shared
 * state.
 */
using System.Collections;

internal class TypeRegistry {
    /// <summary>
    /// Registration order kept here decides the order in which Resolve calls Register.
    /// </summary>
    private static ArrayList modes;
    private static sprោ handlers;
    private static TypeRegistry instance;

    /// <summary>
    /// Private, so the instance created in the static constructor is the only one.
    /// </summary>
    private TypeRegistry() {
    }

    /// <summary>
    /// Runs once before any static member is used, so GetInstance never returns null and both
    /// collections are filled first.
    /// </summary>
    static TypeRegistry() {
        modes = new ArrayList();
        handlers = new sprោ();
        instance = new TypeRegistry();

        // Several flags share a handler type but each gets its own instance. The handlers of two
        // more flags stand in no folder and are not registered.
        lock (handlers.ᜎ()) {
            handlers.ᜂ(EncodingMode.ᜏ, new SecondaryRegistrar());
            modes.Add(EncodingMode.ᜏ);
            handlers.ᜂ(EncodingMode.ᜀ, new SinkVisitor());
            modes.Add(EncodingMode.ᜀ);
            handlers.ᜂ(EncodingMode.ᜁ, new ThirdHandler());
            modes.Add(EncodingMode.ᜁ);
            handlers.ᜂ(EncodingMode.ᜆ, new DiagnosticHandler());
            modes.Add(EncodingMode.ᜆ);
            handlers.ᜂ(EncodingMode.ᜃ, new sprᢩ());
            modes.Add(EncodingMode.ᜃ);
            handlers.ᜂ(EncodingMode.ᜂ, new ImageHandler());
            modes.Add(EncodingMode.ᜂ);
            handlers.ᜂ(EncodingMode.ᜅ, new ChecksumHandler());
            modes.Add(EncodingMode.ᜅ);
            handlers.ᜂ(EncodingMode.ᜄ, new WriterVisitor());
            modes.Add(EncodingMode.ᜄ);
            handlers.ᜂ(EncodingMode.ᜉ, new DefaultRecordHandler());
            modes.Add(EncodingMode.ᜉ);
            handlers.ᜂ(EncodingMode.ᜮ, new ExpansionHandler());
            modes.Add(EncodingMode.ᜮ);
            handlers.ᜂ(EncodingMode.ᜈ, new ReportExporter());
            modes.Add(EncodingMode.ᜈ);
            handlers.ᜂ(EncodingMode.ᜊ, new DefaultRecordHandler());
            modes.Add(EncodingMode.ᜊ);
            handlers.ᜂ(EncodingMode.ᜋ, new DefaultRecordHandler());
            modes.Add(EncodingMode.ᜋ);
            handlers.ᜂ(EncodingMode.ᜌ, new DefaultRecordHandler());
            modes.Add(EncodingMode.ᜌ);
            handlers.ᜂ(EncodingMode.ᜇ, new ImageVisitor());
            modes.Add(EncodingMode.ᜇ);
            handlers.ᜂ(EncodingMode.ᜑ, new FirstHandler());
            modes.Add(EncodingMode.ᜑ);
            // Flags given by numeric value are matched in Resolve by the same bitwise test as
            // named ones.
            handlers.ᜂ((EncodingMode)0x800000L, new sprᤵ());
            modes.Add((EncodingMode)0x800000L);
            handlers.ᜂ(EncodingMode.ᜭ, new ElementVisitor());
            modes.Add(EncodingMode.ᜭ);
            handlers.ᜂ(EncodingMode.ᜐ, new TableVisitor());
            modes.Add(EncodingMode.ᜐ);
            handlers.ᜂ(EncodingMode.Default2, new spr្());
            modes.Add(EncodingMode.Default2);
            handlers.ᜂ(EncodingMode.ᜎ, new DefaultHandler2());
            modes.Add(EncodingMode.ᜎ);
            handlers.ᜂ(EncodingMode.ᜯ, new SectionVisitor());
            modes.Add(EncodingMode.ᜯ);
            handlers.ᜂ((EncodingMode)262144L, new ComponentRegistrar());
            modes.Add((EncodingMode)262144L);
            handlers.ᜂ((EncodingMode)33554432L, new SymbolVisitor());
            modes.Add((EncodingMode)33554432L);
            handlers.ᜂ((EncodingMode)0x10000000L, new ResultSink());
            modes.Add((EncodingMode)0x10000000L);
            handlers.ᜂ((EncodingMode)524288L, new SecondHandler());
            modes.Add((EncodingMode)524288L);
            handlers.ᜂ((EncodingMode)0x100000L, new ValidationHandler());
            modes.Add((EncodingMode)0x100000L);
            handlers.ᜂ((EncodingMode)0x1000000L, new ForwardingVisitor());
            modes.Add((EncodingMode)0x1000000L);
            handlers.ᜂ((EncodingMode)0x4000000L, new DefaultRenderer());
            modes.Add((EncodingMode)0x4000000L);
            handlers.ᜂ((EncodingMode)0x8000000L, new CompressionHandler());
            modes.Add((EncodingMode)0x8000000L);
            handlers.ᜂ((EncodingMode)0x400000L, new SampleHandler());
            modes.Add((EncodingMode)0x400000L);
            handlers.ᜂ(EncodingMode.ᜩ, new NoopHandler());
            modes.Add(EncodingMode.ᜩ);
            handlers.ᜂ(EncodingMode.ᜪ, new NoopHandler());
            modes.Add(EncodingMode.ᜪ);
            handlers.ᜂ(EncodingMode.ᜫ, new PassthroughHandler());
            modes.Add(EncodingMode.ᜫ);
            handlers.ᜂ(EncodingMode.ᜬ, new LinkVisitor());
            modes.Add(EncodingMode.ᜬ);
            handlers.ᜂ(EncodingMode.ᜰ, new DefaultHandler());
            modes.Add(EncodingMode.ᜰ);
        }
    }

    internal static TypeRegistry GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// A flag matches if it shares any bit with mode, not all of its bits; a flag of value 0 never
    /// matches. Example: a mode holding bits 0x100000 and 0x400000 runs ValidationHandler's
    /// Register before SampleHandler's, following list order. A mode matching nothing returns a
    /// bare node.
    /// </summary>
    internal ElementNode Resolve(EncodingMode mode, ImageBinarizer2 binarizer)
    {
        IHandler handler = null;
        ElementNode node = new ElementNode(binarizer);
        for (int i = 0; i < modes.Count; i++)
        {
            if ((mode & (EncodingMode)modes[i]) == 0)
                continue;
            // A stored object that is not an IHandler becomes null here and is skipped.
            handler = handlers.ᜅ(modes[i]) as IHandler;
            if (handler != null)
                handler.Register(node);
        }
        return node;
    }
}
