/*
 * Reads action objects from an ActionContext: the public entry method takes a name from the
 * context, maps it to an index through a static table built on first use, and dispatches to one
 * private Read method per supported index. Each Read method builds its result around
 * ohm().__ne7f6c011776e8db7cd330b54() and fills it with values read through ohk or ohl. Nested
 * children of effect and import-data elements go to Destination, which becomes an ActionReader2 on
 * first use unless a caller has set one.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ActionReader : ActionParserBase, IFontResolver {
    private IConverter destination;

    public ActionReader(IComponentProvider provider) : base(provider) {
    }

    /// <summary>
    /// Created on first get if still null, so a caller can install its own converter beforehand;
    /// setting null makes the next get create a fresh ActionReader2.
    /// </summary>
    public IConverter Destination {
        get {
            if (this.destination == null) {
                this.destination = new ActionReader2(this.ohm());
            }
            return this.destination;
        }
        set {
            this.destination = value;
        }
    }

    public IEffectOrderProvider __n5feceb66ffc86f38d952786c(ActionContext context) {
        // ohn receives the context before any name is read, so every return path below runs after
        // it.
        this.ohn(context);
        string name = context.obt();
        if (name == null) {
            this.ohp();
            return null;
        }
        // Filled once and then shared by every instance through the static field; its 17 entries
        // map names to indices 0 to 16.
        if (ActionNameTable.atzt == null) {
            ActionNameTable.atzt = new Dictionary<string, int>(17) {
                { PdfNamedAction.b("xq.zu1", 5), 0 },
                { PdfNamedAction.b("zzcz", 5), 1 },
                { PdfNamedAction.b("atg}|vjk", 5), 2 },
                { PdfNamedAction.b("jdgg`~k", 5), 3 },
                { PdfNamedAction.b("zÉ_°", 5), 4 },
                { PdfNamedAction.b("'2,s/", 5), 5 },
                { PdfNamedAction.b("ß¹ººµ§?ÐÔÏÜØÕ", 5), 6 },
                { PdfNamedAction.b("ß¶¶\u008dÌË", 5), 7 },
                { PdfNamedAction.b("ir{|yhzk", 5), 8 },
                { PdfNamedAction.b("jwq{z", 5), 9 },
                { PdfNamedAction.b("Ê¿", 5), 10 },
                { PdfNamedAction.b("zpfrtke", 5), 11 },
                { PdfNamedAction.b("r``dksgtgy", 5), 12 },
                { PdfNamedAction.b("snmilot|", 5), 13 },
                { PdfNamedAction.b("k})u{", 5), 14 },
                { PdfNamedAction.b(" 1»«", 5), 15 },
                { PdfNamedAction.b("A@uwu1Jkbyk", 5), 16 }
            };
        }
        int index;
        // A name missing from the table takes the same path as a null name: ohp, then null.
        if (!ActionNameTable.atzt.TryGetValue(name, out index)) {
            this.ohp();
            return null;
        }
        switch (index) {
            case 0:
                return this.ReadNamedAction();
            case 1:
                return this.ReadEffect();
            case 2:
                return this.ReadHide();
            case 3:
                return this.ReadRendition();
            case 4:
                return this.ReadImportData();
            case 5:
                return this.ReadBlur();
            // Indices 6 to 16 are known names with no reader here; they call oho instead of ohp
            // and still yield null.
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                this.oho();
                return null;
        }
        // Reached only if the table holds an index outside 0 to 16.
        this.ohp();
        return null;
    }

    private BlurEngine ReadBlur() {
        BlurEngine blur = new BlurEngine(this.ohm().__ne7f6c011776e8db7cd330b54());
        // Unlike the other readers, ReadBlur reads its values through ohl rather than ohk.
        blur.__nc2356069e9d1e79ca9243781(this.ohl().obu(PdfNamedAction.b("OkxÆ³©ÄÏ¿ÊÌÈÍ", 4), 0d));
        blur.aprb(this.ohl().obu(PdfNamedAction.b("É½", 4), true));
        return blur;
    }

    private NamedActionNode ReadNamedAction() {
        NamedActionNode node = new NamedActionNode(this.ohm().__ne7f6c011776e8db7cd330b54());
        node.lhr(new ScaledValue(this.ohk.obu(PdfNamedAction.b("Ruoqgro", 2), 0d)));
        return node;
    }

    private EffectRenderer ReadEffect() {
        EffectRenderer renderer = new EffectRenderer(this.ohm().__ne7f6c011776e8db7cd330b54());
        renderer.amne(this.ohk.obu(PdfNamedAction.b("jpmVkrs", 5), true));
        string elementName = this.ohk.obt();
        // The element name is captured once before the loop, and oby is asked with it on each
        // pass; every child name picks which renderer setter receives the object Destination
        // reads, and any other child goes to ohp.
        while (this.ohk.oby(elementName)) {
            string childName = this.ohk.obt();
            if (childName == PdfNamedAction.b("°¢¬ÕÑÐÊÔ", 5)) {
                renderer.amne(this.Destination.__n5feceb66ffc86f38d952786c(this.ohk));
            } else if (childName == PdfNamedAction.b("Bfyux|kr|", 5)) {
                renderer.amnd(this.Destination.__n5feceb66ffc86f38d952786c(this.ohk));
            } else {
                this.ohp();
            }
        }
        return renderer;
    }

    private HideAction2 ReadHide() {
        return new HideAction2(this.ohm().__ne7f6c011776e8db7cd330b54());
    }

    private RenditionAction2 ReadRendition() {
        RenditionAction2 rendition = new RenditionAction2(this.ohm().__ne7f6c011776e8db7cd330b54());
        rendition.ammw(new ScaledValue(this.ohk.obu(PdfNamedAction.b("¼¯³¬£¹ª»½", 1), 0d)));
        rendition.ammy(new ScaledValue(this.ohk.obu(PdfNamedAction.b("©®®¬ÚÌÐÌÕ", 1), 0d)));
        return rendition;
    }

    private ImportDataAction ReadImportData() {
        ImportDataAction action = new ImportDataAction(this.ohm().__ne7f6c011776e8db7cd330b54());
        string elementName = this.ohk.obt();
        // At most two children are read, the first into agsm and the second into agsn; the second
        // oby check runs even when the first returned false.
        if (this.ohk.oby(elementName)) {
            action.agsm(this.Destination.ReadNode(this.ohk));
        }
        if (this.ohk.oby(elementName)) {
            action.agsn(this.Destination.ReadNode(this.ohk));
        }
        return action;
    }
}
