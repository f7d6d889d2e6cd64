/*
 * Represents a shape drawing element: non-visual shape properties, shape properties, style and
 * text body, plus an Enabled flag kept in a small header. GetBytes writes that header between
 * ElementBeginMarker and ElementEndMarker, then the parts as tags 0 to 3. ReadFrom reads the
 * header first, then the tagged parts. It also accepts tags 5, 6 and 7 for Effects, Transform and
 * ExtraProps, which GetBytes does not write.
 */
using System.Xml;

/// <summary>
/// Shape Class
/// </summary>
internal class Shape2 : DrawingElement
{
    #region Fields
    internal Shape2 ChildShape;
    internal bool? IsHidden;
    internal NonVisualShapeProperties NonVisualShape;
    internal ShapeProperties2 ShapeProps;
    internal ShapeStyle Style;
    internal TextBody TextBody;
    internal Transform2D Transform;
    internal string ExtraText;
    internal BodyProperties Effects;
    internal bool? Enabled;
    internal ExtraProps ExtraProps;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    internal Shape2()
        : base("p:sp")
    { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="string_3">name</param>
    internal Shape2(string string_3)
        : base(string_3)
    { }
    #endregion

    #region Methods

    /// <summary>
    /// Converts to byte[]
    /// </summary>
    /// <returns>Binary array</returns>
    internal override byte[] GetBytes()
    {
        // The header has to come before the tagged parts, because ReadFrom reads it with a loop
        // that runs until ElementEndMarker before it starts its tag switch.
        this.class121_0.method_138(1);


        this.class121_0.method_54(UnitConverter.ElementBeginMarker);
        this.class121_0.method_58(0, this.Enabled);
        this.class121_0.method_54(UnitConverter.ElementEndMarker);

        this.vmethod_40(0, this.NonVisualShape);
        this.vmethod_40(1, this.ShapeProps);
        this.vmethod_40(2, this.Style);
        this.vmethod_40(3, this.TextBody);

        this.class121_0.method_139();
        return this.class121_0.method_121();
    }

    internal void ReadNode(XmlNode xmlNode_0)
    {
       
    }

    internal override void ReadFrom(BinaryStream class121_1)
    {
        // method_91(1) takes one step, at the point where GetBytes wrote ElementBeginMarker,
        // before the header loop starts.
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        class121_1.method_91(1);
        byte _byte;
        // The header loop stops only on ElementEndMarker; tag 0 is read as the Enabled value with
        // method_95.
        while (true)
        {
            _byte = class121_1.method_93();
            if (_byte == UnitConverter.ElementEndMarker)
            {
                break;
            }
            if (_byte == 0)
            {
                this.Enabled = class121_1.method_95();
            }
        }
        // Tags 0 to 3 mirror GetBytes. TextBody is rebuilt with the name "wps:txBody" and
        // Transform with "a:xfrm". Any other tag, including 4, goes to method_115 with nothing
        // stored.
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:

                    this.NonVisualShape = new NonVisualShapeProperties();
                    this.NonVisualShape.ReadBinary(class121_1);
                    break;
                case 1:
                    this.ShapeProps = new ShapeProperties2();
                    this.ShapeProps.ReadBinary(class121_1);
                    break;
                case 2:
                    this.Style = new ShapeStyle();
                    this.Style.ReadFrom(class121_1);
                    break;
                case 3:
                    this.TextBody = new TextBody("wps:txBody");
                    this.TextBody.ReadBinary(class121_1);
                    break;
                case 5:
                    this.Effects = new BodyProperties();
                    this.Effects.ReadBinary(class121_1);
                    break;
                case 6:
                    this.Transform = new Transform2D("a:xfrm");
                    this.Transform.vmethod_10(class121_1);
                    break;
                case 7:
                    this.ExtraProps = new ExtraProps();
                    this.ExtraProps.vmethod_10(class121_1);
                    break;
                default:
                    class121_1.method_115();
                    break;
            }
        }
        class121_1.method_90(num);
    }
    #endregion
}
