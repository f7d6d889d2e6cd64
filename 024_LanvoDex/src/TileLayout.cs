/*
 * Splits an area into a grid of equal tiles, row by row from the origin, and trims the last row
 * and column to the area's edge. Only the Width and Height of both rectangles are used. Tiles
 * always start at (0, 0), whatever X and Y are passed.
 */
using System.Collections.Generic;
using System.Drawing;

internal class TileLayout
{
    #region Constructors (1) 

    internal TileLayout()
    {
    }

    #endregion Constructors 

    #region Methods (1) 
    /// <summary>
    /// Divides region of size outerSize to regions of size innerSize.
    /// </summary>
    /// <param name="outerRegionSize">Size of region to divide.</param>
    /// <param name="innerRegionSize">Size of inner regions.</param>
    internal List<RectangleF> TileRectangles(RectangleF outerRegionSize, RectangleF innerRegionSize)
    {
        List<RectangleF> _outerRegionBounds = new List<RectangleF>();
        float _currentY = 0f;
        // Rows are counted with Ceiling: a height of 250 with tiles 100 high gives 3 rows, the
        // last of them 50 high. A tile height of zero makes the count infinite when the area
        // height is positive.
        for (int j = 0; j < System.Math.Ceiling(outerRegionSize.Height / innerRegionSize.Height); j++)
        {
            float _currentX = 0f;
            for (int i = 0; i < System.Math.Ceiling(outerRegionSize.Width / innerRegionSize.Width); i++)
            {
                // Min trims the edge tiles so that no tile reaches past the area.
                _outerRegionBounds.Add(new RectangleF(_currentX, _currentY,
                System.Math.Min(outerRegionSize.Width - _currentX, innerRegionSize.Width),
                System.Math.Min(outerRegionSize.Height - _currentY, innerRegionSize.Height)));
                _currentX += innerRegionSize.Width;
            }
            _currentY += innerRegionSize.Height;
        }
        return _outerRegionBounds;
    }
    #endregion Methods 
}
