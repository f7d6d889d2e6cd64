/*
 * Builds a tree of action items from named entries read through an ActionContext. ReadItems walks
 * the entries under the current one and passes each recognized entry to ReadNode. ReadNode picks
 * one of six readers by name, and each reader fills its object from keyed values and then calls
 * ReadChildren for nested items. ReadChildren maps up to 28 child names to action or effect
 * objects, most of which get a scale value through ApplyScale. Every reader works on the shared
 * ohk field, which ReadNode assigns; ReadItems calls ohn with the context before it first uses
 * ohk.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Name-to-index tables live in static fields of ActionNameTable, so they are built once on first
/// use and shared by every instance afterwards.
/// </summary>
internal class ActionReader2 : ActionParserBase, IConverter {
    public ActionReader2(IComponentProvider provider) : base(provider) {
    }

    /// <summary>
    /// Returns the last non-null node read among the recognized entries, or null if none yields
    /// one. For example, if entries A, B and C are all recognized and ReadNode returns x, null, y,
    /// the result is y.
    /// </summary>
    public IItemList ReadItems(ActionContext context) {
        ohn(context);
        // The name read here bounds the loop, because oby is given it on every pass.
        string parentName = ohk.obt();
        IItemList result = null;
        while (ohk.oby(parentName)) {
            string name = ohk.obt();
            if (name != null) {
                // The table is built lazily and only when the static field is still null; later
                // calls reuse the same dictionary.
                if (ActionNameTable.atoi == null) {
                    Dictionary<string, int> table = new Dictionary<string, int>(6);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 5);
                    ActionNameTable.atoi = table;
                }
                int index;
                // Only names found in the table with indexes 0 through 5 go to ReadNode;
                // `continue` then skips the ohp call made for unrecognized entries.
                if (ActionNameTable.atoi.TryGetValue(name, out index) && index >= 0 && index <= 5) {
                    IItemList item = ReadNode(ohk);
                    // A null result leaves the earlier result in place.
                    if (item != null) {
                        result = item;
                    }
                    continue;
                }
            }
            // Reached for a null name or an unrecognized name.
            ohp();
        }
        return result;
    }

    /// <summary>
    /// Stores the context in ohk before dispatching, so the private readers below read from this
    /// same context. An unknown or null name falls through to ohp and yields null.
    /// </summary>
    public IItemList ReadNode(ActionContext context) {
        ohk = context;
        string name = context.obt();
        if (name != null) {
            if (ActionNameTable.atoj == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 0);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 1);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 2);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 3);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 4);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 5);
                ActionNameTable.atoj = table;
            }
            int index;
            if (ActionNameTable.atoj.TryGetValue(name, out index)) {
                // The table holds exactly indexes 0 to 5, and each has a case that returns, so a
                // found name never reaches the ohp call below.
                switch (index) {
                    case 0:
                        return ReadColorModel();
                    case 1:
                        return ReadStringOnlyAction();
                    case 2:
                        return ReadContainer();
                    case 3:
                        return ReadTripleStringAction();
                    case 4:
                        return ReadNamedColor();
                    case 5:
                        return ReadTwoStringAction();
                }
            }
        }
        ohp();
        return null;
    }

    /// <summary>
    /// Both strings are read with string.Empty passed as the default, then nested items are
    /// attached.
    /// </summary>
    private ActionItem ReadTwoStringAction() {
        TwoStringAction action = new TwoStringAction();
        action.aprm(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 3), string.Empty));
        action.aprn(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 3), string.Empty));
        action.Items = ReadChildren();
        return action;
    }

    /// <summary>
    /// Collects child items in reading order into an untyped ArrayList. It loops with the same oby
    /// test as ReadItems, and any entry whose name is null or missing from the table is handed to
    /// ohp.
    /// </summary>
    private ArrayList ReadChildren() {
        ArrayList list = new ArrayList();
        string parentName = ohk.obt();
        while (ohk.oby(parentName)) {
            string name = ohk.obt();
            if (name != null) {
                // This table is filled by a loop, so entry i maps to case i for i from 0 to 27.
                if (ActionNameTable.atok == null) {
                    Dictionary<string, int> table = new Dictionary<string, int>(28);
                    for (int i = 0; i < 28; i++) {
                        table.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), i);
                    }
                    ActionNameTable.atok = table;
                }
                int index;
                if (ActionNameTable.atok.TryGetValue(name, out index)) {
                    switch (index) {
                        case 0:
                            // Most cases pass the new object through ApplyScale, which reads one
                            // number from the context before the object is added.
                            list.Add(ApplyScale(new TransparencyFilter()));
                            continue;
                        case 1:
                            list.Add(ApplyScale(new GoToRemoteAction()));
                            continue;
                        case 2:
                            list.Add(ApplyScale(new ResetFormAction()));
                            continue;
                        case 3:
                            list.Add(ApplyScale(new MovieAction()));
                            continue;
                        case 4:
                            list.Add(ApplyScale(new ScalingTransform()));
                            continue;
                        case 5:
                            list.Add(ApplyScale(new OpacityEffect2()));
                            continue;
                        case 6:
                            // Cases 6, 7, 8, 15 and 16 add their object without reading any value
                            // from the context.
                            list.Add(new ResetLayerAction());
                            continue;
                        case 7:
                            list.Add(new UnknownAction());
                            continue;
                        case 8:
                            list.Add(new NoOpAction());
                            continue;
                        case 9:
                            list.Add(ApplyScale(new TransitionAction()));
                            continue;
                        case 10:
                            list.Add(ApplyScale(new RenditionAction()));
                            continue;
                        case 11:
                            list.Add(ApplyScale(new PointOffsetEffect()));
                            continue;
                        case 12:
                            // Cases 12 and 14 go through helpers that read their own numeric value
                            // rather than a scale.
                            AddMarkupItem(list);
                            continue;
                        case 13:
                            list.Add(ApplyScale(new NamedAction2()));
                            continue;
                        case 14:
                            AddActionSetting(list);
                            continue;
                        case 15:
                            list.Add(new InvertFilter());
                            continue;
                        case 16:
                            list.Add(new PropertyCloner());
                            continue;
                        case 17:
                            list.Add(ApplyScale(new ChildAction()));
                            continue;
                        case 18:
                            list.Add(ApplyScale(new ImportFormAction()));
                            continue;
                        case 19:
                            list.Add(ApplyScale(new AdvanceStage()));
                            continue;
                        case 20:
                            list.Add(ApplyScale(new WidgetAction()));
                            continue;
                        case 21:
                            list.Add(ApplyScale(new ThreadAction()));
                            continue;
                        case 22:
                            list.Add(ApplyScale(new BrightnessFilter()));
                            continue;
                        case 23:
                            list.Add(ApplyScale(new HideAction()));
                            continue;
                        case 24:
                            list.Add(ApplyScale(new SubmitFormAction()));
                            continue;
                        case 25:
                            list.Add(ApplyScale(new RichMediaAction()));
                            continue;
                        case 26:
                            list.Add(ApplyScale(new ThumbnailAction()));
                            continue;
                        case 27:
                            list.Add(ApplyScale(new JavaScriptAction()));
                            continue;
                    }
                }
            }
            // Only entries that no case handled get here, because every case ends in `continue`.
            ohp();
        }
        return list;
    }

    /// <summary>
    /// Reads a number with 0d passed as the default, wraps it in a ScaledValue, passes it to imc
    /// and returns the same object so it can be added inline.
    /// </summary>
    private ActionBase2 ApplyScale(ActionBase2 action) {
        action.imc(new ScaledValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 8), 0d)));
        return action;
    }

    /// <summary>
    /// Reads one number, with 0d passed as the default, into a NumberValue for the setting, then
    /// appends the setting to the caller's list.
    /// </summary>
    private void AddActionSetting(ArrayList list) {
        ActionSetting setting = new ActionSetting();
        setting.asms(new NumberValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 16), 0d)));
        list.Add(setting);
    }

    /// <summary>
    /// Same pattern as AddActionSetting, but it reads a different key and passes the value to imf.
    /// </summary>
    private void AddMarkupItem(ArrayList list) {
        MarkupItem item = new MarkupItem();
        item.imf(new NumberValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 11), 0d)));
        list.Add(item);
    }

    /// <summary>
    /// Sets the text from one keyed value, with string.Empty passed as the default, and then reads
    /// nested items.
    /// </summary>
    private ActionItem ReadNamedColor() {
        NamedColor color = new NamedColor();
        color.Text = ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 18), string.Empty);
        color.Items = ReadChildren();
        return color;
    }

    /// <summary>
    /// Each of the three strings is wrapped in its own TextValue before nested items are read.
    /// </summary>
    private ActionItem ReadTripleStringAction() {
        TripleStringAction action = new TripleStringAction();
        action.aehr(new TextValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 2), string.Empty)));
        action.aehs(new TextValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 2), string.Empty)));
        action.aeht(new TextValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 2), string.Empty)));
        action.Items = ReadChildren();
        return action;
    }

    /// <summary>
    /// One keyed string picks the result type. If it equals the fixed key-derived string, a plain
    /// ItemContainer is built; otherwise the value is converted by UriHelper.aaco and rendered into
    /// a ThemeColorEffect. Both branches read nested items last.
    /// </summary>
    private IItemList ReadContainer() {
        string value = ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 2), string.Empty);
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 2)) {
            ItemContainer container = new ItemContainer();
            container.Items = ReadChildren();
            return container;
        }
        // Any other value, including the string.Empty default, takes this branch.
        ThemeColorEffect effect = new ThemeColorEffect();
        effect.Render(UriHelper.aaco(value));
        effect.Items = ReadChildren();
        return effect;
    }

    /// <summary>
    /// Reads one string, with string.Empty passed as the default, passes it to ycx and then
    /// attaches nested items.
    /// </summary>
    private ActionItem ReadStringOnlyAction() {
        StringOnlyAction action = new StringOnlyAction();
        action.ycx(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 13), string.Empty));
        action.Items = ReadChildren();
        return action;
    }

    private ActionItem ReadColorModel() {
        ColorModel2 model = new ColorModel2();
        // The default is given as the integer 0 and the result is cast to double before it is
        // wrapped as the hue.
        model.Hue = new NumberValue((double)ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
        // Lightness and saturation are read as strings and wrapped in TextValue, unlike the
        // numeric hue.
        model.Lightness(new TextValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 6), string.Empty)));
        model.Saturation(new TextValue(ohk.obu(LanvoDex.Actions.PdfNamedAction.b("", 6), string.Empty)));
        model.Items = ReadChildren();
        return model;
    }
}
