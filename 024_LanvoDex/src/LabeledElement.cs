/*
 * Pairs a text string with a chart element through two plain settable properties with no checks,
 * so either may be null.
 */
using Spire.License;

internal class LabeledElement
{
    private string text;

    private ChartElement element;

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public ChartElement Element
    {
        get
        {
            return element;
        }
        set
        {
            element = value;
        }
    }
}
