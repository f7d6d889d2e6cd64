internal partial class ScanTypeMatcher : CssValueFactory, IMediaFeature {
	public ScanTypeMatcher(TokenReader name, TokenReader value)
		: base(name, value) {
		// The ScanType converter parses value once here, so each Matches call is only an enum
		// equality test against candidate.ᜅ().
		scanType = CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.ScanType>().ᜁ(value.ᜄ());
	}

	public override bool Matches(Candidate candidate) {
        return scanType == candidate.ᜅ();
	}
}
