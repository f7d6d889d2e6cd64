/*
 * Fields are drawn in three ways. GetFormResources flattens a catalog dictionary, and nested
 * dictionaries for two chosen keys, into one bxn, resolving sprᝑ references. DrawTextFieldValue
 * builds a content string around the field's text, shifts it horizontally, and parses it into a
 * nested spr᷑ that renders with those resources. DrawAppearance translates, and may scale, to the
 * bounds before handing the appearance to an all object. Each drawing method brackets its
 * transform changes between ᜂ() and ᜃ().
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex
{
	internal partial class spr᷑ : spr᱐, IDisposable
	{
		private bxn GetFormResources()
		{
			bxn resources = new bxn();

			if (!gig.ᜅ().Document.Catalog.ᜆ(PdfNamedAction.b("", 0)))
			{
				return resources;
			}

			sprᝑ reference = gig.ᜅ().Document.Catalog.ᜈ(PdfNamedAction.b("", 0)) as sprᝑ;
			sprᶠ currentDictionary = reference.ᜅ() as sprᶠ;

			// When the dictionary holds the two-character key, the dictionary under that key is
			// walked instead.
			if (currentDictionary != null && currentDictionary.ᜆ(PdfNamedAction.b("㉵⩷", 0)))
			{
				currentDictionary = currentDictionary.ᜈ(PdfNamedAction.b("㉵⩷", 0)) as sprᶠ;
			}

			// A null currentDictionary throws on hlh() and is caught here, so any entries already
			// added are still returned.
			try
			{
				foreach (KeyValuePair<azy, ij> currentEntry in currentDictionary.hlh())
				{
					if (currentEntry.Key.ᜅ() == PdfNamedAction.b("", 0)
						|| currentEntry.Key.ᜅ() == PdfNamedAction.b("", 0))
					{
						ij entryValue = currentEntry.Value;
						// Entries may be given directly or through a sprᝑ reference, so both forms
						// are unwrapped before iterating.
						sprᶠ nestedDictionary = entryValue is sprᝑ
							? (entryValue as sprᝑ).ᜅ() as sprᶠ
							: entryValue as sprᶠ;

						foreach (KeyValuePair<azy, ij> nestedEntry in nestedDictionary.hlh())
						{
							ij nestedValue = nestedEntry.Value;
							if (nestedValue is sprᝑ)
							{
								nestedValue = (nestedValue as sprᝑ).ᜅ();
							}

							if (nestedEntry.Key.ᜅ() == PdfNamedAction.b("", 0) && gig != null)
							{
								resources.ᜁ(nestedEntry.Key.ᜅ(), new aao(gig.ᜅ(), nestedValue));
							}
							else
							{
								resources.ᜁ(nestedEntry.Key.ᜅ(), nestedValue);
							}
						}
					}
					else
					{
						ij val = currentEntry.Value;
						if (val is sprᝑ)
						{
							val = (val as sprᝑ).ᜅ();
						}
						resources.ᜁ(currentEntry.Key.ᜅ(), val);
					}
				}
			}
			catch (Exception)
			{
			}

			return resources;
		}

		private void DrawTextFieldValue(sprᶠ field, RectangleF bounds)
		{
			if (!gig.ᜅ().Document.Catalog.ᜆ(PdfNamedAction.b("", 1)))
			{
				return;
			}

			bxn resources = GetFormResources();
			string content = (field.ᜈ(PdfNamedAction.b("㍶㡸", 1)) as oo).ᜆ();
			string text = string.Empty;

			if (field.ᜈ(PdfNamedAction.b("㍶⽸", 1)) is oo)
			{
				text = (field.ᜈ(PdfNamedAction.b("㍶⽸", 1)) as oo).ᜆ();
			}

			if (field.ᜈ(PdfNamedAction.b("㍶⽸", 1)) is sprᝑ)
			{
				text = ((field.ᜈ(PdfNamedAction.b("㍶⽸", 1)) as sprᝑ).ᜅ() as oo).ᜆ();
			}

			// When this key is present, its value overrides any text read from the previous key.
			if (field.ᜆ(PdfNamedAction.b("ⅶ", 1)))
			{
				if (field.ᜈ(PdfNamedAction.b("ⅶ", 1)) is oo)
				{
					text = (field.ᜈ(PdfNamedAction.b("ⅶ", 1)) as oo).ᜆ();
				}

				if (field.ᜈ(PdfNamedAction.b("ⅶ", 1)) is sprᝑ
					&& (field.ᜈ(PdfNamedAction.b("ⅶ", 1)) as sprᝑ).ᜅ() is oo)
				{
					text = ((field.ᜈ(PdfNamedAction.b("ⅶ", 1)) as sprᝑ).ᜅ() as oo).ᜆ();
				}
			}

			content = content + PdfNamedAction.b("ⱶ典", 1) + text + PdfNamedAction.b("并⑸⽺㝼彾", 1);
			float offsetX = bounds.X;

			// Example: with a width of 100, a first integer of 10 and a 4-character text,
			// alignment 1 shifts by 100/10*6/2 = 30 and alignment 2 shifts by 60.
			if (field.ᜆ(PdfNamedAction.b("", 1)) && field.ᜆ(PdfNamedAction.b("♶", 1)))
			{
				int maxLength = (field.ᜈ(PdfNamedAction.b("", 1)) as azx).ᜀ();
				int alignment = (field.ᜈ(PdfNamedAction.b("♶", 1)) as azx).ᜀ();

				if (alignment == 1)
				{
					offsetX = offsetX + bounds.Width / maxLength * (maxLength - text.Length) / 2f;
				}
				else if (alignment == 2)
				{
					offsetX = offsetX + bounds.Width / maxLength * (maxLength - text.Length);
				}
			}

			ᜂ();
			ᜮ().ᜀ(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
			cho contentParser = new cho(Encoding.Default.GetBytes(content));
			// The nested renderer shares this instance's ᜮ() object, so the translation above
			// applies to its drawing.
			spr᷑ renderer = new spr᷑(contentParser.ᜆ(), resources, ᜮ(), gig, false, resources);
			renderer.ᜡ();
			ᜃ();
			renderer.Dispose();
		}

		private void DrawAppearance(sprᶠ appearance, sprᶠ field, RectangleF bounds, int level)
		{
			ᜂ();

			try
			{
				ᜮ().ᜀ(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));

				// The early return still runs the finally block, so ᜃ() stays paired with ᜂ().
				if (appearance == null)
				{
					return;
				}

				if (field != null && field.ᜆ(PdfNamedAction.b("쮈즊\uE28C\uF78E", 19)))
				{
					cbf box = field.ᜈ(PdfNamedAction.b("쮈즊\uE28C\uF78E", 19)) as cbf;
					RectangleF size = box.ᜄ();
					// This stretches the box to the bounds: a 100x25 box in 200x50 bounds scales
					// by 2 on both axes.
					ᜮ().ᜀ(new Matrix(bounds.Width / size.Width, 0f, 0f, bounds.Height / size.Height, 0f, 0f));
				}

				// A new Guid gives each all instance its own name string.
				Guid guid = Guid.NewGuid();
				all form = new all(appearance, guid.ToString());

				bxn iDs = all.ᜀ(form.ᜆ(), appearance);

				form.ᜀ(ᜧ().ᜅ());

				form.ᜀ(level);

				form.ᜀ(iDs, this);
			}
			finally
			{
				ᜃ();
			}
		}
	}
}
