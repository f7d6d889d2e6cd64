/*
 * A text token whose DoInit splits through matcher on TokenText, a pattern matching zero or more
 * spaces, U+1680 or U+180E, and keeps the pieces in lines.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class NamedActionToken:
TextToken {
	#region Constructors

	public NamedActionToken(INamedSource source, string text, TextTokenType type):
	base(source, text, type){

	}

	protected override string TokenText {
		get {
			return @"[\ \u1680\u180e]*";
		}
	}

	protected override void DoInit() {
		lines = matcher.Split(TokenText);
	}

	#endregion
}
