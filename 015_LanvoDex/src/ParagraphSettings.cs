/*
 * Holds paragraph properties, and most of them are stored in and read from an ObjectResolver
 * rather than in fields. At first the resolver's Parent is a holder for the shared paragraph
 * defaults. BindSource, BindParagraph and BindDefaults each replace that Parent, so the last one
 * called decides which provider it holds. Style, Indent and Tabs are plain fields outside the
 * resolver, though Indent also selects the node that a SourceBinding reads from.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class ParagraphSettings {
    /// <summary>
    /// Built once in the static constructor and shared by every instance as its starting parent.
    /// </summary>
    private static readonly IProvider defaultProvider;

    private RunProperties tabs;

    private StyleBinding style;

    private int indent;

    /// <summary>
    /// Created per instance; each Bind method replaces its Parent outright instead of adding to it.
    /// </summary>
    private readonly ObjectResolver resolver = new ObjectResolver();

    static ParagraphSettings() {
        defaultProvider = new ElementHolder(DmlParagraphDefaults.Instance);
    }

    /// <summary>
    /// New instances keep the shared defaults holder as parent until a Bind method is called.
    /// </summary>
    public ParagraphSettings() {
        resolver.Parent = defaultProvider;
    }

    public StyleBinding Style {
        get { return style; }
        set { style = value; }
    }

    public int Indent {
        get { return indent; }
        set { indent = value; }
    }

    public DmlTextAlignment Alignment {
        // Each resolved property casts the resolver's result to its own type, so a stored or
        // returned value must match that type.
        get { return (DmlTextAlignment)GetValue(DmlParagraphPropertiesIds.Alignment); }
        set { SetValue(DmlParagraphPropertiesIds.Alignment, value); }
    }

    public int DefaultTabSize {
        get { return (int)GetValue(DmlParagraphPropertiesIds.DefaultTabSize); }
        set { SetValue(DmlParagraphPropertiesIds.DefaultTabSize, value); }
    }

    public bool IsEastAsianLineBreakAllowed {
        get { return (bool)GetValue(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed); }
        set { SetValue(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, value); }
    }

    public DmlFontAlignment FontAlignment {
        get { return (DmlFontAlignment)GetValue(DmlParagraphPropertiesIds.FontAlignment); }
        set { SetValue(DmlParagraphPropertiesIds.FontAlignment, value); }
    }

    public bool IsHangingPunctuationAllowed {
        get { return (bool)GetValue(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed); }
        set { SetValue(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, value); }
    }

    public int TextIndentation {
        get { return (int)GetValue(DmlParagraphPropertiesIds.TextIdentation); }
        set { SetValue(DmlParagraphPropertiesIds.TextIdentation, value); }
    }

    public bool IsLatinLineBreakAllowed {
        get { return (bool)GetValue(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed); }
        set { SetValue(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, value); }
    }

    public int LeftMargin {
        get { return (int)GetValue(DmlParagraphPropertiesIds.LeftMargin); }
        set { SetValue(DmlParagraphPropertiesIds.LeftMargin, value); }
    }

    public int RightMargin {
        get { return (int)GetValue(DmlParagraphPropertiesIds.RightMargin); }
        set { SetValue(DmlParagraphPropertiesIds.RightMargin, value); }
    }

    public bool IsRightToLeftFlowDirection {
        get { return (bool)GetValue(DmlParagraphPropertiesIds.RightToLeftFlowDirection); }
        set { SetValue(DmlParagraphPropertiesIds.RightToLeftFlowDirection, value); }
    }

    public RunProperties Tabs {
        // Created lazily on first read, so this never returns null; it is not kept in the
        // resolver.
        get {
            if (tabs == null)
            {
                tabs = new RunProperties();
            }
            return tabs;
        }
    }

    public ItemSourceBase LineSpacing {
        get { return (ItemSourceBase)GetValue(DmlParagraphPropertiesIds.LineSpacing); }
        set { SetValue(DmlParagraphPropertiesIds.LineSpacing, value); }
    }

    public ItemSourceBase SpaceAfter {
        get { return (ItemSourceBase)GetValue(DmlParagraphPropertiesIds.SpaceAfter); }
        set { SetValue(DmlParagraphPropertiesIds.SpaceAfter, value); }
    }

    public ItemSourceBase SpaceBefore {
        get { return (ItemSourceBase)GetValue(DmlParagraphPropertiesIds.SpaceBefore); }
        set { SetValue(DmlParagraphPropertiesIds.SpaceBefore, value); }
    }

    public void BindSource(NodeChain chain) {
        // SourceBinding holds this instance, so Indent is read at lookup time, not at binding
        // time.
        resolver.Parent = new SourceBinding(this, chain);
    }

    internal void BindParagraph(ParagraphSettings paragraph) {
        // Uses the other paragraph's resolver as the source for this resolver's parent.
        resolver.Parent = new ElementHolder(paragraph.resolver);
    }

    internal void BindDefaults(DmlParagraphDefaults defaults) {
        // Replaces any earlier binding, including a source or paragraph binding.
        resolver.Parent = new ElementHolder(defaults);
    }

    private void SetValue(DmlParagraphPropertiesIds id, object value) {
        // Stores the value under the id with no check that its type suits that property.
        resolver.Store(id, value);
    }

    private object GetValue(DmlParagraphPropertiesIds id) {
        return resolver.Resolve(id);
    }

    internal class SourceBinding : IProvider {
        private readonly ParagraphSettings owner;

        private readonly NodeChain chain;

        public SourceBinding(ParagraphSettings owner, NodeChain chain) {
            this.owner = owner;
            this.chain = chain;
        }

        public ElementTemplate Template {
            // Re-reads owner.Indent and takes that node of the chain on each access, e.g. Indent 2
            // yields the resolver of GetNode(2).
            get { return chain.GetNode(owner.Indent).resolver; }
        }

        ElementTemplate IProvider.Template() { return Template; }
    }
}
