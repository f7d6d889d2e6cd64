/*
 * Renders a page's annotation array one entry at a time, resolving each entry and its sub-values
 * whether they are stored inline or behind an IndirectReference. For every annotation it reads the
 * type names, rectangle and flag bits, then decides whether the annotation is visible. When the
 * form is an XFA form and holds a value for the field, that value is written into the annotation
 * first. Annotations that qualify are passed to DrawNestedElement, DrawPageElement, DrawLayer,
 * DrawAppearance or DrawMultilineText depending on which keys they carry. The renderer's shared
 * Opacity is lowered for one subtype and restored at the end of the same iteration.
 */
using LanvoDex.Actions;

internal partial class ContentStreamRenderer : System.IDisposable, IPageStyle
{
	private void DrawAnnotations(PdfArray annotations)
	{
		// key is passed unchanged to each PdfNamedAction.GetString call, which supplies the
		// dictionary key names and subtype names compared below.
		int key = 6;
		// bounds is declared outside the loop, so an annotation without the rectangle key is drawn
		// with the rectangle left by the previous annotation, or the default one for the first.
		System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
		PdfArray attributes = new PdfArray();
		for (int index = 0; index < annotations.GetCount(); index++)
		{
			PdfDictionary annotation = null;
			// Array entries can be inline dictionaries or references; both forms are reduced to a
			// PdfDictionary here.
			if (annotations.Get(index) is IndirectReference)
			{
				annotation = (annotations.Get(index) as IndirectReference).GetInnerObject() as PdfDictionary;
			}
			else
			{
				annotation = annotations.Get(index) as PdfDictionary;
			}

			string subtype = string.Empty;
			// savedOpacity keeps the Opacity in force before this annotation, so the check at the
			// end of the iteration can put it back.
			int savedOpacity = 255;
			string kind = "";

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				PdfName kindName = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfName;
				if (kindName != null)
				{
					kind = kindName.GetName();
				}
			}

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				PdfName subtypeName = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfName;
				if (subtypeName == null)
				{
					// The name may also be stored behind a reference, so it is unwrapped before
					// GetName is read.
					subtypeName = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfName;
				}
				subtype = subtypeName.GetName();
				if (subtype == PdfNamedAction.GetString("", key))
				{
					// Opacity is shared renderer state, so it is lowered to 125 only for this
					// subtype and restored by the matching check at the bottom of the loop.
					savedOpacity = Opacity;
					Opacity = 125;
				}
			}

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				PdfDictionary entries = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfDictionary;
				if (entries == null)
				{
					entries = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfDictionary;
				}
				if (entries.ContainsKey2(PdfNamedAction.GetString("", key)))
				{
					if (entries.GetValue(PdfNamedAction.GetString("", key)) is PdfString)
					{
						(entries.GetValue(PdfNamedAction.GetString("", key)) as PdfString).GetText();
					}
					else if (entries.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
					{
						((entries.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfString).GetText();
					}
				}
			}

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				// A value that is neither a reference nor an array falls back to an empty PdfArray
				// before ToRectangle converts it.
				PdfArray rectangle;
				if (annotation.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
				{
					rectangle = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfArray;
				}
				else if (annotation.GetValue(PdfNamedAction.GetString("", key)) is PdfArray)
				{
					rectangle = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfArray;
				}
				else
				{
					rectangle = new PdfArray();
				}
				bounds = rectangle.ToRectangle();
			}

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				attributes = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfArray;
				// The value can also sit behind a reference; any other value type leaves
				// attributes null.
				if (attributes == null && annotation.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
				{
					attributes = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfArray;
				}
			}

			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				PdfObject value = annotation.GetValue(PdfNamedAction.GetString("", key));
				if (value is IndirectReference)
				{
					value = (value as IndirectReference).GetInnerObject();
				}
				if (value is PdfDictionary)
				{
					PdfDictionary valueDictionary = value as PdfDictionary;
					if (valueDictionary.ContainsKey2(PdfNamedAction.GetString("", key)))
					{
						(valueDictionary.GetValue(PdfNamedAction.GetString("", key)) as PdfNumber).ToFloat();
					}
				}
			}

			bool show = true;
			// The flag bits are tested in order and the first set bit wins: bit 1 keeps show true,
			// otherwise bit 2 or bit 32 hides the annotation. For example, flags 3 shows it
			// because bit 1 is checked before bit 2, while flags 34 hides it through bit 2.
			// Without the key, show stays true.
			if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
			{
				int flags = (annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfNumber).ToInt();
				if ((flags & 1) == 1)
				{
					show = true;
				}
				else if ((flags & 2) == 2)
				{
					show = false;
				}
				else if ((flags & 32) == 32)
				{
					show = false;
				}
			}

