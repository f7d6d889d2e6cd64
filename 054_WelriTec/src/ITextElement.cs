/*
 * Describes a splittable, measurable run of text that draws into a LayoutBlock and reports its
 * height, fitting length and font metrics, each through a FontResolver.
 */
using Spire.Layouting.Shapes;
using Spire.Layouting;
using Spire.Layouting.Layout;
using Spire.Layouting.Intefaces;
using Spire.Layouting.Blocks;

internal interface ITextElement : ISplittable, TextMeasurer
{
    string Text {
        get;
        set;
    }
    void Draw(FontResolver painter, LayoutBlock block, string text);
    int GetFittingLength(FontResolver painter, double width, string text, string nextText, float x, float y);
    double GetHeight(FontResolver painter);
    FontMetrics CreateRange(FontResolver painter);
}
