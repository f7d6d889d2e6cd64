/*
 * Renders a page's content elements with the thread culture switched to invariant, walking a form
 * array from the resource dictionary before and after drawing. RenderContent picks ParentResources
 * over the page's own dictionary and walks the array once with true. It then saves the graphics
 * state, runs each content element and restores the state only when vie() returns null, before
 * resetting state and walking the array again with false. ReleaseManaged disposes fonts, the
 * matrix, content elements and cached brushes, while ClearResources only drops references;
 * BuildResources flattens a catalog dictionary and FormatEntry builds a name from parent links.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
	internal void RenderContent(bool useDash)
	{
		// Every name lookup in this method passes this same key to PdfNamedAction.b, so both walks
		// read the same dictionary entry.
		int key = 11;
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		UseDash = useDash;

		ResourceDictionary2 dictionary = resources;
		// When ParentResources is set, it replaces the page's own resources for both walks.
		if (ParentResources != null)
		{
			dictionary = ParentResources;
		}

		if (dictionary != null && dictionary.ajin(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			PdfArray fields = dictionary.ajio(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
			if (fields != null)
			{
				WalkFormNode(fields, true);
			}
		}

		// The state is saved before any operator runs so that transforms and clipping set by the
		// content can be undone; that happens only when vie() returns null.
		GraphicsState state = vhs().Save();
		if (contentElements != null)
		{
			foreach (ActionItem item in contentElements)
			{
				RenderOperators(item);
			}
		}

		if (vie() == null)
		{
			vhs().Restore(state);
		}

		if (dictionary != null && dictionary.ajin(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			PdfArray pending = dictionary.ajio(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
			dictionary.ajim(LanvoDex.Actions.PdfNamedAction.b("", key));
			if (pending != null)
			{
				// Renderer state is reset before the second walk, which passes false instead of
				// true.
				InitializeState();
				WalkFormNode(pending, false);
			}
		}

		Thread.CurrentThread.CurrentCulture = culture;
	}

	public void Dispose()
	{
		// Managed teardown happens here, so the finalizer is suppressed.
		ReleaseManaged(true);
		GC.SuppressFinalize(this);
	}

	protected void ReleaseManaged(bool disposing)
	{
		// disposed is set even on the finalizer path, so a Dispose call after that releases
		// nothing.
		if (!disposed && disposing)
		{
			if (resources != null)
			{
				foreach (object value in resources.ajim().Values)
				{
					// Only FontResource values with a non-null rqc are disposed; other values are
					// only removed by the Clear below.
					if (value is FontResource && (value as FontResource).rqc != null)
					{
						(value as FontResource).rqc.Dispose();
					}
				}

				resources.ajim().Clear();
				resources = null;
			}

			if (baseMatrix3 != null)
			{
				baseMatrix3.Dispose();
				baseMatrix3 = null;
			}

			if (cache != null)
			{
				cache = null;
			}

			if (graphicsStates != null)
			{
				graphicsStates.Clear();
				graphicsStates = null;
			}

			if (contentElements != null)
			{
				foreach (ActionItem item in contentElements)
				{
					item.Dispose();
				}

				contentElements.vlz();
				contentElements = null;
			}

			// Every cached brush is disposed before the cache is emptied, so no brush stays in the
			// cache after it has been disposed.
			foreach (KeyValuePair<string, Brush> entry in BrushCache)
			{
				entry.Value.Dispose();
			}

			BrushCache.Clear();
		}

		disposed = true;
	}

	~PageRenderer()
	{
		ReleaseManaged(false);
	}

	/// <summary>
	/// Unlike ReleaseManaged, this drops references without disposing fonts or content elements.
	/// </summary>
	internal void ClearResources()
	{
		if (resources != null)
		{
			resources = null;
		}

		if (contentElements != null)
		{
			contentElements.vlz();
			contentElements = null;
		}
	}

	private int GetRotation()
	{
		// A null Page, or any angle other than the three below, gives 0; for example,
		// RotateAngle180 gives 180.
		int rotation = 0;
		if (Page != null)
		{
			if (Page.wyc() == PdfPageRotateAngle.RotateAngle90)
			{
				rotation = 90;
			}
			else if (Page.wyc() == PdfPageRotateAngle.RotateAngle180)
			{
				rotation = 180;
			}
			else if (Page.wyc() == PdfPageRotateAngle.RotateAngle270)
			{
				rotation = 270;
			}
		}

		return rotation;
	}

	private ResourceDictionary2 BuildResources()
	{
		int key = 7;
		ResourceDictionary2 result = new ResourceDictionary2();
		// Without the catalog entry, an empty dictionary is returned.
		if (!Page.wyd().Document.Catalog.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			return result;
		}

		PdfDictionary form = null;
		// The entry may be a direct dictionary or a reference, which is resolved through Target.
		if (Page.wyd().Document.Catalog.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfDictionary)
		{
			form = Page.wyd().Document.Catalog.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
		}
		else if (Page.wyd().Document.Catalog.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference)
		{
			form = (Page.wyd().Document.Catalog.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
		}

		// One level of nesting under the same name is descended when it is present.
		if (form != null && form.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			form = form.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
		}

		// Any exception ends the walk, and the entries added so far are still returned.
		try
		{
			foreach (KeyValuePair<PdfName, PdfObject> entry in form.jet())
			{
				// Entries matching these names have their sub-dictionaries flattened into the
				// result by item key; other entries are stored under their own key after
				// dereferencing.
				if (entry.Key.aaxi() == LanvoDex.Actions.PdfNamedAction.b("", key)
					|| entry.Key.aaxi() == LanvoDex.Actions.PdfNamedAction.b("", key))
				{
					PdfObject value = entry.Value;
					PdfDictionary group;
					if (value is PdfReference)
					{
						group = (value as PdfReference).Target() as PdfDictionary;
					}
					else
					{
						group = value as PdfDictionary;
					}

					foreach (KeyValuePair<PdfName, PdfObject> item in group.jet())
					{
						PdfObject resource = item.Value;
						if (resource is PdfReference)
						{
							resource = (resource as PdfReference).Target();
						}

						// Under this branch each item is wrapped in a FontResource, but only when
						// a Page exists.
						if (entry.Key.aaxi() == LanvoDex.Actions.PdfNamedAction.b("", key) && Page != null)
						{
							result.ajin(item.Key.aaxi(), new FontResource(Page.wyd(), resource));
						}
						else
						{
							result.ajin(item.Key.aaxi(), resource);
						}
					}
				}
				else
				{
					PdfObject value = entry.Value;
					if (value is PdfReference)
					{
						value = (value as PdfReference).Target();
					}

					result.ajin(entry.Key.aaxi(), value);
				}
			}
		}
		catch (Exception)
		{
		}

		return result;
	}

	private string FormatEntry(PdfDictionary entry)
	{
		int key = 3;
		string name = null;
		PdfString text = null;

		// An entry carrying this string returns it directly and has no ancestors to add.
		if (entry.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			text = entry.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString;
			if (text != null)
			{
				name = text.ljk();
			}

			return name;
		}

		if (!entry.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			text = entry.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString;
			if (text != null)
			{
				name = text.ljk();
			}

			return name;
		}

		// The loop climbs parent references and prefixes each ancestor's text: the first ancestor
		// found sets name, and later ones combine with name through string.Format.
		PdfDictionary node = (entry.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
		while (true)
		{
			if (!node.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				if (!node.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					return name;
				}

				string full;
				if (name == null)
				{
					full = (node.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).ljk();
				}
				else
				{
					full = string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (node.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).ljk(), name);
				}

				name = full;
				// The walk ends at a node lacking the parent key, and the entry's own text is
				// appended last.
				name += string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (entry.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).ljk());
				return name;
			}

			if (node.jeu(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				string partial;
				if (name == null)
				{
					partial = (node.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).ljk();
				}
				else
				{
					partial = string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), (node.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).ljk(), name);
				}

				name = partial;
			}

			// The next node comes from dereferencing the current node's reference.
			node = (node.jej(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
		}
	}
}
