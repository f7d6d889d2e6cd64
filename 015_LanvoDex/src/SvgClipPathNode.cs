/*
 * Defines a clip-path node in an SVG tree that owns its own GraphicsPath and fills the inherited
 * element-name lists when it is built. Both constructors create an empty GraphicsPath and call
 * InitializeStructures, and the custom one also sets Id, ParentNode and Attributes from its
 * arguments. GetClipPath hands out that same path object, so a caller that adds figures to it
 * changes this node's clip path.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Svg.Rendering;

class SvgClipPathNode : SvgNode
{
    private SvgClipRule  _clipRule;
    private GraphicsPath _clipPath;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SvgClipPathNode()
    {
        // The order relative to creating the path does not matter here, because
        // InitializeStructures touches only the lists and Properties.
        InitializeStructures();
        _clipPath = new GraphicsPath();
    }

    /// <summary>
    /// Custom constructor.
    /// </summary>
    /// <param name="name">The identifier of this element.</param>
    /// <param name="attrs">The collection of valid attributes.</param>
    /// <param name="parent">The parent node of this element.</param>
    public SvgClipPathNode(string name, Hashtable attrs, SvgNode parent )
    {
        Id = name;
        ParentNode = parent;

        //Collection of valid attributes.
        Attributes = attrs;
        _clipPath = new GraphicsPath();

        InitializeStructures();
    }

    /// <summary>
    /// Data structures initialization.
    /// </summary>
    private void InitializeStructures()
    {
        // Segments lists the SVG container elements a, g, switch, svg and symbol, and every call
        // replaces each list with a new ArrayList.
        Segments = new ArrayList(new string[] {
                                             "a",
                                             "g",
                                             "switch",
                                             "svg",
                                             "symbol"
                                         });
        // Gradients and Images each get three empty entries, Masks ten and Fonts fifty-nine, so
        // their Count values are 3, 3, 10 and 59.
        Gradients = new ArrayList(new string[] {
                                             "", "", ""
                                         });
        Images = new ArrayList(new string[] {
                                             "", "", ""
                                         });
        // Links holds the four SVG animation element names.
        Links = new ArrayList(new string[] {
                                            "animate",
                                            "animateColor",
                                            "animateMotion",
                                            "animateTransform"
                                        });
        Masks = new ArrayList(new string[] {
                                             "", "", "", "", "", "", "", "", "", ""
                                         });
        Fonts = new ArrayList(new string[] {
                                             "", "", "", "", "", "", "", "", "", "",
                                             "", "", "", "", "", "", "", "", "", "",
                                             "", "", "", "", "", "", "", "", "", "",
                                             "", "", "", "", "", "", "", "", "", "",
                                             "", "", "", "", "", "", "", "", "", "",
                                             "", "", "", "", "", "", "", "", ""
                                         });
        Properties.Add("", 0);
        Properties.Add("", 0);
    }

    /// <summary>
    /// Gets a <see cref="SvgClipRule"/> associated with this element.
    /// </summary>
    public override SvgClipRule ClipRule
    {
        get
        {
            return _clipRule;
        }
    }

    /// <summary>
    /// Gets a <see cref="GraphicsPath"/> associated with this element.
    /// </summary>
    public override GraphicsPath GetClipPath()
    {
        // Returns the field itself rather than a copy, and the field is created once per instance.
        return _clipPath;
    }
}
