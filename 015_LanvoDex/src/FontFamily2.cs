using System.Text;

using LanvoDex.General.Paper.Css.Model;

internal class FontFamily2 : CssValueNode
{
    readonly FontWeight weight;
    readonly int numericWeight;
    readonly bool isKeyword;

    /// <summary>
    /// Initializes a new instance of the <see cref="FontFamily2"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="weight">The weight.</param>
    internal FontFamily2(CssToken owner, FontWeight weight)
    : base(owner)
    {
        this.weight = weight;
        isKeyword = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FontFamily2"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="weight">The weight.</param>
    internal FontFamily2(CssToken owner, int weight)
: base(owner)
    {
        numericWeight = weight;
        isKeyword = false;
    }

    public bool IsKeyword
    {
        get
        {
            return this.isKeyword;
        }
    }

    public int NumericValue
    {
        get
        {
            return this.numericWeight;
        }
    }

    public FontWeight FontWeight
    {
        get
        {
            return this.weight;
        }
    }

    protected override string BuildText()
    {
        StringBuilder vBuilder = new StringBuilder();

        if (this.IsKeyword)
        {
            vBuilder.Append(CssValueRegistry.umv<FontWeight>().__n9f14025af0065b30e47e23eb(this.FontWeight));
        }
        else
        {
            vBuilder.Append(this.NumericValue);
        }

        return vBuilder.ToString();
    }

    public static FontFamily2 Normal
    {
        get
        {
            return new FontFamily2(CssToken.CreateEmpty(), FontWeight.Normal);
        }
    }
}
