/*
 * Renders form-field content into the current graphics of a content stream operator set.
 * BuildResourceMap turns entries of the catalog's dictionary (keys produced by
 * PdfNamedAction.DecodeString) into a ResourceStore of resolved values. DrawTextBlock uses that
 * map to parse and run a small generated content stream for one field. DrawTemplateObject
 * translates and scales the graphics to a target rectangle, then renders an appearance stream.
 * Both drawing methods call CommitFillState before changing the transform and CommitPendingPaths
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

internal partial class ContentStreamOperators : ContentOperatorBase, IDisposable
{
    private ResourceStore BuildResourceMap()
    {
        PdfDictionary parentField;
        PdfReference tmpFieldsArray;
        ResourceStore tmpField2VauleDictionary = new ResourceStore();
        if (!Context.Page().Document.Catalog.ContainsKey(PdfNamedAction.DecodeString("Fields", 7)))
        {
            return tmpField2VauleDictionary;
        }

        tmpFieldsArray = Context.Page().Document.Catalog.GetItem(PdfNamedAction.DecodeString("Fields", 7)) as PdfReference;
        parentField = tmpFieldsArray.Resolve() as PdfDictionary;
        // If the resolved dictionary has the decoded Kids key, its value replaces the dictionary,
        // but only when that value is itself a PdfDictionary; otherwise parentField becomes null
        // and the loop below fails inside the try.
        if (parentField != null && parentField.ContainsKey(PdfNamedAction.DecodeString("Kids", 7)))
        {
            parentField = parentField.GetItem(PdfNamedAction.DecodeString("Kids", 7)) as PdfDictionary;
        }

        try
        {
            foreach (KeyValuePair<PdfName, IEnabledCheck> item in parentField.GetItems())
            {
                // For the two decoded keys, the value is treated as a nested dictionary whose
                // entries are copied into the store by their own names. Every other key is stored
                // directly under its name.
                if (item.Key.GetName() == PdfNamedAction.DecodeString("T", 7)
                    || item.Key.GetName() == PdfNamedAction.DecodeString("V", 7))
                {
                    IEnabledCheck fieldValue = item.Value;
                    PdfDictionary childFields;
                    // A nested value may be an indirect reference or an inline dictionary, and
                    // both forms are accepted.
                    if (fieldValue is PdfReference)
                    {
                        childFields = (fieldValue as PdfReference).Resolve() as PdfDictionary;
                    }
                    else
                    {
                        childFields = fieldValue as PdfDictionary;
                    }

                    foreach (KeyValuePair<PdfName, IEnabledCheck> widgetItem in childFields.GetItems())
                    {
                        IEnabledCheck widgetValue = widgetItem.Value;
                        // References are resolved before storing, so the store holds the target
                        // objects rather than PdfReference wrappers.
                        if (widgetValue is PdfReference)
                        {
                            widgetValue = (widgetValue as PdfReference).Resolve();
                        }

                        if (item.Key.GetName() == PdfNamedAction.DecodeString("NeedAppearances", 7) && Context != null)
                        {
                            // In this branch the resolved value is wrapped in a DisposableEntry
                            // together with the current page.
                            tmpField2VauleDictionary.Add(widgetItem.Key.GetName(), new DisposableEntry(Context.Page(), widgetValue));
                        }
                        else
                        {
                            tmpField2VauleDictionary.Add(widgetItem.Key.GetName(), widgetValue);
                        }
                    }
                }
                else
                {
                    IEnabledCheck tItem = item.Value;
                    if (tItem is PdfReference)
                    {
                        tItem = (tItem as PdfReference).Resolve();
                    }

                    // Non-matching entries also have their references resolved, so both branches
                    // store resolved values.
                    tmpField2VauleDictionary.Add(item.Key.GetName(), tItem);
                }
            }
        }
        catch (Exception)
        {
        }

        return tmpField2VauleDictionary;
    }

    /// <summary>
    /// Returns without drawing when the catalog lacks the decoded key. The resource map is rebuilt
    /// on every call.
    /// </summary>
    private void DrawTextBlock(PdfDictionary A_0, RectangleF A_1)
    {
        ResourceStore tmpField2VauleDictionary = null;
        string tmpFieldName = string.Empty, fieldValueString = string.Empty;
        float tmpPositionX = 0;
        int maxLength = 0, alignment = 0;
        if (!(Context.Page().Document.Catalog.ContainsKey(PdfNamedAction.DecodeString("Fields", 9))))
        {
            return;
        }

        tmpField2VauleDictionary = BuildResourceMap();
        tmpFieldName = (A_0.GetItem(PdfNamedAction.DecodeString("T", 9)) as PdfString).GetText();
        fieldValueString = string.Empty;
        // The value is read from A_0 as either a direct PdfString or a reference that resolves to
        // a string. The later checks overwrite earlier results, and the value stays empty when it
        // is absent or has another type.
        if (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) is PdfString)
        {
            fieldValueString = (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) as PdfString).GetText();
        }

        if (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) is PdfReference)
        {
            fieldValueString = ((A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) as PdfReference).Resolve() as PdfString).GetText();
        }

        if (A_0.ContainsKey(PdfNamedAction.DecodeString("V", 9)))
        {
            if (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) is PdfString)
            {
                fieldValueString = (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) as PdfString).GetText();
            }

            if (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) is PdfReference
                && (A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) as PdfReference).Resolve() is PdfString)
            {
                fieldValueString = ((A_0.GetItem(PdfNamedAction.DecodeString("V", 9)) as PdfReference).Resolve() as PdfString).GetText();
            }
        }

        tmpFieldName = tmpFieldName + PdfNamedAction.DecodeString("", 9) + fieldValueString + PdfNamedAction.DecodeString("", 9);
        tmpPositionX = A_1.X;
        if (A_0.ContainsKey(PdfNamedAction.DecodeString("Kids", 9)) && A_0.ContainsKey(PdfNamedAction.DecodeString("Kids", 9)))
        {
            maxLength = (A_0.GetItem(PdfNamedAction.DecodeString("Kids", 9)) as PdfNumber).IntValue();
            alignment = (A_0.GetItem(PdfNamedAction.DecodeString("Kids", 9)) as PdfNumber).IntValue();
            if (alignment == 1)
            {
                tmpPositionX += A_1.Width / maxLength * (maxLength - fieldValueString.Length) / 2;
            }
            else if (alignment == 2)
            {
                tmpPositionX += A_1.Width / maxLength * (maxLength - fieldValueString.Length);
            }
        }

        this.CommitFillState();
        // Translates the graphics to the rectangle's origin. The translation is not undone here,
        // so it stays on the shared Graphics after the call.
        this.GetGraphics().MultiplyTransform(new Matrix(1, 0, 0, 1, A_1.X, A_1.Y));
        // Encoding.Default depends on the platform: the ANSI code page on .NET Framework and UTF-8
        // on .NET Core.
        ContentParser parser = new ContentParser(Encoding.Default.GetBytes(tmpFieldName));
        // The nested operator set draws onto this same Graphics, with the field map passed as its
        // resources. It is disposed once drawing is done.
        ContentStreamOperators tmpPdfCanvas = new ContentStreamOperators(parser.Parse(), tmpField2VauleDictionary, this.GetGraphics(), Context, false, tmpField2VauleDictionary);

        tmpPdfCanvas.ApplyDefaultColor();
        this.CommitPendingPaths();

        tmpPdfCanvas.Dispose();
    }

    private void DrawTemplateObject(PdfDictionary A_0, PdfDictionary A_1, RectangleF A_2, int A_3)
    {
        PdfArray bbox;
        RectangleF tmpKidMediaBox;
        ContentStream2 tmpAppearanceStream;
        ResourceStore tmpResources;
        // Pending fill state is committed before the try, so the finally block only has to flush
        // paths, which it does even if rendering throws.
        this.CommitFillState();
        try
        {
            this.GetGraphics().MultiplyTransform(new Matrix(1, 0, 0, 1, A_2.X, A_2.Y));
            if (A_0 != null)
            {
                if (A_1 != null && A_1.ContainsKey(PdfNamedAction.DecodeString("BBox", 8)))
                {
                    bbox = A_1.GetItem(PdfNamedAction.DecodeString("BBox", 8)) as PdfArray;
                    tmpKidMediaBox = bbox.GetBounds();
                    // Scales the BBox bounds to the target size. For example, a BBox 50 wide and a
                    // target 100 wide gives an x scale of 2. When A_1 has no BBox, only the
                    // translation applies.
                    this.GetGraphics()
                        .MultiplyTransform(new Matrix(A_2.Width / tmpKidMediaBox.Width, 0, 0,
                            A_2.Height / tmpKidMediaBox.Height, 0, 0));
                }

                // A fresh GUID string gives each call its own resource key, which is then used to
                // look up the stream's resources.
                tmpAppearanceStream = new ContentStream2(A_0, System.Guid.NewGuid().ToString());
                tmpResources = ContentStream2.GetResources(tmpAppearanceStream.GetResourceKey(), A_0);
                tmpAppearanceStream.SetPage(this.GetRenderer().Page());
                tmpAppearanceStream.SetIndex(A_3);
                // Renders the stream with this operator set as the target, using the renderer's
                // page and the index A_3.
                tmpAppearanceStream.Render(tmpResources, this);
            }
        }
        finally
        {
            this.CommitPendingPaths();
        }
    }
}
