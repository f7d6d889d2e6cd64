/*
 * A contract for an element that holds text, draws it onto a target, lays it out at a position,
 * and measures its width and metrics within a given context.
 */
using System.Windows.Forms;
using WelriTec;
using WelriTec.Documents;

internal interface ITextLayoutElement : sprᩜ, sprᶊ
{
	string Text { get; set; }

	void Draw(spr᪻ context, spr᪂ target, string text);

	int Layout(spr᪻ context, double value, string first, string second, float x, float y, bool flag);

	double GetWidth(spr᪻ context);

	ch GetMetrics(spr᪻ context);

	ch GetMetrics(spr᪻ context, bool flag);
}