			if (subtype == PdfNamedAction.GetString("", key))
			{
				// page may be null, in which case no document is found and the XFA step is
				// skipped.
				PdfFileDocument document = page == null ? null : page.GetDocumentObject().Document as PdfFileDocument;
				if (document != null)
				{
					LanvoDex.Widget.PdfFormWidget formWidget = document.Form as LanvoDex.Widget.PdfFormWidget;
					if (formWidget != null && formWidget.IsXFAForm && formWidget.XFAForm != null)
					{
						// The XFA value is looked up under the name that ComposeTitle builds from
						// the annotation. When it is found, it is stored on the annotation as a
						// PdfString and the annotation is made visible even if its flags hid it.
						string fieldName = ComposeTitle(annotation);
						string fieldValue = formWidget.XFAForm[fieldName];
						if (fieldValue != null)
						{
							if (!annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
							{
								annotation.SetValue2(PdfNamedAction.GetString("", key), new PdfString(fieldValue));
							}
							annotation.SetValue2(PdfNamedAction.GetString("", key), new PdfString(fieldValue));
							show = true;
						}
					}
				}
			}

			// Only these subtypes are drawn, and only when show is still true after the flag and
			// XFA checks.
			if ((subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)
				|| subtype == PdfNamedAction.GetString("", key)) && show)
			{
				if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
				{
					PdfDictionary appearance = null;
					if (annotation.GetValue(PdfNamedAction.GetString("", key)) is PdfDictionary)
					{
						appearance = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfDictionary;
					}
					else if (annotation.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
					{
						appearance = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfDictionary;
					}

					PdfStream stream = null;
					// The appearance stream is taken only when the entry is an IndirectReference;
					// an inline value leaves stream null and sends the annotation to
					// DrawNestedElement.
					if (appearance != null && appearance.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
					{
						stream = (appearance.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfStream;
					}
					if (stream != null)
					{
						// WriteValue runs on the stream before its Content.Length is read in the
						// next test.
						stream.WriteValue();
					}

					// A missing stream, or one whose content length is not exactly 3, is drawn
					// through DrawNestedElement; a stream of length 3 goes to DrawPageElement
					// instead.
					if (stream == null || stream.Content.Length != 3)
					{
						DrawNestedElement(annotation, bounds, subtype);
					}
					else
					{
						// Before DrawPageElement runs, a value found in the parent dictionary
						// (inline or referenced) is copied onto the annotation, so the drawing can
						// read it there.
						PdfDictionary parent = null;
						if (annotation.GetValue(PdfNamedAction.GetString("", key)) is PdfDictionary)
						{
							parent = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfDictionary;
						}
						else if (annotation.GetValue(PdfNamedAction.GetString("", key)) is IndirectReference)
						{
							parent = (annotation.GetValue(PdfNamedAction.GetString("", key)) as IndirectReference).GetInnerObject() as PdfDictionary;
						}
						if (parent != null && parent.ContainsKey2(PdfNamedAction.GetString("", key)))
						{
							annotation.SetValue2(PdfNamedAction.GetString("", key), parent.GetValue(PdfNamedAction.GetString("", key)));
						}
						DrawPageElement(annotation, bounds, subtype, show);
					}
				}
				else if (!annotation.ContainsKey2(PdfNamedAction.GetString("", key)) && annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
				{
					DrawPageElement(annotation, bounds, subtype, show);
				}
				else if (subtype == PdfNamedAction.GetString("", key) && kind == PdfNamedAction.GetString("", key))
				{
					// Graphics state is saved before DrawLayer and restored after it, so any state
					// it changes does not carry into later annotations.
					SaveGraphicsState();
					DrawLayer(null, null, bounds, 0, subtype);
					RestoreGraphicsState();
				}
				else if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)) && annotation.ContainsKey2(PdfNamedAction.GetString("", key)) && show)
				{
					DrawAppearance(annotation, bounds);
				}
				else if (annotation.ContainsKey2(PdfNamedAction.GetString("", key)) && !annotation.ContainsKey2(PdfNamedAction.GetString("", key)))
				{
					// A numeric value of 4 selects DrawAppearance; otherwise a name match selects
					// DrawMultilineText, and any other case draws nothing.
					PdfNumber number = annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfNumber;
					if (number != null && number.ToInt() == 4)
					{
						DrawAppearance(annotation, bounds);
					}
					else if (annotation.ContainsKey2(PdfNamedAction.GetString("", key))
						&& (annotation.GetValue(PdfNamedAction.GetString("", key)) as PdfName).GetName() == PdfNamedAction.GetString("", key))
					{
						DrawMultilineText(annotation, bounds);
					}
				}
			}

			// This repeats the subtype test used for the opacity change above, so Opacity returns
			// to its earlier value before the next annotation.
			if (subtype == PdfNamedAction.GetString("", key))
			{
				Opacity = savedOpacity;
			}
		}
	}
}
