/*
 * Models a group shape element built from a ConnectorNonVisual for its non-visual properties, a
 * ShapeProperties2 and a ShapeStyle. GetBytes and ReadFrom form the binary pair over tags 0 to 2,
 * and GetRelationshipTarget produces the element's XML text.
 */
using System.Linq;

internal class GroupShapeTree : DrawingElement
{
    internal ConnectorNonVisual NonVisualProps;
    internal ShapeProperties2 GroupProps;
    internal ShapeStyle Style;

    internal GroupShapeTree()
    {
        this.string_1 = "p";
    }
    internal GroupShapeTree(string string_2)
        : base(string_2)
    {
    }

    internal ElementKind GetKind2()
    {
        return ElementKind.const_222;
    }

    /// <summary>
    /// method_138(3) and method_139 bracket the tagged parts. The parts use tags 0, 1 and 2, with
    /// Style written through method_10 instead of method_8.
    /// </summary>
    internal override byte[] GetBytes()
    {
        this.class121_0.method_138(3);
        this.method_8(0, this.NonVisualProps);
        this.method_8(1, this.GroupProps);
        this.method_10(2, this.Style);
        this.class121_0.method_139();
        return this.class121_0.method_121();
    }
    /// <summary>
    /// Despite its name, this method builds the element's XML: the three parts in order inside an
    /// element named string_2.
    /// </summary>
    internal override string GetRelationshipTarget(string string_2)
    {
        this.stringBuilder_0.Append("<")
            .Append(string_2).Append(">");

        vmethod_39(this.NonVisualProps, null);
        vmethod_39(this.GroupProps, null);
        vmethod_39(this.Style, null);

        this.stringBuilder_0.Append("</")
          .Append(string_2).Append(">");

        return this.stringBuilder_0.ToString();
    }

    /// <summary>
    /// On reading, Style is rebuilt with the name "p:style", while the other two parts use their
    /// parameterless constructors; tags without a case here are read and not acted on.
    /// </summary>
    internal override void ReadFrom(BinaryStream class121_1)
    {
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:

                    this.NonVisualProps = new ConnectorNonVisual();
                    this.NonVisualProps.Deserialize(class121_1);
                    break;
                case 1:

                    this.GroupProps = new ShapeProperties2();
                    this.GroupProps.ReadBinary(class121_1);
                    break;
                case 2:

                    this.Style = new ShapeStyle("p:style");
                    this.Style.ReadFrom(class121_1);
                    break;
            }
        }
        class121_1.method_90(num);
    }
}
