internal partial class BookmarkTextFitter : LayoutBase2 {
	public BookmarkTextFitter(IMeasurable A_0, IRegion A_1) : base(A_0, A_1) {
		// Builds the regex once per instance, from a pattern string decoded at construction.
		adwc = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("ֹ֒֞׿", 7));
	}
	public IMeasurable GetMeasurable() {
		// Uses as, so this returns null instead of throwing when oww is not an IMeasurable.
		return oww as IMeasurable;
	}
	internal BodyLayoutPass GetLayoutPass() {
		return adwd;
	}
	internal void SetLayoutPass(BodyLayoutPass A_0) {
		adwd = A_0;
	}
}
