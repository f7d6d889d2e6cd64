/*
 * Parses the volume declaration into a MediaFeatureExpression, either from a number or percentage
 * kept within 0 to 100 or from a keyword matched against the Volume enum. CreateDefault uses
 * MediaFeatureExpression.CreateDefault, and CreateEmpty gives the base a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty : PropertyBase<MediaFeatureExpression>
{
    #region Constructor

    internal VolumeProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.Volume, owner, tokens)
    {
    }

    internal VolumeProperty(MediaFeatureExpression average)
        : base(PropertyType.Volume, average)
    {
    }

    private VolumeProperty()
    {
    }
    #endregion

    internal override MediaFeatureExpression Parse(IList<CssToken> tokens)
    {
        var parser = new ValueReader(GetOwner(), tokens);
        var type = parser.FirstValue.Type;
        CssLength2 n;
        // Numbers and percentages take the numeric path; both bounds are inclusive, so 0, 80% and
        // 100 are kept while 120 or -5 throw at the range check.
        if (type == TokenType.Number || type == TokenType.ValuePercent)
        {
            if (!new CssLengthParser(true).TryParse(parser.FirstValue, out n))
            {
                // A numeric token the length parser cannot read is reported as unexpected before
                // any range check.
                throw new CssUnexpectedTokenException(parser.FirstValue);
            }
            if (n.NumericValue < 0f || n.NumericValue > 100f)
            {
                throw new CssUnexpectedTokenException(parser.FirstValue);
            }
            return new MediaFeatureExpression(parser.FirstValue, n);
        }
        Volume pitch;
        // Any other first token must name a Volume member through StructReader, else it is
        // rejected.
        if (new StructReader<Volume>().TryParse(parser.FirstValue, out pitch))
        {
            return new MediaFeatureExpression(parser.FirstValue, pitch);
        }
        throw new CssUnexpectedTokenException(parser.FirstValue);
    }

    protected override PropertyBase<MediaFeatureExpression> CreateEmpty()
    {
        return new VolumeProperty();
    }

    public static VolumeProperty CreateDefault
    {
        get { return new VolumeProperty(MediaFeatureExpression.CreateDefault); }
    }
}
