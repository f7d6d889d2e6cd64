/*
 * Pairs a CssSelector with a SimpleSelectorMatcher built from it; matching goes to the selector's
 * Test, while the matcher appears only in the text form.
 */
using System.Linq;

using System.Text;
using LanvoDex.General.Paper.XpsDocument;
internal class WrappedSelector
{
    private readonly SelectorMatcher matcher;
    private readonly CssSelector selector;

    internal WrappedSelector(CssSelector A_0)
	{
		this.selector = A_0;
		this.matcher = new SimpleSelectorMatcher(A_0);
	}

	public SelectorMatcher Matcher()
	{
		return this.matcher;
	}

	public CssSelector Selector()
	{
		return this.selector;
	}
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = this.selector.ToString();
		// An empty selector text adds no leading space, so the result starts with the matcher
		// part.
		if (!string.IsNullOrEmpty(text))
		{
			stringBuilder.Append(text + " ");
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7) + this.matcher + LanvoDex.Actions.PdfNamedAction.b("", 7));
		return stringBuilder.ToString();
	}

	internal bool Matches(ActionContext A_0)
    {
        return this.Selector().Test(A_0);
    }}
