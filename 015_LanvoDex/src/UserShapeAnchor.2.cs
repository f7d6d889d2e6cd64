/*
 * Describes a user shape anchor whose type is fixed at construction, with settable origin and
 * extent points and a target element. The properties pass values straight through without checks.
 * Origin and Extent stay at (0,0) and Target stays null until they are set.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class UserShapeAnchor
{
    #region Fields

    /// <summary>
    /// Readonly, so the anchor type cannot change after construction.
    /// </summary>
    private readonly DmlChartUserShapeAnchorType _type;
    private PointF _origin;
    private PointF _extent;
    private ChartElement3 _target;

    #endregion

    #region Constructors

    internal UserShapeAnchor(DmlChartUserShapeAnchorType type)
    {
        _type = type;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Indicated anchor type
    /// </summary>
    internal DmlChartUserShapeAnchorType AnchorType
    {
        get { return _type; }
    }

    internal PointF Origin
    {
        get
        {
            return _origin;
        }
        set
        {
            _origin = value;
        }
    }

    internal PointF Extent
    {
        get
        {
            return _extent;
        }
        set
        {
            _extent = value;
        }
    }

    internal ChartElement3 Target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
        }
    }

    #endregion
}
