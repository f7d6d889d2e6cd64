/// <summary>
/// A TokenMatcher that scans the wrapped payload's Data(); construction throws FontLoadException if
/// that data is null. FindMatch rethrows any scan failure as a FontLoadException naming the
/// concrete type and the matcher's rendered form, keeping the original as inner exception.
/// </summary>
internal abstract class PayloadMatcher : TokenMatcher {
    private BinaryPayload payload;
    protected PayloadMatcher(BinaryPayload payload, PayloadMatcher parent) : base(parent, payload.Data()) {
        int key = 5;
        this.payload = payload;
        if (payload.Data() == null) {
            throw new FontLoadException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), GetType().Name));
        }
    }
    public BinaryPayload Action() {
        return payload;
    }
    public override void FindMatch(int start, out int end) {
        int key = 1;
        try {
            base.FindMatch(start, out end);
        } catch (System.Exception innerException) {
            throw new FontLoadException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), GetType().Name + new MatcherFormatter().Render(this)), innerException);
        }
    }
}
