/*
 * Stores border image bytes for four sides, together with an X offset and two scale ratios that
 * share one denominator. Top and bottom keep one image per state in three-slot arrays indexed by
 * the state's integer value, while left and right keep a single image whatever the state;
 * SetBorder fills the slots and GetBorder reads them back.
 */
using WelriTec.Fields.Shape;

internal class BorderImages
{
    private int offsetX;

    private int denominator;

    private int numeratorX;

    private int numeratorY;

    private byte[][] topBorders;

    private byte[] rightBorder;

    private byte[][] bottomBorders;

    private byte[] leftBorder;

    internal BorderImages(int offsetX, int denominator, int numeratorX, int numeratorY)
    {
        this.offsetX = offsetX;
        this.denominator = denominator;
        this.numeratorX = numeratorX;
        this.numeratorY = numeratorY;
        // With three slots each, a State whose integer value falls outside 0 to 2 throws
        // IndexOutOfRangeException for Top and Bottom in both SetBorder and GetBorder.
        this.topBorders = new byte[3][];
        this.bottomBorders = new byte[3][];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetOffsetX()
    {
        return this.offsetX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRatioX()
    {
        // This is float division, so numeratorX 3 over denominator 4 gives 0.75, and a zero
        // denominator yields infinity or NaN instead of an exception.
        return (float)this.numeratorX / (float)this.denominator;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRatioY()
    {
        return (float)this.numeratorY / (float)this.denominator;
    }

    internal void SetBorder(BorderType borderType, State state, byte[] data)
    {
        switch (borderType)
        {
            case BorderType.Bottom:
                this.bottomBorders[(int)state] = data;
                break;
            case BorderType.Left:
                this.leftBorder = data;
                break;
            case BorderType.Right:
                this.rightBorder = data;
                break;
            case BorderType.Top:
                this.topBorders[(int)state] = data;
                break;
        }
    }

    internal byte[] GetBorder(BorderType borderType, State state)
    {
        switch (borderType)
        {
            case BorderType.Bottom:
                return this.bottomBorders[(int)state];
            case BorderType.Left:
                return this.leftBorder;
            case BorderType.Right:
                return this.rightBorder;
            case BorderType.Top:
                return this.topBorders[(int)state];
            default:
                // A slot that was never set returns null, but an unrecognised border type returns
                // an empty array.
                return new byte[0];
        }
    }
};
