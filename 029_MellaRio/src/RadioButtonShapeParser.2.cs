/*
 * Reads radio button form control elements from XML and attaches each resulting shape to its
 * worksheet. ParseShapeType creates the shape through the collection's app implementation.
 * ParseShapeContents then handles one child element per call, setting the check state, linked
 * cell, first-button flag and shading. DoWithAddingShape runs the base add logic and then
 * registers the button in the worksheet's option-button list.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Parses radio button form control shapes and registers them with their worksheet.
/// </summary>
internal class RadioButtonShapeParser : LineStyleLookup
{
    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes)
    {
        if (reader == null)
            throw new ArgumentNullException();
        // Without a collection the element is still skipped so the reader moves past it, and null
        // tells the caller nothing was created.
        if (shapes == null)
        {
            reader.Skip();
            return null;
        }
        return shapes.AppImplementation.CreateRadioButton(shapes as ShapeCollection);
    }

    protected override void ParseShapeContents(XmlReader reader, TextBoxShapeBase shape)
    {
        if (reader == null)
            throw new ArgumentNullException();
        if (shape == null)
            throw new ArgumentNullException();
        // Non-element nodes such as text or whitespace are skipped so the reader keeps advancing.
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }
        RadioButton radioButton = shape as RadioButton;
        // Shading is switched on at the start of each element handled here; only lockText switches
        // it off.
        radioButton.Display3DShading = true;
        string localName = reader.LocalName;
        if (localName == "checked")
        {
            // The element's integer content is cast straight to CheckState.
            radioButton.CheckState = (CheckState)reader.ReadElementContentAsInt();
            return;
        }
        else if (localName == "fmlaLink")
        {
            IWorksheet sheet = (radioButton.Worksheet as IWorksheet);
            // The element text is used as a cell reference and resolved through the worksheet
            // indexer.
            radioButton.LinkedCell = sheet[reader.ReadElementContentAsString()];
            return;
        }
        else if (localName == "firstButton")
        {
            radioButton.IsFirstButton = true;
            reader.Skip();
            return;
        }
        else if (localName == "lockText")
        {
            radioButton.Display3DShading = false;
            reader.Skip();
            return;
        }
        reader.Skip();
    }

    protected override void DoWithAddingShape(TextBoxShapeBase shape)
    {
        if (shape == null)
            throw new ArgumentNullException();
        // The base add logic runs first, and then the button is also added to the worksheet's
        // typed option-button collection.
        base.DoWithAddingShape(shape);
        var sheet = shape.Worksheet as XlsWorksheet;
        sheet.TypedOptionButtons.AddRadioButton(shape as IRadioButton);
    }
}
