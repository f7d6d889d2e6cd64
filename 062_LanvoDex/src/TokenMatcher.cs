/// <summary>
/// Matchers form a tree over one shared byte array. FindMatch resets state, then steps from start:
/// the first enabled child whose entry token (EndTokens) matches scans from just past it and the
/// parent resumes at the child's end; otherwise it moves one byte on. It stops when one of its own
/// StartTokens matches or the array's last index is reached. For IPositionTracker matchers each
/// step bumps a counter, and terminators are ignored until it reaches a numeric limit popped from
/// the parent's stack. SetChildren makes this matcher its children's owner, so finished child scans
/// reach its Process.
/// </summary>
internal abstract class TokenMatcher : IObjectSink {
    private TokenMatcher[] children;
    protected byte[][] startTokens;
    protected byte[][] endTokens;
    protected int matchOffset;
    protected byte[] content;
    private bool enabled;
    private bool found;
    private TokenMatcher parent;
    private bool skipped;
    private bool isFinal;
    private IObjectSink owner;
    private MatchContainer container;
    public TokenMatcher(TokenMatcher parent, byte[] content) {
        this.content = content;
        children = new TokenMatcher[0];
        enabled = true;
        isFinal = false;
        found = false;
        skipped = false;
        this.parent = parent;
    }
    public TokenMatcher Parent() {
        return parent;
    }
    public byte[][] EndTokens() {
        return endTokens;
    }
    public byte[][] StartTokens() {
        return startTokens;
    }
    public TokenMatcher[] Children() {
        return children;
    }
    public void SetChildren(TokenMatcher[] value) {
        DetachChildren();
        children = value;
        AttachChildren();
    }
    public bool Enabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }
    protected bool IsFinal() {
        return isFinal;
    }
    protected void SetFinal(bool value) {
        isFinal = value;
    }
    public bool IsSkipped() {
        return skipped;
    }
    public void SetSkipped(bool value) {
        skipped = value;
    }
    protected bool Found() {
        return found;
    }
    protected void SetFound(bool value) {
        found = value;
    }
    public IObjectSink Owner() {
        return owner;
    }
    public void SetOwner(IObjectSink value) {
        owner = value;
    }
    public MatchContainer Container() {
        return container;
    }
    public void SetContainer(MatchContainer value) {
        container = value;
    }
    public virtual void FindMatch(int start, out int end) {
        GetSecond();
        EvaluateStack();
        matchOffset = start;
        int position = start;
        end = -1;
        bool done = IsSkipped() && FindToken(start, out end) != null;
        while (!done) {
            SetFirst(position);
            TokenMatcher matched = null;
            TokenMatcher[] nodes = Children();
            for (int i = 0; i < nodes.Length; i++) {
                TokenMatcher child = nodes[i];
                byte[] token;
                int next;
                if (child.Enabled() && child.TryMatchToken(position, out token, out next)) {
                    matched = child;
                    int childEnd;
                    matched.FindMatch(next, out childEnd);
                    position = childEnd;
                    break;
                }
            }
            if (matched == null || !matched.Found()) {
                position++;
            }
            done = FindToken(position, out end) != null || position >= content.Length - 1;
        }
        if (end == -1 && position >= content.Length - 1) {
            end = position;
        }
        NotifyOwner();
        GetSecond();
    }
    public virtual void GetSecond() {
        SetFinal(false);
        IPositionTracker tracker = this as IPositionTracker;
        if (tracker != null) {
            tracker.SetSecond(0);
            tracker.SetFirst(int.MinValue);
        }
    }
    protected virtual bool TryMatchToken(int position, out byte[] token, out int next) {
        token = null;
        next = -1;
        byte[][] tokens = EndTokens();
        for (int i = 0; i < tokens.Length; i++) {
            byte[] candidate = tokens[i];
            if (ByteTextHelpers.MatchesAt(content, position, candidate)) {
                next = position + candidate.Length;
                token = candidate;
                return true;
            }
        }
        return false;
    }
    protected virtual byte[] FindToken(int position, out int end) {
        byte[][] tokens = StartTokens();
        for (int i = 0; i < tokens.Length; i++) {
            byte[] token = tokens[i];
            if (IsFinal()) {
                end = position;
                return new byte[0];
            }
            if (!ByteTextHelpers.MatchesAt(content, position, token)) {
                continue;
            }
            IPositionTracker tracker = this as IPositionTracker;
            if (tracker != null && tracker.GetSecond() < tracker.GetFirst()) {
                continue;
            }
            if (Found()) {
                end = position;
            } else {
                end = position + token.Length - 1;
            }
            return token;
        }
        end = -1;
        return null;
    }
    protected virtual void EvaluateStack() {
        IPositionTracker tracker = this as IPositionTracker;
        if (tracker != null) {
            IStackProperty stackOwner = Parent() as IStackProperty;
            if (stackOwner != null && stackOwner.Stack().Count > 0) {
                object value = stackOwner.Stack().Pop();
                if (value is double) {
                    tracker.SetFirst((int)(double)value);
                }
            }
        }
        if (Container() != null) {
            Container().Accept(this);
        }
    }
    protected virtual void NotifyOwner() {
        if (Owner() != null) {
            Owner().Process(this);
        }
    }
    protected virtual void SetFirst(int position) {
        IPositionTracker tracker = this as IPositionTracker;
        if (tracker != null) {
            tracker.SetSecond(tracker.GetSecond() + 1);
        }
    }
    private void AttachChildren() {
        TokenMatcher[] nodes = children;
        for (int i = 0; i < nodes.Length; i++) {
            nodes[i].SetOwner(this);
        }
    }
    private void DetachChildren() {
        if (children == null || children.Length <= 0) {
            return;
        }
        TokenMatcher[] nodes = children;
        for (int i = 0; i < nodes.Length; i++) {
            nodes[i].SetOwner(null);
        }
    }
    public virtual void Process(object value) {
    }
}
