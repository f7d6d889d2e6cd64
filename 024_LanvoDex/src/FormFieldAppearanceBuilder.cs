/*
 * Gathers page-level entries into a PropertyDictionary: resource entries, fonts, nested child
 * objects and the page's annotations array. ReadFormFields drives the whole pass. It first draws
 * appearance templates for annotation fields when the document is a PdfFileDocument whose form has
 * NeedAppearances set. It then merges each collector's string-keyed dictionary through MergeInto,
 * and finally climbs a chain of parent dictionaries for more fonts and children. A single shared
 * instance is handed out by GetInstance, so defaultAppearance persists between calls on that
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

#region FormFieldAppearanceBuilder
/// <summary>
/// Builds the merged property set for one page at a time; the only instance state is the default
/// appearance string and the delimiter table used when parsing appearance operators.
/// </summary>
internal sealed class FormFieldAppearanceBuilder {
	/// <summary>
	/// Shared instance created on the first GetInstance call and returned by every later call.
	/// </summary>
	private static FormFieldAppearanceBuilder instance;
	/// <summary>
	/// Lock object assigned in the static constructor, so it exists before GetInstance can run.
	/// </summary>
	private static object instanceLock;
	/// <summary>
	/// Only overwritten when the form dictionary carries a string for the looked-up name, so
	/// otherwise a value from an earlier page of the shared instance is kept.
	/// </summary>
	private string defaultAppearance = string.Empty;
	/// <summary>
	/// Bracket characters removed from each operator name before it is compared in
	/// ParseAppearanceString.
	/// </summary>
	private char[] delimiterChars = new char[]
	{
		'(',
		')',
		'[',
		']',
		'<',
		'>' };

	#region CollectDirectEntry
	/// <summary>
	/// Returns zero or one entry: the raw value found under the stringKey 10 name in resources,
	/// stored under that same name without following references; an empty dictionary results when
	/// resources is null or the name is absent.
	/// </summary>
	private Dictionary<string, object> CollectDirectEntry(PdfDictionary resources, PdfPageBase page)
	{
		int stringKey = 10;
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (resources == null)
		{
			return result;
		}
		IVisibility entry = resources.jrm(PdfNamedAction.b("", stringKey));
		if (entry != null)
		{
			result.Add(PdfNamedAction.b("", stringKey), entry);
		}
		return result;
	}
	#endregion

	#region CollectFonts
	/// <summary>
	/// Collects fonts from two places in turn: the resources dictionary, then the resource table
	/// reached through the page dictionary. Each font is wrapped in a FontResolver2 keyed by its
	/// encoded name; because result uses Dictionary.Add, a name seen twice across both sources
	/// throws ArgumentException.
	/// </summary>
	private Dictionary<string, object> CollectFonts(PdfDictionary resources, PdfPageBase page)
	{
		int stringKey = 18;
		Dictionary<string, object> result = new Dictionary<string, object>();
		// Maps each resolved target object to the wrapper built for it, so names that reference
		// the same font object share one FontResolver2 instead of creating a second one.
		Dictionary<IVisibility, FontResolver2> resolved = new Dictionary<IVisibility, FontResolver2>();
		if (resources == null)
		{
			return result;
		}
		IVisibility fontEntry = resources.jrm(PdfNamedAction.b("", stringKey));
		if (fontEntry != null)
		{
			PdfDictionary fonts;
			// The font entry may be stored indirectly; a reference is resolved with alie,
			// otherwise the entry is used as a dictionary, and anything else yields null and skips
			// the loop.
			if (fontEntry is PdfReference)
			{
				fonts = (fontEntry as PdfReference).alie() as PdfDictionary;
			}
			else
			{
				fonts = fontEntry as PdfDictionary;
			}
			if (fonts != null)
			{
				foreach (KeyValuePair<PdfName, IVisibility> pair in fonts.jrw())
				{
					if (pair.Value is PdfReference)
					{
						PdfReference reference = pair.Value as PdfReference;
						if (!resolved.ContainsKey(reference.alie()))
						{
							PdfDictionary fontDictionary = reference.alie() as PdfDictionary;
							// jsc runs on the resolved font dictionary only the first time that
							// target is seen, before it is wrapped.
							fontDictionary.jsc();
							FontResolver2 font = new FontResolver2(page, reference.alie());
							result.Add(pair.Key.GetEncodedValue(), font);
							resolved.Add(reference.alie(), font);
						}
						else
						{
							result.Add(pair.Key.GetEncodedValue(), resolved[reference.alie()]);
						}
					}
					else
					{
						// Direct (non-reference) entries are wrapped as they stand and never
						// shared.
						result.Add(pair.Key.GetEncodedValue(), new FontResolver2(page, pair.Value));
					}
				}
			}
		}
		// The second source is looked up in page.Dictionary under the same name; its value is
		// treated as a reference whose target is wrapped in a ResourceTable, and the name is
		// looked up once more inside that table.
		IVisibility pageEntry = page.Dictionary.jrm(PdfNamedAction.b("", stringKey));
		if (pageEntry == null)
		{
			return result;
		}
		fontEntry = new ResourceTable((pageEntry as PdfReference).alie() as PdfDictionary).jrm(PdfNamedAction.b("", stringKey));
		if (fontEntry == null)
		{
			return result;
		}
		PdfDictionary pageFonts = fontEntry as PdfDictionary;
		if (pageFonts == null)
		{
			return result;
		}
		// Each entry of the page-level table is added without the sharing cache used for the first
		// source.
		foreach (KeyValuePair<PdfName, IVisibility> pair in pageFonts.jrw())
		{
			if (pair.Value is PdfDictionary)
			{
				result.Add(pair.Key.GetEncodedValue(), (pair.Value as PdfReference).alie());
			}
			result.Add(pair.Key.GetEncodedValue(), new FontResolver2(page, pair.Value));
		}
		return result;
	}
	#endregion

	#region WrapResourceEntries
	/// <summary>
	/// Resolves the stringKey 2 entry of resources, direct or by reference, and wraps every value
	/// in its own FontResolver2. Unlike CollectFonts there is no sharing, so two names pointing to
	/// one object get two wrappers. Empty on null resources, a missing entry or a non-dictionary
	/// target.
	/// </summary>
	internal static Dictionary<string, object> WrapResourceEntries(PdfDictionary resources, PdfPageBase page)
	{
		int stringKey = 2;
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (resources == null)
		{
			return result;
		}
		IVisibility entry = resources.jrm(PdfNamedAction.b("", stringKey));
		if (entry == null)
		{
			return result;
		}
		PdfDictionary entries;
		if (entry is PdfReference)
		{
			entries = (entry as PdfReference).alie() as PdfDictionary;
		}
		else
		{
			entries = entry as PdfDictionary;
		}
		if (entries == null)
		{
			return result;
		}
		foreach (KeyValuePair<PdfName, IVisibility> pair in entries.jrw())
		{
			if (pair.Value is PdfReference)
			{
				result.Add(pair.Key.GetEncodedValue(), new FontResolver2(page, (pair.Value as PdfReference).alie()));
			}
			else
			{
				result.Add(pair.Key.GetEncodedValue(), new FontResolver2(page, pair.Value));
			}
		}
		return result;
	}
	#endregion

	#region WrapChildFields
	/// <summary>
	/// Wraps each child of the stringKey 3 entry in a PageObjectRenderer named by its key. For
	/// referenced children whose alig() is non-null, LayerOrder is copied from alig().alhs and
	/// truncated to int; direct children keep the renderer's own LayerOrder.
	/// </summary>
	internal static Dictionary<string, object> WrapChildFields(PdfDictionary source)
	{
		int stringKey = 3;
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (source == null)
		{
			return result;
		}
		// jrx is checked first so a missing entry returns empty before any cast is attempted.
		if (!source.jrx(PdfNamedAction.b("", stringKey)))
		{
			return result;
		}
		IVisibility children;
		if (source.jrm(PdfNamedAction.b("", stringKey)) is PdfDictionary)
		{
			children = source.jrm(PdfNamedAction.b("", stringKey));
		}
		else
		{
			// Any entry that is not a direct dictionary is assumed to be a reference here; a
			// target that is not a dictionary is rejected just below.
			children = (source.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie();
		}
		if (!(children is PdfDictionary))
		{
			return result;
		}
		foreach (KeyValuePair<PdfName, IVisibility> pair in ((PdfDictionary)children).jrw())
		{
			if (pair.Value is PdfReference)
			{
				PdfReference reference = pair.Value as PdfReference;
				PdfDictionary child = reference.alie() as PdfDictionary;
				PageObjectRenderer renderer = new PageObjectRenderer(child, pair.Key.GetEncodedValue());
				if (reference.alig() != null)
				{
					renderer.LayerOrder = (int)reference.alig().alhs;
				}
				result.Add(pair.Key.GetEncodedValue(), renderer);
			}
			else
			{
				PdfDictionary child = pair.Value as PdfDictionary;
				result.Add(pair.Key.GetEncodedValue(), new PageObjectRenderer(child, pair.Key.GetEncodedValue()));
			}
		}
		return result;
	}
	#endregion

	#region CollectChildFields
	/// <summary>
	/// Same walk as WrapChildFields on the stringKey 15 entry, but every child yields a renderer. A
	/// reference with negative alia, or one whose target is neither a dictionary nor a further
	/// reference, yields a renderer over a fresh empty PdfDictionary.
	/// </summary>
	internal Dictionary<string, object> CollectChildFields(PdfDictionary source)
	{
		int stringKey = 15;
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (source == null)
		{
			return result;
		}
		if (!source.jrx(PdfNamedAction.b("", stringKey)))
		{
			return result;
		}
		IVisibility children;
		if (source.jrm(PdfNamedAction.b("", stringKey)) is PdfDictionary)
		{
			children = source.jrm(PdfNamedAction.b("", stringKey));
		}
		else
		{
			children = (source.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie();
		}
		if (!(children is PdfDictionary))
		{
			return result;
		}
		Dictionary<PdfName, IVisibility> entries = ((PdfDictionary)children).jrw();
		foreach (KeyValuePair<PdfName, IVisibility> pair in entries)
		{
			PdfDictionary child = new PdfDictionary();
			if (pair.Value is PdfReference)
			{
				if ((pair.Value as PdfReference).alia >= 0)
				{
					IVisibility target = (pair.Value as PdfReference).alie();
					if (target is PdfDictionary)
					{
						child = target as PdfDictionary;
					}
					else if (target is PdfReference)
					{
						// A reference that resolves to another reference is followed exactly one
						// more step.
						child = (target as PdfReference).alie() as PdfDictionary;
					}
				}
				result.Add(pair.Key.GetEncodedValue(), new PageObjectRenderer(child, pair.Key.GetEncodedValue()));
			}
			else
			{
				child = pair.Value as PdfDictionary;
				result.Add(pair.Key.GetEncodedValue(), new PageObjectRenderer(child, pair.Key.GetEncodedValue()));
			}
		}
		return result;
	}
	#endregion

	#region CollectWidgetEntries
	/// <summary>
	/// Like CollectChildFields on the stringKey 12 entry, except that direct (non-reference)
	/// children are skipped entirely and alia is not checked before resolving.
	/// </summary>
	internal Dictionary<string, object> CollectWidgetEntries(PdfDictionary source)
	{
		int stringKey = 12;
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (source == null)
		{
			return result;
		}
		if (!source.jrx(PdfNamedAction.b("", stringKey)))
		{
			return result;
		}
		IVisibility children;
		if (source.jrm(PdfNamedAction.b("", stringKey)) is PdfDictionary)
		{
			children = source.jrm(PdfNamedAction.b("", stringKey));
		}
		else
		{
			children = (source.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie();
		}
		if (!(children is PdfDictionary))
		{
			return result;
		}
		Dictionary<PdfName, IVisibility> entries = ((PdfDictionary)children).jrw();
		foreach (KeyValuePair<PdfName, IVisibility> pair in entries)
		{
			PdfDictionary child = new PdfDictionary();
			if (!(pair.Value is PdfReference))
			{
				continue;
			}
			IVisibility target = (pair.Value as PdfReference).alie();
			if (target is PdfDictionary)
			{
				child = target as PdfDictionary;
			}
			else if (target is PdfReference)
			{
				child = (target as PdfReference).alie() as PdfDictionary;
			}
			result.Add(pair.Key.GetEncodedValue(), new PageObjectRenderer(child, pair.Key.GetEncodedValue()));
		}
		return result;
	}
	#endregion

	#region ReadFormFields
	/// <summary>
	/// Appearances are built before anything is merged, so the annotation dictionaries already
	/// carry their generated appearance entries when the annotations array is stored in the result.
	/// The collectors are then merged in a fixed order: direct entry, fonts, static child wrap,
	/// child fields, widget entries.
	/// </summary>
	public PropertyDictionary ReadFormFields(PdfPageBase page)
	{
		int stringKey = 6;
		PropertyDictionary properties = new PropertyDictionary();
		PdfDictionary resources = page.GetResources();
		PdfArray annotations = page.dcr();
		if (page.Document is PdfFileDocument && page.Document.Form != null && page.Document.Form.NeedAppearances)
		{
			this.BuildFieldAppearances(annotations, page.Document.Catalog, properties);
		}
		// MergeInto returns the same object it was given, so these reassignments keep a single
		// PropertyDictionary throughout.
		properties = MergeInto(properties, this.CollectDirectEntry(resources, page));
		properties = MergeInto(properties, this.CollectFonts(resources, page));
		properties = MergeInto(properties, WrapChildFields(resources));
		properties = MergeInto(properties, this.CollectChildFields(resources));
		properties = MergeInto(properties, this.CollectWidgetEntries(resources));
		if (annotations != null)
		{
			// The annotations array goes in under the stringKey 6 name, the same name the parent
			// chain below is followed by.
			properties.AddEntry(PdfNamedAction.b("", stringKey), annotations);
		}
		// HashSet.Add returns false for a dictionary already visited, which ends the loop when the
		// parent chain loops back on itself instead of walking forever.
		HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
		while (resources != null && resources.jrx(PdfNamedAction.b("", stringKey)) && visited.Add(resources))
		{
			PdfDictionary parent;
			if (resources.jrm(PdfNamedAction.b("", stringKey)) is PdfReference)
			{
				parent = (resources.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie() as PdfDictionary;
			}
			else
			{
				parent = resources.jrm(PdfNamedAction.b("", stringKey)) as PdfDictionary;
			}
			// The next step uses the parent's own stringKey 6 entry only when it is a direct
			// dictionary; a reference there produces null and stops the climb after this pass.
			resources = parent.jrm(PdfNamedAction.b("", stringKey)) as PdfDictionary;
			// Each value of the parent that itself has a stringKey 6 entry contributes the fonts
			// and child objects of that nested dictionary.
			foreach (KeyValuePair<PdfName, IVisibility> pair in parent.jrw())
			{
				PdfDictionary entry;
				if (pair.Value is PdfReference)
				{
					entry = (pair.Value as PdfReference).alie() as PdfDictionary;
				}
				else
				{
					entry = pair.Value as PdfDictionary;
				}
				if (!entry.jrx(PdfNamedAction.b("", stringKey)))
				{
					continue;
				}
				PdfDictionary nested = null;
				if (entry.jrm(PdfNamedAction.b("", stringKey)) is PdfReference)
				{
					nested = (entry.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie() as PdfDictionary;
				}
				else
				{
					nested = entry.jrm(PdfNamedAction.b("", stringKey)) as PdfDictionary;
				}
				properties = MergeInto(properties, this.CollectFonts(nested, page));
				properties = MergeInto(properties, WrapChildFields(nested));
			}
		}
		return properties;
	}
	#endregion

	#region ParseAppearanceString
	/// <summary>
	/// Converts an appearance string to bytes with Encoding.Default, parses it into operations and
	/// records selected operands in a new dictionary. Each operator name has the bracket delimiters
	/// stripped and is trimmed before comparison. The three recognised cases store, respectively,
	/// the first operand, all operands joined by a separator, or the first two operands under two
	/// names.
	/// </summary>
	private PdfDictionary ParseAppearanceString(string appearance)
	{
		int stringKey = 1;
		PdfDictionary result = new PdfDictionary();
		ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(appearance));
		ClipRegion operations = parser.ParseOperations();
		foreach (ContentOperation2 operation in operations)
		{
			string name = operation.xio();
			string[] operands = operation.xim();
			operation.xip();
			char[] delimiters = this.delimiterChars;
			for (int index = 0; index < delimiters.Length; index++)
			{
				char delimiter = delimiters[index];
				if (name.Contains(delimiter.ToString()))
				{
					name = name.Replace(delimiter.ToString(), "");
				}
			}
			string trimmed = name.Trim();
			if (trimmed == PdfNamedAction.b("", stringKey))
			{
				// Operations with too few operands are ignored rather than indexed out of range.
				if (operands != null && operands.Length >= 1)
				{
					result.jrl(new PdfName(PdfNamedAction.b("", stringKey)), new PdfStringObject(operands[0]));
				}
			}
			else if (trimmed == PdfNamedAction.b("", stringKey))
			{
				result.jrl(new PdfName(PdfNamedAction.b("", stringKey)), new PdfStringObject(string.Join(PdfNamedAction.b("", stringKey), operands)));
			}
			else if (trimmed == PdfNamedAction.b("", stringKey))
			{
				if (operands != null && operands.Length >= 2)
				{
					result.jrl(new PdfName(PdfNamedAction.b("", stringKey)), new PdfStringObject(operands[0]));
					result.jrl(new PdfName(PdfNamedAction.b("", stringKey)), new PdfStringObject(operands[1]));
				}
			}
		}
		return result;
	}
	#endregion

	#region ParseColor
	/// <summary>
	/// Builds an opaque Color from 1, 3 or 4 numeric strings; any other count gives opaque black.
	/// Components are scaled by 255 only when every one is at most 1, e.g. "0.5" gives gray 127 and
	/// "1 0 0" gives red 255. "0.5 2 0" is left unscaled and gives (0, 2, 0). With four values the
	/// first becomes alpha: "0 1 0 0" gives alpha 0, red 255. Color.FromArgb throws
	/// ArgumentException for any result outside 0–255, such as "300".
	/// </summary>
	private Color ParseColor(string[] components)
	{
		int alpha = 0;
		int red = 0;
		int green = 0;
		int blue = 0;
		float[] values = new float[components.Length];
		for (int index = 0; index < components.Length; index++)
		{
			values[index] = float.Parse(components[index]);
		}
		alpha = 255;
		red = 0;
		green = 0;
		blue = 0;
		if (values.Length == 1)
		{
			if (values[0] <= 1f)
			{
				values[0] = values[0] * 255f;
			}
			// Casting to int truncates, so 0.5 × 255 = 127.5 becomes 127.
			int gray = (int)values[0];
			blue = gray;
			green = gray;
			red = gray;
		}
		else if (values.Length == 3)
		{
			if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f)
			{
				values[0] = values[0] * 255f;
				values[1] = values[1] * 255f;
				values[2] = values[2] * 255f;
			}
			red = (int)values[0];
			green = (int)values[1];
			blue = (int)values[2];
		}
		else if (values.Length == 4)
		{
			if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f && values[3] <= 1f)
			{
				values[0] = values[0] * 255f;
				values[1] = values[1] * 255f;
				values[2] = values[2] * 255f;
				values[3] = values[3] * 255f;
			}
			alpha = (int)values[0];
			red = (int)values[1];
			green = (int)values[2];
			blue = (int)values[3];
		}
		return Color.FromArgb(alpha, red, green, blue);
	}
	#endregion

	#region BuildFieldAppearances
	/// <summary>
	/// Generates a template-based appearance for each qualifying annotation. The form's default
	/// appearance supplies the fallback font name and color, and each field's own appearance
	/// string, when present, supplies font, size and color. The text is drawn into a PdfTemplate
	/// sized to the field's rectangle, and the template reference is stored back into the field
	/// dictionary. A null or empty annotations array returns before anything is touched, including
	/// properties.
	/// </summary>
	private void BuildFieldAppearances(PdfArray annotations, PdfAcroForm catalog, PropertyDictionary properties)
	{
		int stringKey = 16;
		if (annotations == null)
		{
			return;
		}
		if (annotations.aowo() == 0)
		{
			return;
		}
		PdfDictionary acroForm = null;
		if (catalog.jrm(PdfNamedAction.b("", stringKey)) is PdfDictionary)
		{
			acroForm = catalog.jrm(PdfNamedAction.b("", stringKey)) as PdfDictionary;
		}
		else if (catalog.jrm(PdfNamedAction.b("", stringKey)) is PdfReference)
		{
			acroForm = (catalog.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie() as PdfDictionary;
		}
		if (acroForm != null && acroForm.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
		{
			this.defaultAppearance = (acroForm.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value;
		}
		if (properties != null)
		{
			// A PdfBoolean(true) entry is added to the caller's properties once any annotations
			// exist, before any field is examined.
			properties.AddEntry(PdfNamedAction.b("", stringKey), new PdfBoolean(true));
		}
		PdfDictionary parsedDefault = this.ParseAppearanceString(this.defaultAppearance);
		PdfDictionary fieldAppearance = null;
		string defaultFontName = string.Empty;
		if (parsedDefault.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
		{
			// The leading '/' of a PDF name operand is stripped so the bare font name can be
			// passed to System.Drawing.Font.
			defaultFontName = (parsedDefault.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value.TrimStart(new char[] { '/' });
		}
		Color defaultColor = Color.Empty;
		if (parsedDefault.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
		{
			string[] parts = (parsedDefault.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value.Split(new char[] { ' ' });
			defaultColor = this.ParseColor(parts);
		}
		string text = string.Empty;
		string fontSize = PdfNamedAction.b("", stringKey);
		Color textColor = Color.Black;
		string fontName = string.Empty;
		RectangleF bounds = RectangleF.Empty;
		// format and flags are created once for all fields; LineAlignment starts as Middle and is
		// only ever changed to Top inside the loop.
		PdfStringFormat format = new PdfStringFormat();
		format.LineAlignment = PdfVerticalAlignment.Middle;
		int flags = 0;
		for (int index = 0; index < annotations.aowo(); index++)
		{
			PdfDictionary field = null;
			if (annotations.aown(index) is PdfReference)
			{
				field = (annotations.aown(index) as PdfReference).alie() as PdfDictionary;
			}
			else
			{
				field = annotations.aown(index) as PdfDictionary;
			}
			if (!(field.jrm(PdfNamedAction.b("", stringKey)) is PdfName))
			{
				continue;
			}
			if ((field.jrm(PdfNamedAction.b("", stringKey)) as PdfName).GetEncodedValue() != PdfNamedAction.b("", stringKey))
			{
				continue;
			}
			if (!(field.jrm(PdfNamedAction.b("", stringKey)) is PdfName))
			{
				continue;
			}
			if ((field.jrm(PdfNamedAction.b("", stringKey)) as PdfName).GetEncodedValue() == PdfNamedAction.b("", stringKey))
			{
				if (!(field.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject))
				{
					continue;
				}
				text = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value;
			}
			int quadding = 0;
			if (field.jrx(PdfNamedAction.b("", stringKey)) && field.jrm(PdfNamedAction.b("", stringKey)) is PdfNumber)
			{
				quadding = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfNumber).admf();
			}
			// Quadding 0, 1 and 2 map to left, center and right; any other value leaves the
			// alignment chosen for the previous field.
			switch (quadding)
			{
			case 0:
				format.Alignment = PdfTextAlignment.Left;
				break;
			case 1:
				format.Alignment = PdfTextAlignment.Center;
				break;
			case 2:
				format.Alignment = PdfTextAlignment.Right;
				break;
			}
			if (field.jrx(PdfNamedAction.b("", stringKey)) && field.jrm(PdfNamedAction.b("", stringKey)) is PdfNumber)
			{
				flags = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfNumber).admf();
				// Only bit 4096 of the flags is examined; when it is set, text is anchored to the
				// top.
				if ((flags & 4096) == 4096)
				{
					format.LineAlignment = PdfVerticalAlignment.Top;
				}
			}
			if ((field.jrm(PdfNamedAction.b("", stringKey)) as PdfName).GetEncodedValue() == PdfNamedAction.b("", stringKey))
			{
				string selected = string.Empty;
				Dictionary<string, IVisibility> options = null;
				if (field.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
				{
					selected = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value;
				}
				else if (field.jrm(PdfNamedAction.b("", stringKey)) is PdfReference)
				{
					selected = ((field.jrm(PdfNamedAction.b("", stringKey)) as PdfReference).alie() as PdfStringObject).Value;
				}
				// For fields of the option type, an export value found in the option pairs is
				// replaced by its display string, and a non-string display value yields empty
				// text.
				if (!string.IsNullOrEmpty(selected))
				{
					options = this.ParseOptionPairs(field.jrm(PdfNamedAction.b("", stringKey)));
					if (options != null && options.ContainsKey(selected))
					{
						string optionText;
						if (options[selected] is PdfStringObject)
						{
							optionText = (options[selected] as PdfStringObject).Value;
						}
						else
						{
							optionText = string.Empty;
						}
						text = optionText;
					}
				}
			}
			if (!(field.jrm(PdfNamedAction.b("", stringKey)) is PdfArray))
			{
				continue;
			}
			bounds = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfArray).__n7902699be42c8a8e46fbbb45();
			SizeF size = bounds.Size;
			// Fields whose rectangle has zero height are skipped, which also keeps the fallback
			// font size below from being zero.
			if (size.Height == 0f)
			{
				continue;
			}
			if (field.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
			{
				string appearance = (field.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value;
				fieldAppearance = this.ParseAppearanceString(appearance);
			}
			// fieldAppearance is declared outside the loop, so a field without its own appearance
			// string reuses the one parsed for an earlier field.
			if (fieldAppearance != null)
			{
				fontName = (fieldAppearance.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value.TrimStart(new char[] { '/' });
				fontSize = (fieldAppearance.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value;
				textColor = this.ParseColor((fieldAppearance.jrm(PdfNamedAction.b("", stringKey)) as PdfStringObject).Value.Split(new char[] { ' ' }));
			}
			Font font = null;
			PdfSolidBrush brush;
			if (field.jrm(PdfNamedAction.b("", stringKey)) is PdfStringObject)
			{
				if (float.Parse(fontSize) != 0f)
				{
					font = new Font(fontName, float.Parse(fontSize));
				}
				brush = new PdfSolidBrush(new PdfRGBColor(textColor));
			}
			else
			{
				// Without an appearance string on the field, the size is 85% of the field height,
				// e.g. a 20-unit field gets a 17-point font in the default font and color.
				font = new Font(defaultFontName, bounds.Size.Height * 0.85f);
				brush = new PdfSolidBrush(new PdfRGBColor(defaultColor));
			}
			// The layout box starts at the template origin, keeps the field width and adds 2.1 to
			// the height, e.g. 100×20 becomes 100×22.1.
			RectangleF layout = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 2.1f);
			// Nothing is drawn unless text, font name, font size and font are all present, so such
			// a field keeps its existing appearance.
			if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
			{
				LanvoDex.Graphics.PdfTrueTypeFont trueTypeFont = new LanvoDex.Graphics.PdfTrueTypeFont(font, true);
				PdfTemplate template = new PdfTemplate(bounds.Size, false);
				template.Graphics.StreamWriter.WriteText(PdfNamedAction.b("", stringKey));
				template.Graphics.cfi();
				template.Graphics.DrawString(text, trueTypeFont, brush, layout, format);
				template.Graphics.StreamWriter.WriteMarker();
				PdfDictionary appearanceDictionary = new PdfDictionary();
				appearanceDictionary.jru(PdfNamedAction.b("", stringKey), new PdfReference((IActionCollection)template));
				field.jru(PdfNamedAction.b("", stringKey), appearanceDictionary);
			}
			// Per-field values are cleared and the System.Drawing font is disposed after each
			// field so the next field starts from empty text, name and size.
			text = string.Empty;
			fontName = string.Empty;
			fontSize = string.Empty;
			textColor = Color.Empty;
			if (font != null)
			{
				font.Dispose();
			}
		}
	}
	#endregion

	#region ParseOptionPairs
	/// <summary>
	/// Maps each option pair's first string to its second element, e.g. [[(a) (Apple)] [(b)
	/// (Banana)]] gives "a" → (Apple) and "b" → (Banana). The source may be an array or a reference
	/// to one. Elements that are not arrays, have fewer than two items or start with a non-string
	/// are skipped, and a repeated first string makes Dictionary.Add throw ArgumentException.
	/// </summary>
	private Dictionary<string, IVisibility> ParseOptionPairs(IVisibility source)
	{
		Dictionary<string, IVisibility> result = new Dictionary<string, IVisibility>();
		PdfArray options = null;
		if (source is PdfReference)
		{
			options = (source as PdfReference).alie() as PdfArray;
		}
		else if (source is PdfArray)
		{
			options = source as PdfArray;
		}
		if (options == null)
		{
			return result;
		}
		if (options.aowo() <= 0)
		{
			return result;
		}
		for (int index = 0; index < options.aowo(); index++)
		{
			if (!(options.aown(index) is PdfArray))
			{
				continue;
			}
			PdfArray pair = options.aown(index) as PdfArray;
			if (pair.aowo() < 2 || !(pair.aown(0) is PdfStringObject))
			{
				continue;
			}
			result.Add((pair.aown(0) as PdfStringObject).Value, pair.aown(1));
		}
		return result;
	}
	#endregion

	#region MergeInto
	/// <summary>
	/// Copies every pair into target through AddEntry in enumeration order and returns target
	/// itself, not a copy.
	/// </summary>
	internal static PropertyDictionary MergeInto(PropertyDictionary target, Dictionary<string, object> entries)
	{
		foreach (KeyValuePair<string, object> entry in entries)
		{
			target.AddEntry(entry.Key, entry.Value);
		}
		return target;
	}
	#endregion

	#region GetInstance
	/// <summary>
	/// The first call builds the instance inside instanceLock; once instance is set, calls skip the
	/// lock and return the same object.
	/// </summary>
	public static FormFieldAppearanceBuilder GetInstance()
	{
		if (instance == null)
		{
			lock (instanceLock)
			{
				instance = new FormFieldAppearanceBuilder();
			}
		}
		return instance;
	}
	#endregion

	/// <summary>
	/// Public, so callers can also create separate instances with their own defaultAppearance
	/// besides the shared one.
	/// </summary>
	public FormFieldAppearanceBuilder()
	{
	}

	/// <summary>
	/// Runs before the first use of the type, guaranteeing instanceLock is non-null when
	/// GetInstance locks on it.
	/// </summary>
	static FormFieldAppearanceBuilder()
	{
		instanceLock = new object();
	}
}
#endregion
