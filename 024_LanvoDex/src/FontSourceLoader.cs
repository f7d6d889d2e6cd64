internal partial class TrackedFont : FontCore, IFontLayout, IChangeNotifier, IMessageSink, IHandler {
    /// <summary>
    /// Wrapped font that every name, style, object and descriptor query below is forwarded to; it
    /// is set only through Attach.
    /// </summary>
    private FontCore font;
    private FontDescriptor2 descriptor;
    /// <summary>
    /// Set of glyph keys updated by Receive, Handle and OnRemoved, each of which brackets its
    /// change in BeginUpdate and EndUpdate.
    /// </summary>
    private FontProfile profile;
    private bool attached;
    private object syncRoot = new object();
    internal TrackedFont(FontCore source) : base(source.GetDocument()) {
        // Attach runs before any other use of font, so the forwarding members below have a target
        // once construction finishes.
        Attach(source);
        descriptor = new FontDescriptor2();
        // The descriptor's three events are subscribed to this instance, whose handler methods
        // update profile.
        descriptor.ItemAdded.Subscribe(this);
        descriptor.ItemRemoved.Subscribe(this);
        descriptor.Cleared.Subscribe(this);
        profile = new FontProfile();
        profile.EndUpdate();
    }
    /// <summary>
    /// Forwards to the wrapped font, as do the other overrides down to LoadFontDescriptor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string ComputeFontName() {
        return font.ComputeFontName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string ComputeBaseName() {
        return font.ComputeBaseName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Font.Common.FontStyle GetStyle() {
        return font.GetStyle();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string ComputeFamilyName() {
        return font.ComputeFamilyName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CacheOwner LoadFontObject() {
        return font.LoadFontObject();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override FontDescriptorBase LoadFontDescriptor() {
        return font.LoadFontDescriptor();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FontDescriptor2 EventHub() {
        return descriptor;
    }
    FontDescriptor2 IFontLayout.EventHub() {
        return this.EventHub();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FontProfile Guard() {
        return profile;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual Brush2 Session() {
        return EnsureFont();
    }
    Brush2 IFontLayout.Session() {
        return this.Session();
    }
    /// <summary>
    /// Only a change the event hub already contains reaches the base lookup; any other change
    /// yields null.
    /// </summary>
    public override Viewport GetGlyphById(ChangeInfo change) {
        if (EventHub().Contains(change)) {
            return base.GetGlyphById(change);
        }
        return null;
    }
    protected void Attach(FontCore source) {
        font = source;
        attached = true;
    }
    /// <summary>
    /// Removes every key from profile, whatever the sender.
    /// </summary>
    public void Receive(object sender) {
        try {
            profile.BeginUpdate();
            profile.Clear();
        } finally {
            profile.EndUpdate();
        }
    }
    /// <summary>
    /// Adds the resolved key, which can be null when a code point maps to no glyph.
    /// </summary>
    public void Handle(object sender, ValueEventArgs e) {
        try {
            profile.BeginUpdate();
            profile.Add(ResolveKey(e.Value));
        } finally {
            profile.EndUpdate();
        }
    }
    public void OnRemoved(object sender, ValueEventArgs e) {
        try {
            profile.BeginUpdate();
            profile.Remove(ResolveKey(e.Value));
        } finally {
            profile.EndUpdate();
        }
    }
    /// <summary>
    /// Explicit interface entry that handles every notification as a removal.
    /// </summary>
    void IChangeNotifier.Notify(object sender, ValueEventArgs e) {
        this.OnRemoved(sender, e);
    }
    /// <summary>
    /// A code point is looked up in the wrapped font's descriptor (65 is cast to char 'A' and
    /// searched), a GlyphCode gives its own name, and any other change gives the NotDef name.
    /// </summary>
    internal string ResolveKey(ChangeInfo change) {
        if (change is CodePoint codePoint) {
            // Yields null when the descriptor returns no GlyphCode for that character.
            return LoadFontDescriptor().GetGlyph((char)codePoint.GetValue()) is GlyphCode glyph ? glyph.GetName() : null;
        }
        if (change is GlyphCode code) {
            return code.GetName();
        }
        return GlyphCode.NotDef.GetName();
    }
}
internal class FontSourceLoader : PageLoaderBase {
    public FontSourceLoader() {
    }
    public FontSource Load(NamedBase owner) {
        // Delegates to the two-argument overload with a null item array.
        return Load((NamedItem[])null, owner);
    }
    public FontSource Load(NamedItem[] items, NamedBase owner) {
        return null;
    }
}
