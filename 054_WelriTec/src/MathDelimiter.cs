/*
 * Delimiter math object that keeps its open, close and separator characters, its grow-to-fit flag
 * and its shape as attributes under fixed keys. Each getter casts the stored attribute back to its
 * type. Each setter passes the value and a flag that is true exactly when the value differs from
 * '(', ')', '│' or Centered respectively; for GrowsToFit the flag is the value itself.
 */
using WelriTec.Fields.Caculation;

internal class MathDelimiter : DocumentFilter
{
    internal const  char OpenParenChar             = '(';    
    internal const  char CloseParenChar            = ')';
    internal const char BarChar = '│';//垂直 line

    private const int OpenCharKey = 15180;
    private const int CloseCharKey = 15190;
    private const int SeparatorCharKey = 15200;
    private const int GrowsToFitKey = 15210;
    private const int ShapeKey = 15220;

    internal override MathObjectType ObjectType
    {
        get
        {
            return MathObjectType.Delimiter; 
        }
    }

    internal char OpenChar
    {
        get
        {
            return (char)(GetAttr(OpenCharKey));
        }
        set
        {
            // Setting '[' passes true, while setting '(' passes false.
            SetAttr(OpenCharKey, value, value != MathDelimiter.OpenParenChar);
        }
    }

    internal char CloseChar
    {
        get
        {
            return (char)(GetAttr(CloseCharKey));
        }
        set
        {
            SetAttr(CloseCharKey, value, value != MathDelimiter.CloseParenChar);
        }
    }

    internal char SeparatorChar
    {
        get
        {
            return (char)(GetAttr(SeparatorCharKey));
        }
        set
        {
            SetAttr(SeparatorCharKey, value, value != MathDelimiter.BarChar);
        }
    }

    internal bool GrowsToFit
    {
        get
        {
            return (bool)(GetAttr(GrowsToFitKey));
        }
        set
        {
            // The flag follows the value, so false is passed with false.
            SetAttr(GrowsToFitKey, value, value);
        }
    }

    internal MathDelimiterShape Shape
    {
        get
        {
            return (MathDelimiterShape)(GetAttr(ShapeKey));
        }
        set
        {
            SetAttr(ShapeKey, value, value != MathDelimiterShape.Centered);
        }
    }
}
