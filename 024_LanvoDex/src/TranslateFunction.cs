/*
 * Holds the x and y offsets of a translate function. The single-argument form sets y to 0, and
 * ToString writes "x,y" using CssLength.InvariantCulture, so (2f, 3f) gives "2,3".
 */
using LanvoDex.General.Paper.Css.Model.Functions;
internal class TranslateFunction : CssItem
{
    private float x;
    private float y;
    public TranslateFunction(float A_0, float A_1)
        : base(FunctionType.TRANSLATE)
    {
        x = A_0;
        y = A_1;
    }

    public TranslateFunction(float A_0)
        : this(A_0, 0f)
    {
    }

    public float GetX()
    {
        return x;
    }

    public float GetY()
    {
        return y;
    }

    public override string ToString()
    {
        return string.Format(CssLength.InvariantCulture, "{0},{1}"
            , GetX(), GetY());
    }
}
