/// <summary>
/// Supplies a story that is read chunk by chunk from a DocumentSource and tracks which header
/// ordinal and header kind it is on. The constructor copies state from the source, calls a method
/// on the document, and then runs OnInitialized. OnInitialized calls InitializeStory, which resets
/// the ordinal to 0, seeks the chunk stream to that header's offset, and runs koy and koz. Derived
/// overrides therefore run before any derived constructor body. Release calls the same document
/// method as the constructor before base release.
/// </summary>
[System.CLSCompliant(false)]
internal abstract class HeaderFooterStoryBase : ChunkContext, IStoryProvider {
    private bool m_isAdvancing;
    private DocumentSource m_doc;
    protected int StoryIndex = 1;
    protected WelriTec.Core.HeaderType HeaderKind = WelriTec.Core.HeaderType.InvalidValue;
    protected int HeaderOrdinal = -1;

    public HeaderFooterStoryBase(DocumentSource source) : base(source.knc) {
        m_doc = source;
        kne = ((ChunkContext) source).__n6b86b273ff34fce19d6b804e();
        knh = source.__n4e07408562bedb8b60ce05c1();
        m_doc.__nf5ca38f748a1d6eaf726b8a4();
        OnInitialized();
    }

    public WelriTec.Core.WordSubdocument Story() {
        return knj;
    }

    public WelriTec.Core.HeaderType CurrentHeaderType() {
        return HeaderKind;
    }

    public int HeaderPosition() {
        return HeaderOrdinal;
    }

    public PageLayout LayoutSource() {
        return kni;
    }

    internal bool IsAdvancing() {
        return m_isAdvancing;
    }

    public override StoryRange __n6b51d431df5d7f141cbececc() {
        int position = kpa(LayoutSource().wss(), 1);
        return knd.huz().vil().iwn(knj, position);
    }

    public virtual void InitializeStory() {
        knd = m_doc.knd;
        __n5feceb66ffc86f38d952786c();
        koy();
        koz();
    }

    public virtual void __n5feceb66ffc86f38d952786c(int headerOrdinal) {
        HeaderOrdinal = headerOrdinal;
        SyncStreamPosition();
    }

    protected virtual void __n5feceb66ffc86f38d952786c() {
        __n5feceb66ffc86f38d952786c(0);
    }

    protected override long LimitOffset(long currentPos) {
        long curpos = base.kok(currentPos);
        // Clamps the base result so an offset never goes past LayoutSource().wst().
        return System.Math.Min(curpos, (long) LayoutSource().wst());
    }

    protected override void OnInitialized() {
        InitializeStory();
    }

    protected virtual void SyncStreamPosition() {
        // The wth(int) overload returns an offset for the current HeaderOrdinal. The wth(long)
        // overload used below returns a bool instead.
        knc.mls().Position = (long) LayoutSource().wth(HeaderOrdinal);
    }

    protected override void __n5feceb66ffc86f38d952786c(long fcStart) {
        // The flag is cleared on every call, so IsAdvancing reports only whether this latest call
        // moved to the next header ordinal.
        m_isAdvancing = false;
        base.koa(fcStart);
        if (knj != WelriTec.Core.WordSubdocument.HeaderFooter) {
            if (LayoutSource().wth(fcStart)) {
                HeaderOrdinal++;
                m_isAdvancing = true;
            }
        } else {
            // A HeaderFooter story advances HeaderKind instead of the ordinal. HeaderKind starts
            // at InvalidValue and steps to the next enum value each time the HeaderSeeker reports
            // a match at fcStart.
            if ((LayoutSource() as HeaderSeeker).__n5feceb66ffc86f38d952786c(fcStart, HeaderKind)) {
                HeaderKind++;
            }
        }

        // koy and koz run again after each step, the same as at the end of InitializeStory.
        koy();
        koz();
    }

    public override void Release() {
        m_doc.__nf5ca38f748a1d6eaf726b8a4();
        base.Release();
    }
}
