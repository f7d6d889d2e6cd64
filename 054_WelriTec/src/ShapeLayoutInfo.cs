using System;
using System.Collections.Generic;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Fields.Shape;

/// <summary>
/// Bundles layout data for one shape as plain settable properties with no checks or computation: a
/// depth, an index, sizes, a picture, a style and two lists of keyed entries. Each accessor only
/// reads or replaces its backing field. The arrays, lists and dictionaries are stored by reference,
/// so callers and this object share the same instances.
/// </summary>
internal class ShapeLayoutInfo
{
    #region Constructors
    public ShapeLayoutInfo()
    {
    }
    #endregion

    #region Properties
    public int Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }

    public SizeF[] Sizes
    {
        get
        {
            return sizes;
        }
        set
        {
            sizes = value;
        }
    }

    public Image Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }

    /// <summary>
    /// Each list entry is a dictionary keyed by string. Bounds has the same layout with rectangles
    /// in place of picture entries.
    /// </summary>
    public List<Dictionary<string, PictureEntry>> Layers
    {
        get
        {
            return layers;
        }
        set
        {
            layers = value;
        }
    }

    public List<Dictionary<string, RectangleF>> Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    public spr᳛ Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// All fields start at their defaults: zero for depth and index, null for the rest until a
    /// setter assigns them.
    /// </summary>
    private int depth;
    private SizeF[] sizes;
    private Image picture;

    private List<Dictionary<string, PictureEntry>> layers;
    private List<Dictionary<string, RectangleF>> bounds;
    private int index;
    private spr᳛ style;
    #endregion
}
