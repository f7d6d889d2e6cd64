/*
 * Writes a text-box-style shape to XML through an XmlWriter, as an abstract base whose subclasses
 * supply a numeric shape type and a shape name. Serialize opens one outer element and adds id,
 * reference, style, inset, fill and line attributes. It then calls overridable hooks for
 * properties and the text body, hands off to the base class's SerializeShape with the subclass
 * name, and closes the outer element last. Style attributes are built by FillStyleEntries into a
 * string list and joined by UtilityMethods.JoinItems. Every element opened here is closed in the
 * same method that opens it, so overriding hooks must leave the writer at the nesting depth they
 * found it.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio;

/// <summary>
/// Subclasses supply ShapeType and ShapeName and may override the empty virtual hooks to add
/// content at fixed points of the output.
/// </summary>
internal abstract class ShapeXmlSerializer : ShapeXmlWriter3
{
    /// <summary>
    /// Numeric shape type that Deserialize writes twice: once through string.Format and once as a
    /// plain interpolated attribute value.
    /// </summary>
    protected abstract int ShapeType();
    /// <summary>
    /// Passed to SerializeShape as the final step of Serialize, inside the outer element.
    /// </summary>
    protected abstract string ShapeName();
    /// <summary>
    /// Throws ArgumentNullException when the writer is null, and A_1 is never read. Writes one
    /// element with four attributes, two of them derived from ShapeType, and lets
    /// WriteShapeTypeContent add children before the element is closed.
    /// </summary>
    public override void Deserialize(System.Xml.XmlWriter A_0, System.Type A_1)
    {
        string msg;
        int num = 5;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }
        A_0.WriteStartElement(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        msg =
            $"{string.Format($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", this.ShapeType())}";
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", msg);
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{this.ShapeType()}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        // Runs after all attributes because XmlWriter rejects attributes once child content has
        // started.
        this.WriteShapeTypeContent(A_0);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Empty by default. Overrides write child content inside the element opened by Deserialize and
    /// must not close it.
    /// </summary>
    protected virtual void WriteShapeTypeContent(System.Xml.XmlWriter A_0)
    {
    }
    /// <summary>
    /// Both the writer and the shape must be non-null. The shape is read as a TextBoxShapeBase for
    /// its inset, fill, line and text members. A_2 and A_3 are only handed on to
    /// SerializeTextboxFill.
    /// </summary>
    public override void Serialize(System.Xml.XmlWriter A_0, XlsShape A_1, WorksheetPartWriter A_2,
        RelationsCollection A_3)
    {
        int num = 6;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        if (A_1 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        TextBoxShapeBase shape = A_1 as TextBoxShapeBase;
        A_0.WriteStartElement(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        // Reference-style value: a '#' prefix followed by the formatted InnerSpRecord.Instance.
        // The id attribute below uses the formatted ShapeId with no prefix.
        string widAttr =
            $"{'#'}{$"{string.Format($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1.InnerSpRecord.Instance)}"}";
        string idAttr =
            $"{$"{string.Format($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1.ShapeId)}"}";
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", idAttr);
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", widAttr);
        // Style attributes come before the inset attribute, and all attributes must precede the
        // nested element opened further down.
        this.WriteStringListAttribute(A_0, A_1);
        // An attribute is written in both branches: the InsetMode text when it is set, or a fixed
        // value when it is null.
        if (shape.InsetMode != null)
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{shape.InsetMode}");
        }
        else
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        // When filled, the fill fore colour is written unless FillColor is Transparent, and then
        // SerializeTextboxFill writes the fill details using the part writer and relations. When
        // not filled, a fixed attribute is written and the back colour follows under the same
        // Transparent check.
        if (shape.HasFill)
        {
            if (shape.FillColor != PresetColors.Transparent)
            {
                string fillForeColor =
                    $"{this.FormatColor(shape.Fill.ForeColor)}";
                A_0.WriteAttributeString(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", fillForeColor);
            }

            this.SerializeTextboxFill(A_0, shape, A_2, A_3);
        }
        else
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
            if (shape.FillColor != PresetColors.Transparent)
            {
                string fillBackColor =
                    $"{this.FormatColor(shape.Fill.BackColor)}";
                A_0.WriteAttributeString(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", fillBackColor);
            }
        }

        // Line attributes are written only when HasLineFormat is false: a fixed attribute, then
        // the line back colour unless it is Transparent, then the weight when it is positive.
        if (!shape.HasLineFormat)
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
            if (shape.Line.BackColor != PresetColors.Transparent)
            {
                string lineBackColor =
                    $"{this.FormatColor(shape.Line.BackColor)}";
                A_0.WriteAttributeString(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", lineBackColor);
            }

            if (shape.Line.Weight > 0)
            {
                // The weight value followed by a fixed suffix string, so a weight of 2 yields "2"
                // with that suffix appended.
                string lineWeight =
                    $"{shape.Line.Weight}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}";
                A_0.WriteAttributeString(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", lineWeight);
            }
        }

        // Hook that runs after every outer attribute is written, so anything it outputs sits
        // inside the outer element, ahead of the nested element below.
        this.WriteShapeProperties(A_0, A_1);
        // Opens a nested element that receives the joined style list, then an inner element with
        // one fixed attribute and the text body. Both are closed before SerializeShape runs.
        A_0.WriteStartElement(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        this.WriteShapeListAttribute(A_0, A_1);
        A_0.WriteStartElement($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        this.WriteTextBoxBody(A_0, A_1);
        A_0.WriteEndElement();
        A_0.WriteEndElement();
        // The base-class SerializeShape writes inside the outer element, which is closed only
        // after it returns.
        this.SerializeShape(A_0, A_1, this.ShapeName());
        A_0.WriteEndElement();
    }
    protected virtual void WriteShapeExtras(
        System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
    }
    protected virtual void WriteShapeProperties(
        System.Xml.XmlWriter A_0, XlsShape A_1)
    {
    }
    /// <summary>
    /// Writes one self-contained element with three fixed attributes after null checks on both
    /// arguments. The shape is checked but not otherwise read.
    /// </summary>
    protected void WriteNonVisualProperties(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        int num = 1;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        if (A_1 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        A_0.WriteStartElement(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Empty by default. Overrides write into the inner element opened in Serialize, which
    /// Serialize closes itself.
    /// </summary>
    protected virtual void WriteTextBoxBody(
        System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
    }
    /// <summary>
    /// Collects style entries and writes them joined with a fixed separator as one attribute.
    /// Unlike WriteJoinedAttribute, it writes the attribute even when the list is empty.
    /// </summary>
    internal void WriteShapeListAttribute(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        int num = 7;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        if (A_1 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        // A fresh list on each call keeps entries from earlier shapes out of this attribute.
        List<string> collection = new List<string>();
        this.FillStyleEntries(collection, A_1);
        string len =
            $"{MellaRio.Core.Spreadsheet.UtilityMethods.JoinItems($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", collection)}";
        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", len);
    }
    /// <summary>
    /// Uses the same entry collection as WriteShapeListAttribute but delegates to
    /// WriteJoinedAttribute, so the attribute is omitted only if an override of FillStyleEntries
    /// leaves the list empty.
    /// </summary>
    internal void WriteStringListAttribute(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        int num = 16;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        if (A_1 == null)
        {
            throw new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}");
        }

        List<string> collection = new List<string>();
        this.FillStyleEntries(collection, A_1);
        ShapeXmlSerializer.WriteJoinedAttribute(A_0, collection);
    }
    /// <summary>
    /// Writes nothing when the list is null or has no items. Otherwise it joins the items with a
    /// fixed separator into a single attribute value, so a two-item list produces one string with
    /// the separator between them.
    /// </summary>
    public static void WriteJoinedAttribute(
        System.Xml.XmlWriter A_0, System.Collections.Generic.List<string> A_1)
    {
        int num = 5;
        if (A_1 != null)
        {
            if (A_1.Count > 0)
            {
                string insetValue =
                    $"{MellaRio.Core.Spreadsheet.UtilityMethods.JoinItems($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1)}";
                A_0.WriteAttributeString(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", insetValue);
            }
        }
    }
    /// <summary>
    /// The first entry is fixed and always added. Rotation then adds key:value pairs: two for
    /// TopToBottom and CounterClockwise, one for Clockwise, and none for any other value. An
    /// auto-sized XlsComment adds one entry, and every pair in shape.acw is appended last, in the
    /// order its Keys enumerate.
    /// </summary>
    protected virtual void FillStyleEntries(
        System.Collections.Generic.List<string> A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        A_0.Add(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
        TextBoxShapeBase shape = A_1 as TextBoxShapeBase;
        if (shape != null)
        {
            TextRotationType textRotation = shape.TextRotation;
            switch (textRotation)
            {
                case MellaRio.TextRotationType.TopToBottom:
                    A_0.Add(
                        $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}{':'}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
                    A_0.Add(
                        $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}{':'}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
                    break;
                case MellaRio.TextRotationType.CounterClockwise:
                    A_0.Add(
                        $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}{':'}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
                    A_0.Add(
                        $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}{':'}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
                    break;
                case MellaRio.TextRotationType.Clockwise:
                    A_0.Add(
                        $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}{':'}{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
                    break;
            }
        }

        XlsComment comment = A_1 as XlsComment;
        if (comment != null)
        {
            if (comment.AutoSize)
            {
                A_0.Add(
                    $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[2]}");
            }
        }

        // Each extra pair is formatted as key, colon, value, so key k with value v gives "k:v".
        if (shape.acw.Count > 0)
        {
            foreach (string key in shape.acw.Keys)
            {
                A_0.Add(
                    $"{key}{':'}{shape.acw[key]}");
            }
        }
    }
    /// <summary>
    /// Writes up to three child elements before delegating to the base: HAlignment unless it is
    /// Left, VAlignment unless it is Top, and a fixed value when the text is not locked. Default
    /// settings produce no element.
    /// </summary>
    protected override void SerializeShapeAdditionalProperty(
        XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        int num = 18;
        if (A_0 == null)
        {
            throw (new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}"));
        }

        if (A_1 == null)
        {
            throw (new System.ArgumentNullException(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}"));
        }

        TextBoxShapeBase shape = A_1 as TextBoxShapeBase;
        if (shape.HAlignment != CommentHAlignType.Left)
        {
            A_0.WriteElementString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{shape.HAlignment}");
        }

        if (shape.VAlignment != CommentVAlignType.Top)
        {
            A_0.WriteElementString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{shape.VAlignment}");
        }

        if (!shape.IsTextLocked)
        {
            A_0.WriteElementString(
                $"{"\ufffb\ufffb\ufffa,ॹୈ๏ཤစጤᐴᔨᘤᜌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈ๏ཤစጤᐴᔨᘤᜌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈ\u0e4fྠစጤᐴᔨᘤᜌឨᡄᥠᩌ"[num]}");
        }

        // Base output follows these elements, which keeps their order in the XML fixed.
        base.SerializeShapeAdditionalProperty(A_0, A_1);
    }
    /// <summary>
    /// When Name is non-empty, writes a name attribute plus a namespaced attribute holding the
    /// formatted ShapeId; otherwise it writes a plain ShapeId attribute. In both cases it then
    /// writes a '#'-prefixed reference built from InnerSpRecord.Instance.
    /// </summary>
    protected void WriteShapeReference(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1)
    {
        int num = 15;
        string newShapeId =
            $"{'#'}{$"{string.Format($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1.InnerSpRecord.Instance)}"}";
        string tid =
            $"{string.Format($"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1.ShapeId)}";
        if (!string.IsNullOrEmpty(A_1.Name))
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", A_1.Name);
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}",
                tid);
        }
        else
        {
            A_0.WriteAttributeString(
                $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", tid);
        }

        A_0.WriteAttributeString(
            $"{"\ufffb\ufffb\ufffa,ॹୈഏาཞᄔጠᐬᑨᕤᙠᝌឨᡄᥠᩌ"[num]}", newShapeId);
    }
}
