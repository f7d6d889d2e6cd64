/*
 * Renders a page's parsed content operators and processes a field array from the resource map both
 * before and after them, with the thread culture set to invariant for the duration. The content
 * pass runs between a graphics Save and a Restore. The trailing field pass resets colour state
 * first. ReleaseResources frees the fonts, matrices, brushes and operators that rendering used,
 * and ClearState only drops references to them. The remaining helpers read the page rotation,
 * collect resources from the document catalog and build a field's text from its parent chain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using System.Globalization;
using System.Threading;

internal partial class PageContentRenderer : System.IDisposable, IRenderTarget
{
	#region Methods implementation

	/// <summary>
	/// Renders the page content.
	/// </summary>
	/// <param name="isVisible">Says whether the rendered content is visible.</param>
	internal void Render(bool isVisible)
	{
		// Every name lookup in this method passes this same key to PdfNamedAction.b, so the
		// leading and trailing checks test one entry.
		int key = 14;
		// The caller's culture is saved here and restored at the end, so the invariant setting is
		// not left on the thread.
		CultureInfo ci = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

		IsVisible = isVisible;

		// When secondaryResources is set, it replaces resources as the map that both field passes
		// read.
		ResourceMap map = resources;
		if (secondaryResources != null)
			map = secondaryResources;

		// The leading pass calls ProcessFields with true before any content operator runs.
		if (map != null && map.akks(PdfNamedAction.b("", key)))
		{
			PdfArray leadingFields = map.akkt(PdfNamedAction.b("", key)) as PdfArray;
			if (leadingFields != null)
				ProcessFields(leadingFields, true);
		}

		// The state saved here lets changes made by the content operators be undone, but Restore
		// runs only when wln() returns null.
		GraphicsState state = wlb().Save();
		if (contentElements != null)
		{
			foreach (ContentOperator op in contentElements)
				ProcessOperator(op);
		}
		if (wln() == null)
			wlb().Restore(state);

		// The trailing pass reads the same entry again once the content has been drawn, and passes
		// its name to akkr before processing it.
		if (map != null && map.akks(PdfNamedAction.b("", key)))
		{
			PdfArray trailingFields = map.akkt(PdfNamedAction.b("", key)) as PdfArray;
			map.akkr(PdfNamedAction.b("", key));
			if (trailingFields != null)
			{
				// ResetColorState runs before the trailing fields, so they start from the reset
				// colour state rather than from colours the content operators set.
				ResetColorState();
				ProcessFields(trailingFields, false);
			}
		}

		Thread.CurrentThread.CurrentCulture = ci;
	}

	#endregion

	#region Dispose pattern implementation

	/// <summary>
	/// Releases all resources used by the renderer.
	/// </summary>
	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Releases the resources used by the renderer.
	/// </summary>
	/// <param name="fDisposing">Says whether managed resources should be released.</param>
	protected void ReleaseResources(bool fDisposing)
	{
		// The isDisposed guard turns later calls into no-ops, so Dispose followed by the finalizer
		// does nothing twice.
		if (!isDisposed)
		{
			// Managed objects are touched only when fDisposing is true, and the finalizer passes
			// false, so it only sets the flag.
			if (fDisposing)
			{
				if (resources != null)
				{
					// Each FontResource with a non-null stc has that stc disposed before the
					// collection is cleared and the map dropped.
					foreach (object obj in resources.akkr().Values)
					{
						if ((obj is FontResource) && (obj as FontResource).stc != null)
						{
							(obj as FontResource).stc.Dispose();
						}
					}
					resources.akkr().Clear();
					resources = null;
				}

				if (currentMatrix != null)
				{
					currentMatrix.Dispose();
					currentMatrix = null;
				}

				if (StagedMatrix != null)
				{
					StagedMatrix.Dispose();
					StagedMatrix = null;
				}

				if (BaseMatrix != null)
				{
					BaseMatrix.Dispose();
					BaseMatrix = null;
				}

				if (fillBrush != null)
				{
					fillBrush.Dispose();
					fillBrush = null;
				}

				// ColorState is only dereferenced, not disposed.
				if (ColorState != null)
				{
					ColorState = null;
				}

				if (SavedStates != null)
				{
					SavedStates.Clear();
					SavedStates = null;
				}

				// Each operator is disposed first, then wpi is called on the collection before the
				// reference is dropped.
				if (contentElements != null)
				{
					foreach (ContentOperator op in contentElements)
					{
						op.Dispose();
					}
					contentElements.wpi();
					contentElements = null;
				}

				// The cached brushes are disposed and the cache is emptied, but brushCache itself
				// stays set.
				foreach (KeyValuePair<string, Brush> pair in brushCache)
					pair.Value.Dispose();
				brushCache.Clear();
			}
			isDisposed = true;
		}
	}
	#endregion

	#region Protected methods
	/// <summary>
	/// Destructor.
	/// </summary>
	~PageContentRenderer()
	{
		// The finalizer passes false, so no managed object is released on this path.
		ReleaseResources(false);
	}

	#endregion

	/// <summary>
	/// Drops the resources and the parsed content.
	/// </summary>
	internal void ClearState()
	{
		// Unlike ReleaseResources, this drops the references without disposing fonts or operators.
		if (resources != null)
			resources = null;

		if (contentElements != null)
		{
			contentElements.wpi();
			contentElements = null;
		}
	}

	/// <summary>
	/// Returns the rotation angle of the page in degrees.
	/// </summary>
	private int GetRotation()
	{
		// The result stays 0 when there is no Page or when ybr() matches none of the three angles
		// below.
		int angle = 0;

		if (Page != null)
		{
			if (Page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle90)
			{
				angle = 90;
			}
			else if (Page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle180)
			{
				angle = 180;
			}
			else if (Page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle270)
			{
				angle = 270;
			}
		}

		return angle;
	}

	/// <summary>
	/// Collects the shared resources declared in the document catalog.
	/// </summary>
	private ResourceMap LoadCatalogResources()
	{
		int key = 9;
		// An empty map is returned when the catalog lacks the entry.
		ResourceMap map = new ResourceMap();
		PdfDictionary catalog = Page.ybp().Document.Catalog;

		if (!catalog.ContainsName(PdfNamedAction.b("", key)))
			return map;

		PdfDictionary source = null;
		// The catalog entry may be a dictionary or a reference, and a reference is resolved
		// through aivy.
		if (catalog.GetEntry(PdfNamedAction.b("", key)) is PdfDictionary)
		{
			source = catalog.GetEntry(PdfNamedAction.b("", key)) as PdfDictionary;
		}
		else if (catalog.GetEntry(PdfNamedAction.b("", key)) is PdfReference)
		{
			source = (catalog.GetEntry(PdfNamedAction.b("", key)) as PdfReference).aivy() as PdfDictionary;
		}

		// A nested entry with the same name, if present, becomes the source.
		if (source != null && source.ContainsName(PdfNamedAction.b("", key)))
			source = source.GetEntry(PdfNamedAction.b("", key)) as PdfDictionary;

		// Any exception while walking the entries ends the walk silently, and the map keeps
		// whatever was added before it.
		try
		{
			foreach (KeyValuePair<PdfName, PdfObject> entry in source.Entries())
			{
				// Matching entries are groups, and each of their children is added under the
				// child's own name, with references resolved first.
				if (entry.Key.acay() == PdfNamedAction.b("", key) || entry.Key.acay() == PdfNamedAction.b("", key))
				{
					PdfObject groupObj = entry.Value;
					PdfDictionary group = (groupObj is PdfReference) ?
						(groupObj as PdfReference).aivy() as PdfDictionary : groupObj as PdfDictionary;

					foreach (KeyValuePair<PdfName, PdfObject> item in group.Entries())
					{
						PdfObject itemObj = item.Value;
						if (itemObj is PdfReference)
							itemObj = (itemObj as PdfReference).aivy();

						// The child is wrapped in a FontResource only when the group name matches
						// and Page is set, and otherwise the object is stored as it is.
						if (entry.Key.acay() == PdfNamedAction.b("", key) && Page != null)
							map.akkr(item.Key.acay(), (object)new FontResource(Page.ybp(), itemObj));
						else
							map.akkr(item.Key.acay(), (object)itemObj);
					}
				}
				else
				{
					// Other entries are stored under their own name after resolving a reference.
					PdfObject entryObj = entry.Value;
					if (entryObj is PdfReference)
						entryObj = (entryObj as PdfReference).aivy();
					map.akkr(entry.Key.acay(), (object)entryObj);
				}
			}
		}
		catch (Exception)
		{
		}

		return map;
	}

	/// <summary>
	/// Builds the text of a field, walking up its parents when needed.
	/// </summary>
	private string ResolveText(PdfDictionary field)
	{
		int key = 7;
		string text = null;
		PdfString value = null;

		// When the field itself holds the entry, its string is returned directly, or null if the
		// value isn't a PdfString.
		if (field.ContainsName(PdfNamedAction.b("", key)))
		{
			value = field.GetEntry(PdfNamedAction.b("", key)) as PdfString;
			if (value != null)
				text = value.mhs();
			return text;
		}

		if (!field.ContainsName(PdfNamedAction.b("", key)))
		{
			value = field.GetEntry(PdfNamedAction.b("", key)) as PdfString;
			if (value != null)
				text = value.mhs();
			return text;
		}

		// The loop climbs the parent chain, and each ancestor that holds a part has it combined
		// with the text built so far through a format string.
		PdfDictionary current = (field.GetEntry(PdfNamedAction.b("", key)) as PdfReference).aivy() as PdfDictionary;
		while (current.ContainsName(PdfNamedAction.b("", key)))
		{
			if (current.ContainsName(PdfNamedAction.b("", key)))
			{
				if (text == null)
					text = (current.GetEntry(PdfNamedAction.b("", key)) as PdfString).mhs();
				else
					text = string.Format(PdfNamedAction.b("", key), (current.GetEntry(PdfNamedAction.b("", key)) as PdfString).mhs(), text);
			}
			current = (current.GetEntry(PdfNamedAction.b("", key)) as PdfReference).aivy() as PdfDictionary;
		}

		// The last ancestor's part is combined in the same way, and then a formatted part taken
		// from the field itself is appended.
		if (current.ContainsName(PdfNamedAction.b("", key)))
		{
			if (text == null)
				text = (current.GetEntry(PdfNamedAction.b("", key)) as PdfString).mhs();
			else
				text = string.Format(PdfNamedAction.b("", key), (current.GetEntry(PdfNamedAction.b("", key)) as PdfString).mhs(), text);
			text += string.Format(PdfNamedAction.b("", key), (field.GetEntry(PdfNamedAction.b("", key)) as PdfString).mhs());
		}

		return text;
	}
}
