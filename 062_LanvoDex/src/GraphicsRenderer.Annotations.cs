/*
 * Walks a page's annotation array and draws each annotation that the current mode allows. Each
 * entry is resolved to a dictionary. Its type, subtype, rectangle, border, flags and related
 * dictionaries are read using keys produced by PdfNamedAction.DecryptString. A two-stage subtype
 * test then chooses, for screen or for print, which annotations go on. A kept annotation is drawn
 * in one of three ways: through DrawPageLayer from its appearance entry, through DrawPageLayer
 * with no stream for one subtype and type pair, or through BuildFieldAppearance.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Widget;

internal partial class GraphicsRenderer : IDisposable, IContentRenderer
{
    /// <summary>
    /// The isPrinting flag changes which subtypes are drawn and turns the XFA value step on or off.
    /// Each annotation is handled in full before the next, and the index goes up exactly once per
    /// pass, either at the early continue or at the end.
    /// </summary>
    private void RenderAnnotations(PdfArray annotations, bool isPrinting)
    {
        // Both locals are declared outside the loop. When an annotation lacks the rectangle key,
        // rect keeps the rectangle of the previous annotation, or the default empty rectangle for
        // the first one.
        RectangleF rect = default(RectangleF);
        PdfArray border = new PdfArray();
        int index = 0;
        while (index < annotations.Count)
        {
            PdfDictionary annotation;
            // An element may be an indirect reference or a direct dictionary. Either way it must
            // end up as a PdfDictionary, because the ContainsKey calls below are made on the
            // result with no null check.
            if (annotations.Get(index) is PdfReference)
            {
                annotation = (annotations.Get(index) as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                annotation = annotations.Get(index) as PdfDictionary;
            }

            // Both strings start empty, so a missing key simply makes every later subtype and type
            // comparison fail.
            string subtype = string.Empty;
            string typeName = "";

            // A type entry that is not a PdfName is ignored and typeName stays empty.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfName type = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfName;
                if (type != null)
                {
                    typeName = type.GetValue();
                }
            }

            // The subtype value must be a PdfName or a reference to one. Any other kind makes the
            // cast chain yield null before GetValue is called.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfName subtypeName = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfName;
                if (subtypeName == null)
                {
                    subtypeName = (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfName;
                }

                subtype = subtypeName.GetValue();
            }

            // This nested dictionary may be stored directly or by reference. Inside it, a string
            // entry is accepted as a PdfString or through a reference that resolves to one.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfDictionary info = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfDictionary;
                if (info == null)
                {
                    info = (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfDictionary;
                }

                if (info.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                {
                    if (info.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfString)
                    {
                        string contents = (info.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfString).Text;
                    }
                    else if (info.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfReference)
                    {
                        string contents = ((info.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfString).Text;
                    }
                }
            }

            // ToRectangleF converts the array into the rectangle later passed to DrawPageLayer and
            // BuildFieldAppearance.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfArray rectArray = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfArray;
                rect = rectArray.ToRectangleF();
            }

            // The border value may be a direct array or a reference. If it is neither, border
            // becomes null rather than keeping the empty array it started with.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                border = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfArray;
                if (border == null && annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfReference)
                {
                    border = (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfArray;
                }
            }

            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfObject characteristicsObject = annotation.Get(PdfNamedAction.DecryptString("changeme", 15));
                if (characteristicsObject is PdfReference)
                {
                    characteristicsObject = (characteristicsObject as PdfReference).GetObject();
                }

                if (characteristicsObject is PdfDictionary)
                {
                    PdfDictionary characteristicsDictionary = characteristicsObject as PdfDictionary;
                    if (characteristicsDictionary.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                    {
                        (characteristicsDictionary.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfNumber).GetIndex();
                    }
                }
            }

            // Annotations count as visible unless the flags say otherwise. This value only gates
            // the BuildFieldAppearance branch further down.
            bool visible = true;
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                int flags = (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfNumber).IntValue;
                // 8388608 is 2 to the 23rd, so only that one bit is tested. For example, flags
                // 8388610 gives 8388608, which hides the annotation, while flags 2 gives 0 and
                // leaves it visible.
                if ((flags & 8388608) > 0)
                {
                    visible = false;
                }
            }

            // This step runs only on screen, for one subtype, and only when the page's document
            // has an XFA form. It pushes the XFA data into the annotation before drawing.
            if (!isPrinting && subtype == PdfNamedAction.DecryptString("changeme", 15))
            {
                PdfNorvoTor document = Document.GetPage().Document as PdfNorvoTor;
                if (document != null)
                {
                    PdfFormWidget form = document.Form as PdfFormWidget;
                    if (form != null && form.IsXFAForm && form.XFAForm != null)
                    {
                        // BuildLabel turns the annotation into the name used to index the XFA
                        // form. A null result from the lookup means no value exists and the
                        // annotation is left as it is.
                        string fieldName = BuildLabel(annotation);
                        string fieldValue = form.XFAForm[fieldName];
                        if (fieldValue != null)
                        {
                            // The first key is filled only when it is absent, while the second is
                            // always overwritten. A found value also forces visible back to true,
                            // overriding the flag bit.
                            if (!annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                            {
                                annotation.Set(PdfNamedAction.DecryptString("changeme", 15), new PdfString(fieldValue));
                            }

                            annotation.Set(PdfNamedAction.DecryptString("changeme", 15), new PdfString(fieldValue));
                            visible = true;
                        }
                    }
                }
            }

            // On screen, five subtypes are drawn. When printing, this expression is false and the
            // check below decides instead.
            bool shown = !isPrinting
                && (subtype == PdfNamedAction.DecryptString("changeme", 15)
                    || subtype == PdfNamedAction.DecryptString("changeme", 15)
                    || subtype == PdfNamedAction.DecryptString("changeme", 15)
                    || subtype == PdfNamedAction.DecryptString("changeme", 15)
                    || subtype == PdfNamedAction.DecryptString("changeme", 15));
            if (!shown)
            {
                // This second test is true only when printing and only for two subtypes. An
                // annotation matching neither list is skipped at once.
                shown = (subtype == PdfNamedAction.DecryptString("changeme", 15)
                    || subtype == PdfNamedAction.DecryptString("changeme", 15))
                    && isPrinting;
            }

            if (!shown)
            {
                index++;
                continue;
            }

            // This path needs an appearance dictionary that holds the tested key. The visible flag
            // is not consulted here.
            if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfDictionary appearance = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfDictionary;
                if (appearance != null && appearance.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                {
                    PdfDictionary appearanceStream = null;
                    // The stream may be stored by reference or directly. If the key is absent,
                    // appearanceStream stays null all the way to DrawPageLayer.
                    if (appearance.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                    {
                        if (appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfReference)
                        {
                            appearanceStream = (appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfDictionary;
                        }
                        else
                        {
                            appearanceStream = appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfDictionary;
                        }
                    }

                    PdfName fieldType = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfName;
                    // For one field type, the stream is narrowed in two steps. It first moves to
                    // the sub-entry named by the value text, but only when that entry is a
                    // reference. It then moves to the entry named by the state name.
                    if (fieldType != null && fieldType.GetValue() == PdfNamedAction.DecryptString("changeme", 15))
                    {
                        PdfString value = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfString;
                        if (value != null && appearanceStream.ContainsKey(value.Text))
                        {
                            if (appearanceStream.Get(value.Text) is PdfReference)
                            {
                                appearanceStream = (appearanceStream.Get(value.Text) as PdfReference).GetObject() as PdfDictionary;
                            }
                        }

                        PdfName state = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfName;
                        // Unlike the step above, the entry found by the state name is assumed to
                        // be a reference. It is cast without a type check.
                        if (state != null && appearanceStream.ContainsKey(state.GetValue()))
                        {
                            appearanceStream = (appearanceStream.Get(state.GetValue()) as PdfReference).GetObject() as PdfDictionary;
                        }
                    }

                    // Resources are taken from the appearance dictionary, by reference or
                    // directly. They stay null when the key is missing.
                    PdfDictionary resources = null;
                    if (appearance.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                    {
                        if (appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfReference)
                        {
                            resources = (appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfDictionary;
                        }
                        else
                        {
                            resources = appearance.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfDictionary;
                        }
                    }

                    // SaveState and RestoreState bracket a single DrawPageLayer call. Any code
                    // added between them must keep the pair balanced.
                    SaveState();
                    int rotation = 0;
                    // Rotation stays 0 unless the annotation has this subtype and a
                    // characteristics dictionary holding a PdfNumber.
                    if (subtype == PdfNamedAction.DecryptString("changeme", 15)
                        && annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                    {
                        PdfDictionary characteristics;
                        if (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) is PdfReference)
                        {
                            characteristics = (annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfReference).GetObject() as PdfDictionary;
                        }
                        else
                        {
                            characteristics = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfDictionary;
                        }

                        if (characteristics.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                        {
                            PdfNumber rotate = characteristics.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfNumber;
                            if (rotate != null)
                            {
                                // The page rotation and the annotation's number are added without
                                // reducing modulo 360. For example, a page rotation of 90 plus 270
                                // passes 360.
                                rotation = GetPageRotation() + rotate.IntValue;
                            }
                        }
                    }

                    // When the stream lacks this key, the current subtype is written into it as a
                    // name. The stream is therefore changed in place before drawing.
                    if (appearanceStream != null && !appearanceStream.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
                    {
                        appearanceStream.Set(new PdfName(PdfNamedAction.DecryptString("changeme", 15)), new PdfName(subtype));
                    }

                    DrawPageLayer(appearanceStream, resources, rect, rotation, subtype);
                    RestoreState();
                }
            }
            else if (subtype == PdfNamedAction.DecryptString("changeme", 15)
                && typeName == PdfNamedAction.DecryptString("changeme", 15))
            {
                SaveState();
                DrawPageLayer(null, null, rect, 0, subtype);
                RestoreState();
            }
            else if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15))
                && annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15))
                && visible)
            {
                BuildFieldAppearance(annotation, rect);
            }
            else if (annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15))
                && !annotation.ContainsKey(PdfNamedAction.DecryptString("changeme", 15)))
            {
                PdfNumber number = annotation.Get(PdfNamedAction.DecryptString("changeme", 15)) as PdfNumber;
                if (number != null && number.IntValue == 4)
                {
                    BuildFieldAppearance(annotation, rect);
                }
            }

            index++;
        }
    }
}
