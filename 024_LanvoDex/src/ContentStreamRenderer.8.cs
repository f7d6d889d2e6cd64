/*
 * Draws page elements by resolving PDF dictionaries, which may be stored directly or behind
 * IndirectReference objects, and passing them to DrawAppearance or DrawLayer. DrawPageElement
 * resolves an element's referenced dictionary and picks one path: DrawNestedElement,
 * DrawAppearance on that dictionary with an entry borrowed from the element, or DrawAppearance on
 * the element itself as a fallback. DrawNestedElement resolves target and parent dictionaries,
 * works out a rotation from the state string, and wraps DrawLayer in SaveGraphicsState and
 * RestoreGraphicsState. IsCatalogOptionEnabled reads a boolean from a dictionary reached through
 * the document catalog.
 */
using System;
using System.Drawing;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// The element's own entries are used only when neither path through the referenced dictionary
    /// draws anything; drawDefault gates the first fallback.
    /// </summary>
    private void DrawPageElement(PdfDictionary element, RectangleF bounds, string state, bool drawDefault)
    {
        // Only an IndirectReference is accepted here; a dictionary stored directly under this key
        // makes the method draw nothing.
        if (!(element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17)) is IndirectReference))
        {
            return;
        }
        PdfDictionary dict = (element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17)) as IndirectReference).GetInnerObject() as PdfDictionary;
        if (dict == null)
        {
            return;
        }
        // Records whether either dictionary-based path ran, so the element-level fallbacks below
        // are skipped once something has been drawn.
        bool drawn = false;
        if (dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            DrawNestedElement(dict, bounds, state);
            drawn = true;
        }
        // This path can run in addition to DrawNestedElement; both may draw for the same element.
        if (dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)) && dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)) && !IsCollapsed())
        {
            // The dictionary may be shared, so its current value is kept and the element's value
            // is written in only for the duration of DrawAppearance.
            PdfObject saved = null;
            if (element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                saved = dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17));
                dict.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", 17), element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17)));
            }
            DrawAppearance(dict, bounds);
            // Puts the saved value back so later users of the dictionary see it as it was before
            // this call.
            if (saved != null)
            {
                dict.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", 17), saved);
            }
            drawn = true;
        }
        if (drawn)
        {
            return;
        }
        // The first fallback draws the element itself, but only when the caller allows it through
        // drawDefault.
        if (element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)) && element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)) && drawDefault)
        {
            DrawAppearance(element, bounds);
            return;
        }
        if (element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)) && !element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 17)))
        {
            PdfNumber num = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfNumber;
            // With the other key missing, the element is drawn only when the number's aeds()
            // result equals 4; other values, or a non-number, draw nothing.
            if (num != null && num.aeds() == 4)
            {
                DrawAppearance(element, bounds);
            }
        }
    }

    /// <summary>
    /// Each link in the chain page, zvj(), Document, Catalog may be null, and any null gives false
    /// instead of an exception.
    /// </summary>
    private bool IsCatalogOptionEnabled
    {
        get
        {
            if (page == null)
            {
                return false;
            }
            if (page.zvj() == null)
            {
                return false;
            }
            if (page.zvj().Document == null)
            {
                return false;
            }
            if (page.zvj().Document.Catalog == null)
            {
                return false;
            }
            PdfDictionary dict = null;
            // The catalog entry may be a direct dictionary or an IndirectReference; both forms are
            // resolved to the same dictionary.
            if (page.zvj().Document.Catalog.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) is PdfDictionary)
            {
                dict = page.zvj().Document.Catalog.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfDictionary;
            }
            else if (page.zvj().Document.Catalog.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) is IndirectReference)
            {
                dict = (page.zvj().Document.Catalog.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            if (dict == null)
            {
                return false;
            }
            // Defaults to false, so a missing or non-boolean entry reads as disabled; otherwise
            // abwv() gives the result.
            bool enabled = false;
            if (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) is PdfBooleanObject)
            {
                enabled = (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfBooleanObject).abwv();
            }
            return enabled;
        }
    }

    private void DrawNestedElement(PdfDictionary element, RectangleF bounds, string state)
    {
        // The entry is tried first as a direct dictionary and then as an IndirectReference to one.
        PdfDictionary dict = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
        if (dict == null)
        {
            IndirectReference reference = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as IndirectReference;
            if (reference != (IndirectReference)null)
            {
                dict = reference.GetInnerObject() as PdfDictionary;
            }
        }
        // Without this entry there is nothing to draw, and the method returns before touching
        // graphics state.
        if (dict == null || !dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            return;
        }

        // target stays null when the entry resolves to neither form, and the later target uses
        // check for null.
        PdfDictionary target = null;
        if (dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            if (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) is IndirectReference)
            {
                target = (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                target = dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
            }
        }

        // Only for a matching kind is target narrowed, first by the element's string key and then
        // by its name key, each lookup replacing target with the resolved dictionary.
        PdfName kind = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfName;
        if (kind != (PdfName)null && kind.aeee() == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            PdfString key = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfString;
            if (key != null && target.ContainsKey2(key.mqm()))
            {
                if (target.kiu(key.mqm()) is IndirectReference)
                {
                    target = (target.kiu(key.mqm()) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
            }
            PdfName name = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfName;
            if (name != (PdfName)null && target.ContainsKey2(name.aeee()))
            {
                target = (target.kiu(name.aeee()) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
        }

        // Copies the element's value into target so DrawLayer sees it; this write is not undone
        // later.
        if (target != null && element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            target.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", 10), element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)));
        }

        if (element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10))
            && element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfName
            && (element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfName).aeee() == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            int num = 0;
            if (element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)) && element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfNumber)
            {
                num = (element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfNumber).aeds();
            }
            // A horizontal nudge keyed by the number: 0 moves bounds right by 1, 2 moves it left
            // by 1.5, and any other value, or a missing number treated as 0 only when present as
            // 0, changes nothing.
            switch (num)
            {
                case 0:
                    // RectangleF is a struct, so the shift affects only this call's bounds passed
                    // to DrawLayer, not the caller's rectangle.
                    bounds.X += 1f;
                    break;
                case 2:
                    bounds.X -= 1.5f;
                    break;
            }
        }

        // parent is resolved the same way as target and may be null if the entry is absent or not
        // a dictionary.
        PdfDictionary parent = null;
        if (dict.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            if (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) is IndirectReference)
            {
                parent = (dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                parent = dict.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
            }
        }

        // Paired with RestoreGraphicsState at the end, so anything DrawLayer changes in graphics
        // state is undone on return.
        SaveGraphicsState();
        // The three checks below run in order and a later match overwrites an earlier one; with no
        // match rotation stays 0.
        int rotation = 0;
        if (state == LanvoDex.Actions.PdfNamedAction.b("", 10) && element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            PdfDictionary settings;
            if (element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) is IndirectReference)
            {
                settings = (element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                settings = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
            }
            if (settings.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
            {
                PdfNumber value = settings.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfNumber;
                if (value != null)
                {
                    rotation = value.aeds();
                }
            }
        }
        if (state == LanvoDex.Actions.PdfNamedAction.b("", 10) && element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            PdfNumber value = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfNumber;
            if (value != null)
            {
                // Adds the page rotation and wraps at 360: a page rotation of 270 with a value of
                // 180 gives 450 % 360 = 90.
                rotation = (GetPageRotation() + value.aeds()) % 360;
            }
        }
        if ((state == LanvoDex.Actions.PdfNamedAction.b("", 10) || state == LanvoDex.Actions.PdfNamedAction.b("", 10))
            && element.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            PdfNumber value = element.kiu(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfNumber;
            if (value != null)
            {
                rotation = value.aeds();
            }
        }

        // If target lacks this entry, it gets one naming the current state before drawing.
        if (target != null && !target.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            target.kit(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 10)), (PdfObject)new PdfName(state));
        }
        // An all-zero rectangle skips DrawLayer, but graphics state is still saved and restored.
        if (bounds != RectangleF.Empty)
        {
            DrawLayer(target, parent, bounds, rotation, state);
        }
        // After drawing, this entry is removed from target whenever it is present.
        if (target != null && target.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            target.Remove(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        RestoreGraphicsState();
    }
}
