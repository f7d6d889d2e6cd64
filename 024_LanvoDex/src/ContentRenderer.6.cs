/*
 * Walks an array of PDF objects, resolving each to a dictionary, and renders the ones whose type
 * is in a fixed set and that end up visible. Each pass reads a subtype and type name, a bounds
 * rectangle and a flags number, and may copy an XFA value into the dictionary first. Drawing goes
 * to TraverseNodeWithFlag, TraverseNode, DrawPageElement, DrawTextField or DrawFieldAppearance,
 * chosen by which entries the dictionary holds. The shared alphaLimit field is lowered to 125 for
 * one type and put back at the end of the same pass, so the drawing calls in between see the
 * lowered value.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Widget;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
	/// <summary>
	/// Each element may be a direct dictionary or a PdfReference; references are resolved with algz
	/// before any lookup.
	/// </summary>
	private void ProcessNode(PdfArray nodes)
	{
		// Declared outside the loop, so an entry without its own rectangle reuses the bounds of
		// the previous entry.
		RectangleF bounds = default(RectangleF);
		for (int i = 0; i < nodes.aovm(); i++)
		{
			PdfDictionary field = null;
			if (nodes.aovl(i) is PdfReference)
			{
				field = (nodes.aovl(i) as PdfReference).algz() as PdfDictionary;
			}
			else
			{
				field = nodes.aovl(i) as PdfDictionary;
			}
			string fieldType = string.Empty;
			// Holds the alphaLimit value to write back at the end of the pass; if the closing type
			// check passes without the earlier swap having run, 255 is what gets written.
			int savedAlphaLimit = 255;
			string subtype = "";
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				PdfName subtypeName = field.jqk(PdfNamedAction.b("", 15)) as PdfName;
				if (subtypeName != null)
				{
					subtype = subtypeName.EncodedName();
				}
			}
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				PdfName typeName = field.jqk(PdfNamedAction.b("", 15)) as PdfName;
				if (typeName == null)
				{
					typeName = (field.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfName;
				}
				fieldType = typeName.EncodedName();
				if (fieldType == PdfNamedAction.b("", 15))
				{
					// Saved before lowering so the end of the pass can put the value back.
					savedAlphaLimit = alphaLimit;
					alphaLimit = 125;
				}
			}
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				PdfDictionary parent = field.jqk(PdfNamedAction.b("", 15)) as PdfDictionary;
				if (parent == null)
				{
					parent = (field.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfDictionary;
				}
				if (parent.jqv(PdfNamedAction.b("", 15)))
				{
					if (parent.jqk(PdfNamedAction.b("", 15)) is PdfString)
					{
						(parent.jqk(PdfNamedAction.b("", 15)) as PdfString).lyc();
					}
					else if (parent.jqk(PdfNamedAction.b("", 15)) is PdfReference)
					{
						((parent.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfString).lyc();
					}
				}
			}
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				PdfArray rectangle;
				if (field.jqk(PdfNamedAction.b("", 15)) is PdfReference)
				{
					rectangle = (field.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfArray;
				}
				else if (field.jqk(PdfNamedAction.b("", 15)) is PdfArray)
				{
					rectangle = field.jqk(PdfNamedAction.b("", 15)) as PdfArray;
				}
				else
				{
					// An unrecognised value falls back to an empty array, so bounds still gets a
					// result from the conversion.
					rectangle = new PdfArray();
				}
				bounds = rectangle.__n7902699be42c8a8e46fbbb45();
			}
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				PdfObject entry = field.jqk(PdfNamedAction.b("", 15));
				if (entry is PdfReference)
				{
					entry = (entry as PdfReference).algz();
				}
				if (entry is PdfDictionary)
				{
					PdfDictionary entryDictionary = entry as PdfDictionary;
					if (entryDictionary.jqv(PdfNamedAction.b("", 15)))
					{
						(entryDictionary.jqk(PdfNamedAction.b("", 15)) as PdfNumber).adkw();
					}
				}
			}
			// Stays true when the flags entry is absent, or when none of the bits tested below is
			// set.
			bool isVisible = true;
			if (field.jqv(PdfNamedAction.b("", 15)))
			{
				int flags = (field.jqk(PdfNamedAction.b("", 15)) as PdfNumber).adkv();
				// Bit 1 wins over the others. For example, flags 3 keeps the entry visible even
				// though bit 2 is set, flags 34 hides it, and flags 0 leaves it visible.
				if ((flags & 1) == 1)
				{
					isVisible = true;
				}
				else if ((flags & 2) == 2)
				{
					isVisible = false;
				}
				else if ((flags & 32) == 32)
				{
					isVisible = false;
				}
			}
			if (fieldType == PdfNamedAction.b("", 15))
			{
				// The XFA step runs only when page is set and its document is a SignedPdfDocument
				// whose form is a PdfFormWidget holding XFA data.
				SignedPdfDocument document = page != null ? page.Page().Document as SignedPdfDocument : null;
				if (document != null)
				{
					PdfFormWidget form = document.Form as PdfFormWidget;
					if (form != null && form.IsXFAForm && form.XFAForm != null)
					{
						string fieldName = FormatResourceName(field);
						string fieldValue = form.XFAForm[fieldName];
						if (fieldValue != null)
						{
							// The first entry is added only when it is missing, while the second
							// is overwritten every time.
							if (!field.jqv(PdfNamedAction.b("", 15)))
							{
								field.jqj(PdfNamedAction.b("", 15), new PdfString(fieldValue));
							}
							field.jqj(PdfNamedAction.b("", 15), new PdfString(fieldValue));
							// An XFA value forces the entry visible, overriding any hiding bits
							// read from the flags.
							isVisible = true;
						}
					}
				}
			}
			// Only the listed types are drawn, and only when visible.
			if ((fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15) || fieldType == PdfNamedAction.b("", 15)) && isVisible)
			{
				if (field.jqv(PdfNamedAction.b("", 15)))
				{
					PdfDictionary appearance = null;
					if (field.jqk(PdfNamedAction.b("", 15)) is PdfDictionary)
					{
						appearance = field.jqk(PdfNamedAction.b("", 15)) as PdfDictionary;
					}
					else if (field.jqk(PdfNamedAction.b("", 15)) is PdfReference)
					{
						appearance = (field.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfDictionary;
					}
					MetadataStream stream = null;
					// The stream is taken only when the appearance entry is a reference that
					// resolves to a MetadataStream, so a null stream falls through to
					// TraverseNode.
					if (appearance != null && appearance.jqk(PdfNamedAction.b("", 15)) is PdfReference)
					{
						stream = (appearance.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as MetadataStream;
					}
					if (stream != null)
					{
						stream.snc();
					}
					// Only a stream whose smy result has exactly three items takes the flagged
					// path, after a value from defaults is copied into field when present.
					if (stream != null && stream.smy().Length == 3)
					{
						PdfDictionary defaults = null;
						if (field.jqk(PdfNamedAction.b("", 15)) is PdfDictionary)
						{
							defaults = field.jqk(PdfNamedAction.b("", 15)) as PdfDictionary;
						}
						else if (field.jqk(PdfNamedAction.b("", 15)) is PdfReference)
						{
							defaults = (field.jqk(PdfNamedAction.b("", 15)) as PdfReference).algz() as PdfDictionary;
						}
						if (defaults != null && defaults.jqv(PdfNamedAction.b("", 15)))
						{
							field.jqj(PdfNamedAction.b("", 15), defaults.jqk(PdfNamedAction.b("", 15)));
						}
						TraverseNodeWithFlag(field, bounds, fieldType, isVisible);
					}
					else
					{
						TraverseNode(field, bounds, fieldType);
					}
				}
				else if (!field.jqv(PdfNamedAction.b("", 15)) && field.jqv(PdfNamedAction.b("", 15)))
				{
					TraverseNodeWithFlag(field, bounds, fieldType, isVisible);
				}
				else if (fieldType == PdfNamedAction.b("", 15) && subtype == PdfNamedAction.b("", 15))
				{
					// Saving and restoring around the call keeps any state DrawPageElement changes
					// from leaking into the next entry.
					SaveGraphicsState();
					DrawPageElement(null, null, bounds, 0, fieldType);
					RestoreGraphicsState();
				}
				else if (field.jqv(PdfNamedAction.b("", 15)) && field.jqv(PdfNamedAction.b("", 15)) && isVisible)
				{
					DrawTextField(field, bounds);
				}
				else if (field.jqv(PdfNamedAction.b("", 15)) && !field.jqv(PdfNamedAction.b("", 15)))
				{
					PdfNumber kind = field.jqk(PdfNamedAction.b("", 15)) as PdfNumber;
					// A kind value of 4 is drawn as a text field. Otherwise a matching name entry
					// is drawn through its appearance, and any other entry is not drawn.
					if (kind != null && kind.adkv() == 4)
					{
						DrawTextField(field, bounds);
					}
					else if (field.jqv(PdfNamedAction.b("", 15)) && (field.jqk(PdfNamedAction.b("", 15)) as PdfName).EncodedName() == PdfNamedAction.b("", 15))
					{
						DrawFieldAppearance(field, bounds);
					}
				}
			}
			// Puts back the alphaLimit saved for this entry, so the lowered limit never carries
			// over to the next element.
			if (fieldType == PdfNamedAction.b("", 15))
			{
				alphaLimit = savedAlphaLimit;
			}
		}
	}
}
