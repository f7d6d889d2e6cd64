/*
 * TextStyleSettings subclass adding only an empty public parameterless constructor.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class PlaceholderElement : TextStyleSettings 
{
    #region Constructors...

    public PlaceholderElement()
    {

    }

    #endregion
}
