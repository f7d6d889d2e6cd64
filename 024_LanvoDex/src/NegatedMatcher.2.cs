internal partial class NegatedMatcher : ConditionBase, IAcceptor {
	public NegatedMatcher(IAcceptor inner) {
		atlf = inner;
	}

	/// <summary>
	/// Inverts atlf.Accepts, so a candidate passes exactly when the wrapped acceptor rejects it.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Candidate candidate) {
		return !atlf.Accepts(candidate);
	}

	public override string ToString() {
		return string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 0), atlf);
	}

}
