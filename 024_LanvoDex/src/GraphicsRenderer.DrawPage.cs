/*
 * Renders one PDF field dictionary, either through a dictionary reached from the field or from the
 * field itself, by choosing among several drawing paths. DrawPage gets a PdfDictionary from a
 * PdfReference that the field holds. It draws that dictionary through DrawPageContent when one
 * check passes, and calls BuildFieldAppearance when the catalog flag read by CanRender is false.
 * If neither path runs, the field's own entries and forceAppearance decide whether
 * BuildFieldAppearance runs. DrawPageContent picks a dictionary, shifts bounds for alignment,
 * settles a rotation and calls DrawPageLayer between SaveState and RestoreState.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    /// <summary>
    /// CanRender starts from this field to reach the catalog; when it is null, CanRender gives
    /// false.
    /// </summary>
    internal DocumentContext Document;

    private void DrawPage(PdfDictionary field, RectangleF bounds, string state, bool forceAppearance)
    {
        // The method stops unless this entry of the field is a PdfReference; the same entry is
        // turned into the parent dictionary below.
        if (!(field.ᜈ(PdfNamedAction.b("", 12)) is PdfReference))
            return;

        PdfDictionary parent = (field.ᜈ(PdfNamedAction.b("", 12)) as PdfReference).ᜅ() as PdfDictionary;
        if (parent == null)
            return;

        // drawn records whether either parent path ran; if one did, the field's own paths further
        // down are skipped.
        bool drawn = false;
        if (parent.ᜆ(PdfNamedAction.b("", 12)))
        {
            DrawPageContent(parent, bounds, state);
            drawn = true;
        }

        if (parent.ᜆ(PdfNamedAction.b("", 12)) && parent.ᜆ(PdfNamedAction.b("", 12)) && !CanRender)
        {
            // The parent's earlier value is kept so that the field's value is lent to the parent
            // only while BuildFieldAppearance runs, and is put back when there was one.
            IStatusHolder savedValue = null;
            if (field.ᜆ(PdfNamedAction.b("", 12)))
            {
                savedValue = parent.ᜈ(PdfNamedAction.b("", 12));
                parent.ᜀ(PdfNamedAction.b("", 12), field.ᜈ(PdfNamedAction.b("", 12)));
            }
            BuildFieldAppearance(parent, bounds);
            if (savedValue != null)
                parent.ᜀ(PdfNamedAction.b("", 12), savedValue);
            drawn = true;
        }

        if (drawn)
            return;

        // forceAppearance only has an effect once neither parent path has drawn anything.
        if (field.ᜆ(PdfNamedAction.b("", 12)) && field.ᜆ(PdfNamedAction.b("", 12)) && forceAppearance)
        {
            BuildFieldAppearance(field, bounds);
            return;
        }

        if (!field.ᜆ(PdfNamedAction.b("", 12)) || field.ᜆ(PdfNamedAction.b("", 12)))
            return;

        // Only a numeric entry equal to exactly 4 builds the appearance; a value that is not a
        // number, or any other number, draws nothing.
        NumericPrimitive flags = field.ᜈ(PdfNamedAction.b("", 12)) as NumericPrimitive;
        if (flags != null && flags.IntValue == 4)
            BuildFieldAppearance(field, bounds);
    }

    /// <summary>
    /// CanRender walks from Document to the catalog and accepts the settings entry as an inline
    /// dictionary or as a reference. Any null step, a missing dictionary or an entry that is not a
    /// PdfBoolean gives false; otherwise it returns the stored boolean.
    /// </summary>
    private bool CanRender
    {
        get
        {
            if (Document == null)
                return false;
            if (Document.ᜅ() == null)
                return false;
            if (Document.ᜅ().Document == null)
                return false;
            if (Document.ᜅ().Document.Catalog == null)
                return false;

            PdfDictionary settings = null;
            if (Document.ᜅ().Document.Catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfDictionary)
            {
                settings = Document.ᜅ().Document.Catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
            }
            else if (Document.ᜅ().Document.Catalog.ᜈ(PdfNamedAction.b("", 19)) is PdfReference)
            {
                settings = (Document.ᜅ().Document.Catalog.ᜈ(PdfNamedAction.b("", 19)) as PdfReference).ᜅ() as PdfDictionary;
            }

            if (settings == null)
                return false;

            bool result = false;
            if (settings.ᜈ(PdfNamedAction.b("", 19)) is PdfBoolean)
                result = (settings.ᜈ(PdfNamedAction.b("", 19)) as PdfBoolean).Value;
            return result;
        }
    }

    private void DrawPageContent(PdfDictionary field, RectangleF bounds, string state)
    {
        PdfDictionary appearance = field.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
        if (appearance == null)
        {
            PdfReference appearanceReference = field.ᜈ(PdfNamedAction.b("", 7)) as PdfReference;
            if (appearanceReference != null)
                appearance = appearanceReference.ᜅ() as PdfDictionary;
        }

        // Nothing is drawn without an appearance dictionary that passes this check.
        if (appearance == null || !appearance.ᜆ(PdfNamedAction.b("", 7)))
            return;

        PdfDictionary stream = null;
        if (appearance.ᜆ(PdfNamedAction.b("", 7)))
        {
            if (appearance.ᜈ(PdfNamedAction.b("", 7)) is PdfReference)
                stream = (appearance.ᜈ(PdfNamedAction.b("", 7)) as PdfReference).ᜅ() as PdfDictionary;
            else
                stream = appearance.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
        }

        PdfName fieldType = field.ᜈ(PdfNamedAction.b("", 7)) as PdfName;
        // Only when the field type matches is the selected dictionary narrowed further, first by
        // the field's string value and then by its state name.
        if (fieldType != null && fieldType.ᜅ() == PdfNamedAction.b("", 7))
        {
            PdfString value = field.ᜈ(PdfNamedAction.b("", 7)) as PdfString;
            if (value != null && stream.ᜆ(value.Value))
            {
                if (stream.ᜈ(value.Value) is PdfReference)
                    stream = (stream.ᜈ(value.Value) as PdfReference).ᜅ() as PdfDictionary;
            }

            PdfName appearanceState = field.ᜈ(PdfNamedAction.b("", 7)) as PdfName;
            if (appearanceState != null && stream.ᜆ(appearanceState.ᜅ()))
                stream = (stream.ᜈ(appearanceState.ᜅ()) as PdfReference).ᜅ() as PdfDictionary;
        }

        // An entry from the field is copied onto the selected dictionary before drawing.
        if (stream != null && field.ᜆ(PdfNamedAction.b("", 7)))
            stream.ᜀ(PdfNamedAction.b("", 7), field.ᜈ(PdfNamedAction.b("", 7)));

        if (field.ᜆ(PdfNamedAction.b("", 7))
            && field.ᜈ(PdfNamedAction.b("", 7)) is PdfName
            && (field.ᜈ(PdfNamedAction.b("", 7)) as PdfName).ᜅ() == PdfNamedAction.b("", 7))
        {
            int alignment = 0;
            if (field.ᜆ(PdfNamedAction.b("", 7)) && field.ᜈ(PdfNamedAction.b("", 7)) is NumericPrimitive)
                alignment = (field.ᜈ(PdfNamedAction.b("", 7)) as NumericPrimitive).IntValue;

            // Alignment 0 moves the box 1 unit right and 2 moves it 1.5 units left. A value of 1,
            // or any other value, leaves it unchanged. Because RectangleF is a struct, only the
            // local copy handed to DrawPageLayer moves.
            switch (alignment)
            {
                case 0:
                    bounds.X += 1f;
                    break;
                case 1:
                    break;
                case 2:
                    bounds.X -= 1.5f;
                    break;
            }
        }

        PdfDictionary resources = null;
        if (appearance.ᜆ(PdfNamedAction.b("", 7)))
        {
            if (appearance.ᜈ(PdfNamedAction.b("", 7)) is PdfReference)
                resources = (appearance.ᜈ(PdfNamedAction.b("", 7)) as PdfReference).ᜅ() as PdfDictionary;
            else
                resources = appearance.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;
        }

        // SaveState pairs with RestoreState at the end, so changes made while drawing do not
        // outlast this call; the early returns above come before the save, so they need no
        // restore.
        SaveState();
        // Rotation comes from up to three sources checked in order, and each later match overrides
        // the one before: the characteristics dictionary, then page rotation plus the field's
        // number, then the field's own number.
        int rotation = 0;

        if (state == PdfNamedAction.b("", 7) && field.ᜆ(PdfNamedAction.b("", 7)))
        {
            PdfDictionary characteristics;
            if (field.ᜈ(PdfNamedAction.b("", 7)) is PdfReference)
                characteristics = (field.ᜈ(PdfNamedAction.b("", 7)) as PdfReference).ᜅ() as PdfDictionary;
            else
                characteristics = field.ᜈ(PdfNamedAction.b("", 7)) as PdfDictionary;

            if (characteristics.ᜆ(PdfNamedAction.b("", 7)))
            {
                NumericPrimitive rotate = characteristics.ᜈ(PdfNamedAction.b("", 7)) as NumericPrimitive;
                if (rotate != null)
                    rotation = rotate.IntValue;
            }
        }

        if (state == PdfNamedAction.b("", 7) && field.ᜆ(PdfNamedAction.b("", 7)))
        {
            NumericPrimitive pageRotate = field.ᜈ(PdfNamedAction.b("", 7)) as NumericPrimitive;
            if (pageRotate != null)
                rotation = (GetPageRotation() + pageRotate.IntValue) % 360;
        }

        if ((state == PdfNamedAction.b("", 7) || state == PdfNamedAction.b("", 7)) && field.ᜆ(PdfNamedAction.b("", 7)))
        {
            NumericPrimitive annotationRotate = field.ᜈ(PdfNamedAction.b("", 7)) as NumericPrimitive;
            if (annotationRotate != null)
                rotation = annotationRotate.IntValue;
        }

        // The state name is added to the stream only when the stream lacks that entry, so
        // DrawPageLayer can see it; afterwards the entry is removed whenever the stream holds it.
        if (stream != null && !stream.ᜆ(PdfNamedAction.b("", 7)))
            stream.ᜀ(new PdfName(PdfNamedAction.b("", 7)), (IStatusHolder)new PdfName(state));

        // An empty rectangle skips drawing but still runs the cleanup and RestoreState.
        if (bounds != RectangleF.Empty)
            DrawPageLayer(stream, resources, bounds, rotation, state);

        if (stream != null && stream.ᜆ(PdfNamedAction.b("", 7)))
            stream.Remove(PdfNamedAction.b("", 7));

        RestoreState();
    }
}
