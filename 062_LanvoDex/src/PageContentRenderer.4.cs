/*
 * Walks a page's parsed content operations, handles the renderer's lifetime, and reads catalog and
 * dictionary entries into a lookup table or a label string. RenderElements and ApplyNameTrees both
 * set the thread culture to invariant before their pass over contentElements and put the previous
 * culture back at the end, so per-operation handlers format numbers the same way under any locale.
 * ApplyNameTrees runs the operation pass between two ApplyContentArray calls fed from one
 * resource-table entry. Dispose, the finalizer and ResetState all clear the shared resources table
 * and operation list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class PageContentRenderer : IDisposable, IContentRenderer
{
	/// <summary>
	/// Calls RenderContent on each operation in list order. If a path still has points afterwards,
	/// it is closed and handed to a new Type3FontGraphics along with the operation list; with no
	/// path or an empty one, type3Graphics is left as it was.
	/// </summary>
	internal void RenderElements()
	{
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		if (contentElements != null)
		{
			foreach (Operation operation in contentElements)
			{
				RenderContent(operation);
			}
		}
		if (CurrentPath() != null && CurrentPath().PointCount != 0)
		{
			CurrentPath().CloseFigure();
			type3Graphics = new Type3FontGraphics();
			type3Graphics.ContentElements = contentElements;
			type3Graphics.Type3FontData = CurrentPath();
		}
		Thread.CurrentThread.CurrentCulture = currentCulture;
	}

	/// <summary>
	/// Same as ApplyNameTrees with stroked set to false.
	/// </summary>
	internal void Apply()
	{
		ApplyNameTrees(false);
	}

	internal void ApplyNameTrees(bool stroked)
	{
		int num = 4;
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		isStroked = stroked;
		// When backgroundPage is set, it replaces resources as the table that is read and modified
		// below.
		ResourceTable table = resources;
		if (backgroundPage != null)
		{
			table = backgroundPage;
		}
		if (table != null && table.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			PdfArray array = table.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfArray;
			if (array != null)
			{
				// This array is applied with true before any operation runs, and the same entry is
				// applied again with false once they have all run.
				ApplyContentArray(array, true);
			}
		}
		if (contentElements != null)
		{
			foreach (Operation current in contentElements)
			{
				ExecuteOperation(current);
			}
		}
		// The entry is removed after its second read. A later call on the same table then finds no
		// entry and skips both ApplyContentArray steps.
		if (table != null && table.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			PdfArray array2 = table.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfArray;
			table.Remove(PdfNamedAction.DecryptString("„၌", num));
			if (array2 != null)
			{
				ApplyContentArray(array2, false);
			}
		}
		Thread.CurrentThread.CurrentCulture = currentCulture;
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Managed state is cleared only when disposing is true and the instance is not yet disposed.
	/// The finalizer passes false, so it only sets the flag. Because isDisposed is set on every
	/// path, a second Dispose does nothing.
	/// </summary>
	protected void ReleaseResources(bool disposing)
	{
		if (!isDisposed && disposing)
		{
			if (resources != null)
			{
				resources.GetItems().Clear();
				resources = null;
			}
			if (contentElements != null)
			{
				foreach (Operation current in contentElements)
				{
					current.Dispose();
				}
				contentElements.Clear();
				contentElements = null;
			}
		}
		isDisposed = true;
	}

	~PageContentRenderer()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// Clears the same state as ReleaseResources, but it does not dispose the operations and does
	/// not change isDisposed.
	/// </summary>
	internal void ResetState()
	{
		if (resources != null)
		{
			resources.GetItems().Clear();
			resources = null;
		}
		if (contentElements != null)
		{
			contentElements.Clear();
			contentElements = null;
		}
	}

	/// <summary>
	/// Turns the rotation enum into degrees; for example, RotateAngle270 gives 270. With no current
	/// page, or any other enum value, the result is 0.
	/// </summary>
	private int GetPageRotation()
	{
		int num = 0;
		if (currentPage != null)
		{
			if (currentPage.Rotation() == PdfPageRotateAngle.RotateAngle90)
			{
				num = 90;
			}
			else if (currentPage.Rotation() == PdfPageRotateAngle.RotateAngle180)
			{
				num = 180;
			}
			else if (currentPage.Rotation() == PdfPageRotateAngle.RotateAngle270)
			{
				num = 270;
			}
		}
		return num;
	}

	/// <summary>
	/// Returns an empty table when the catalog lacks the entry. References are dereferenced before
	/// values are stored. Any exception thrown while walking the entries ends the walk, and the
	/// table is returned as far as it was filled.
	/// </summary>
	private ResourceTable BuildNameTree()
	{
		int num = 16;
		ResourceTable table = new ResourceTable();
		if (!currentPage.Page().Document.Catalog.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			return table;
		}
		PdfReference reference = currentPage.Page().Document.Catalog.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfReference;
		PdfDictionary dictionary = reference.Dereference() as PdfDictionary;
		// When the dereferenced dictionary holds a nested dictionary under the same key, that
		// inner dictionary is walked instead.
		if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			dictionary = dictionary.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfDictionary;
		}
		try
		{
			foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.Items())
			{
				// Entries under these two keys are groups. Each member is added by its own name,
				// and under one of the keys each member is wrapped in a FontRenderer for the
				// current page.
				if (item.Key.GetName() == PdfNamedAction.DecryptString("„၌", num) || item.Key.GetName() == PdfNamedAction.DecryptString("„၌", num))
				{
					PdfObject value = item.Value;
					PdfDictionary group = (value is PdfReference) ? ((value as PdfReference).Dereference() as PdfDictionary) : (value as PdfDictionary);
					foreach (KeyValuePair<PdfName, PdfObject> item2 in group.Items())
					{
						PdfObject value2 = item2.Value;
						if (value2 is PdfReference)
						{
							value2 = (value2 as PdfReference).Dereference();
						}
						if (item.Key.GetName() == PdfNamedAction.DecryptString("„၌", num) && currentPage != null)
						{
							table.Add(item2.Key.GetName(), new FontRenderer(currentPage.Page(), value2));
						}
						else
						{
							table.Add(item2.Key.GetName(), value2);
						}
					}
				}
				else
				{
					PdfObject value3 = item.Value;
					if (value3 is PdfReference)
					{
						value3 = (value3 as PdfReference).Dereference();
					}
					table.Add(item.Key.GetName(), value3);
				}
			}
		}
		catch (Exception)
		{
		}
		return table;
	}

	/// <summary>
	/// Returns the text of a direct entry when one exists. Otherwise it follows parent references,
	/// joining each ancestor's text with the result built so far through a format string.
	/// </summary>
	private string FormatPageLabel(PdfDictionary dictionary)
	{
		int num = 4;
		string result = null;
		PdfString text = null;
		if (dictionary.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			text = dictionary.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString;
			if (text != null)
			{
				result = text.Text;
			}
			return result;
		}
		if (!dictionary.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			text = dictionary.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString;
			if (text != null)
			{
				result = text.Text;
			}
			return result;
		}
		PdfDictionary parent = (dictionary.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfReference).Dereference() as PdfDictionary;
		while (parent.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			if (parent.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
			{
				// The first ancestor text found becomes the result as it stands, and each later
				// one is joined to it.
				if (result == null)
				{
					result = (parent.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString).Text;
				}
				else
				{
					result = string.Format(PdfNamedAction.DecryptString("„၌", num), (parent.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString).Text, result);
				}
			}
			parent = (parent.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfReference).Dereference() as PdfDictionary;
		}
		if (parent.ContainsKey(PdfNamedAction.DecryptString("„၌", num)))
		{
			if (result == null)
			{
				result = (parent.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString).Text;
			}
			else
			{
				result = string.Format(PdfNamedAction.DecryptString("„၌", num), (parent.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString).Text, result);
			}
			// Only on the final ancestor is the dictionary's own text appended through a second
			// format string.
			result += string.Format(PdfNamedAction.DecryptString("„၌", num), (dictionary.GetValue(PdfNamedAction.DecryptString("„၌", num)) as PdfString).Text);
		}
		return result;
	}
}
