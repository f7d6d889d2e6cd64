/*
 * Builds radio button shapes while a drawing is loaded. ParseShapeType skips the current element
 * and asks the application host for a new radio button. ParseShapeContents handles one element at
 * a time, setting the check state, linked cell, first-button flag and 3D shading.
 * DoWithAddingShape lets the base class add the shape, then registers the button in its
 * worksheet's option button list.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;

internal class RadioButtonShapeParser : LineStyleLookup
{
    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");
        if (null == shapes)
            throw new ArgumentNullException("shapes");
        // The whole element is skipped, so none of its content is read here. The cast requires
        // shapes.AppImplementation to be an AppHost.
        reader.Skip();
        RadioButton rButton = (((AppHost)shapes.AppImplementation).CreateRadioButton(shapes as XlsShapesCollection) as RadioButton);
        return rButton;
    }

    protected override void ParseShapeContents(XmlReader reader, TextBoxShapeBase shape)
    {
        if (null == reader)
            throw new ArgumentNullException("reader");
        if (null == shape)
            throw new ArgumentNullException("shape");

        RadioButton radio = null;
        string localName;

        // Nodes that are not elements, such as text or whitespace, are skipped without changing
        // the button.
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }
        radio = shape as RadioButton;
        radio.Display3DShading = true;
        localName = reader.LocalName;
        if (null == localName)
        {
            reader.Skip();
            return;
        }
        if (localName == "checked")
        {
            // The integer content is cast to CheckState. ReadElementContentAsInt also moves the
            // reader past the element.
            radio.CheckState = (CheckState)reader.ReadElementContentAsInt();
        }
        else if (localName == "formula")
        {
            IWorksheet sheet = radio.Worksheet as IWorksheet;
            // The element text is used as a cell reference and looked up through the indexer of
            // the button's worksheet.
            radio.LinkedCell = sheet[reader.ReadElementContentAsString()];
        }
        else if (localName == "firstButton")
        {
            // Marker elements carry no value: their presence sets the flag, and Skip moves past
            // them.
            radio.IsFirstButton = true;
            reader.Skip();
        }
        else if (localName == "noThreeD")
        {
            radio.Display3DShading = false;
            reader.Skip();
        }
        else
        {
            reader.Skip();
        }
    }

    protected override void DoWithAddingShape(TextBoxShapeBase shape)
    {
        if (shape == null)
            throw new ArgumentNullException("shape");

        // The base class runs first, and then the button is added to the typed option button list.
        // shape.Worksheet must be an XlsWorksheet for the cast to succeed.
        base.DoWithAddingShape(shape);

        XlsWorksheet worksheet = (XlsWorksheet)shape.Worksheet;
        worksheet.TypedOptionButtons.AddRadioButton(shape as IRadioButton);
    }
}
