/*
 * Models an SVG clip-path element for drawing code that reads its clip rule and a GDI+
 * GraphicsPath. Both constructors fill the name lists inherited from DrawingElement through
 * Initialize and give the element an empty path, and the second constructor also records a prefix,
 * a parent element and an attribute table.
 */
using System.Drawing.Drawing2D;
using System.Collections;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgClipPathElement : DrawingElement
{
    #region Fields

    private SvgClipRule _clipRule;
    /// <summary>
    /// Starts as an empty GraphicsPath in both constructors and is handed out by Path as the same
    /// instance, so a caller's changes to it show in this element.
    /// </summary>
    private GraphicsPath _clipPath;

    #endregion

    #region Constructors

    /// <summary>
    /// Sets up the lists before the path, and the order does not matter because neither step reads
    /// the other's result.
    /// </summary>
    public SvgClipPathElement()
        : base()
    {
        Initialize();
        this._clipPath = new GraphicsPath();
    }

    /// <summary>
    /// Stores the given prefix, parent and attribute table by reference, without copying them.
    /// </summary>
    public SvgClipPathElement(string prefix, Hashtable attributes, DrawingElement parent)
    {
        this._prefix = prefix;
        this._parent = parent;
        this._attributes = attributes;
        this._clipPath = new GraphicsPath();

        Initialize();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Initializes the element.
    /// </summary>
    private void Initialize()
    {
        // Each call assigns new lists to the inherited fields, replacing any lists held before.
        _animations = new ArrayList() {"animate",
                               "animateColor",
                               "animateMotion",
                               "animateTransform",
                               "discard"};
        _descriptives = new ArrayList() {
                                    "title",
                                    "desc",
                                    "metadata"};
        _containers = new ArrayList() {
                                  "container1",
                                  "container2",
                                  "container3"};
        _paintServers = new ArrayList() {
                                    "solidColor",
                                    "linearGradient",
                                    "radialGradient",
                                    "pattern"};
        // Ten shape names here and fifty-nine property names below make up the element's
        // recognised names.
        _shapes = new ArrayList() {
                              "shape1", "shape2", "shape3", "shape4", "shape5",
                              "shape6", "shape7", "shape8", "shape9", "shape10"};
        _properties = new ArrayList() {
                                  "property1", "property2", "property3", "property4", "property5",
                                  "property6", "property7", "property8", "property9", "property10",
                                  "property11", "property12", "property13", "property14", "property15",
                                  "property16", "property17", "property18", "property19", "property20",
                                  "property21", "property22", "property23", "property24", "property25",
                                  "property26", "property27", "property28", "property29", "property30",
                                  "property31", "property32", "property33", "property34", "property35",
                                  "property36", "property37", "property38", "property39", "property40",
                                  "property41", "property42", "property43", "property44", "property45",
                                  "property46", "property47", "property48", "property49", "property50",
                                  "property51", "property52", "property53", "property54", "property55",
                                  "property56", "property57", "property58", "property59"};
        // Two attribute defaults of 0 are added to an inherited table that this method does not
        // create.
        _attributeDefaults.Add("attribute1", 0);
        _attributeDefaults.Add("attribute2", 0);
    }

    /// <summary>
    /// Gets the clip rule of the element.
    /// </summary>
    public override SvgClipRule ClipRule
    {
        get { return this._clipRule; }
    }


    /// <summary>
    /// Gets the clip path of the element.
    /// </summary>
    public override GraphicsPath Path
    {
        get { return _clipPath; }
    }
    #endregion
}
