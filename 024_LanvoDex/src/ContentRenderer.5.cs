/*
 * Walks a renderer's content operators in two modes and releases its resources afterwards.
 * CreateType3Graphics calls DrawPage on each operator and, if that leaves points in the current
 * path, packages the path with the operator list into a Type3FontGraphics. RenderElements calls
 * ApplyMatrix on each operator inside a saved graphics state, then may process an array found in
 * the resources. Both switch the thread culture to invariant for the walk and put the caller's
 * culture back at the end. Dispose4 frees fonts, matrices, brushes and operators, while the
 * private helpers turn page rotation into degrees, collect catalog resources and read a name from
 * a dictionary.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

internal partial class ContentRenderer : IDisposable, IDrawingOptions
	{
		#region Methods
		/// <summary>
		/// Process content elements.
		/// </summary>
		internal void CreateType3Graphics()
		{ 
			//Change it during processing the elements.
			System.Globalization.CultureInfo currentRuntimeCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The caller's culture was saved just above so it can be put back once the walk ends,
			// and culture-sensitive formatting or parsing during the walk follows invariant rules.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			#region process content

			//Process elements
			if (contentElements != null)
			{
				// Holds the dictionary of the most recent operator that has one, so two entries
				// can be taken off it again after the loop.
				PdfDictionary lastDictionary = null;
				foreach (ContentOperator elem in contentElements)
				{
					if (elem.xhf() != null)
					{
						lastDictionary = elem.xhf();
						// Each operator dictionary gets the ARGB integers of GetColorState().pml()
						// and pmj() as PdfNumber values before DrawPage runs, so drawing can read
						// the colour state that is current at that operator.
						lastDictionary.jqj(PdfNamedAction.b("", 10), new PdfNumber(GetColorState().pml().ToArgb()));
						lastDictionary.jqj(PdfNamedAction.b("", 10), new PdfNumber(GetColorState().pmj().ToArgb()));
					}
					DrawPage(elem);
				}
				// Only the last tagged dictionary is cleaned up with jqw; dictionaries tagged
				// earlier in the loop keep their entries.
				if (lastDictionary != null)
				{
					lastDictionary.jqw(PdfNamedAction.b("", 10));
					lastDictionary.jqw(PdfNamedAction.b("", 10));
				}
			}

			#endregion

			#region Done with the type3 font graphics.
			// A path with zero points leaves type3Graphics untouched, so callers must allow for it
			// staying as it was.
			if (GetCurrentPath() != null && GetCurrentPath().PointCount != 0)
			{
				GetCurrentPath().CloseFigure();
				type3Graphics = new Type3FontGraphics();
				// The new object gets the same list and path instances, so later changes to them
				// on this renderer show through it.
				type3Graphics.ContentElements = this.contentElements;
				type3Graphics.Type3FontData = this.GetCurrentPath();
			}
			#endregion

			System.Threading.Thread.CurrentThread.CurrentCulture = currentRuntimeCulture;
		}

		/// <summary>
		/// Finishes rendering without forcing, the same as RenderElements(false).
		/// </summary>
		internal void EndRender()
		{
			this.RenderElements(false);
		}
		/// <summary>
		/// Process content elements.
		/// </summary>
		/// <param name="forceRender"></param>
		internal void RenderElements(bool forceRender)
		{ 
			//Change it during processing the elements.
			System.Globalization.CultureInfo currentRuntimeCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			// Stored in a field, not passed on, so the per-operator processing reached through
			// ApplyMatrix can read it.
			this.forceRender = forceRender;
			// parentResources wins over this renderer's own resources when both are set.
			ResourceDictionary2 currentResources = resources;
			if (parentResources != null)
				currentResources = parentResources;

			// Records the transform before any operator changes it, to serve as the reference
			// matrix during the walk.
			baseMatrix = GetGraphics().Transform;
			GraphicsState state = GetGraphics().Save();

			#region process content

			//Process elements
			if (contentElements != null)
			{
				foreach (ContentOperator elem in contentElements)
				{
					ApplyMatrix(elem);
				}
			}

			#endregion

			// With external graphics the saved state is not restored, so changes made by the
			// operators stay on the caller's surface.
			if (GetExternalGraphics() == null)
				GetGraphics().Restore(state);

			// Read with anem, then anek is called on the same key before the array is used;
			// ResetClip runs first so ProcessNode starts without a leftover clip.
			if (currentResources != null && currentResources.anel(PdfNamedAction.b("", 8)))
			{
				PdfArray node = currentResources.anem(PdfNamedAction.b("", 8)) as PdfArray;
				currentResources.anek(PdfNamedAction.b("", 8));
				if (node != null)
				{
					ResetClip();
					ProcessNode(node);
					// The same key is read again after ProcessNode; only a PdfBoolean whose abdt()
					// is true leads to the second anek and the PdfNewDocument.Cache.aftu call.
					if (currentResources.anem(PdfNamedAction.b("", 8)) is PdfBoolean
						&& (currentResources.anem(PdfNamedAction.b("", 8)) as PdfBoolean).abdt())
					{
						currentResources.anek(PdfNamedAction.b("", 8));
						PdfNewDocument.Cache.aftu();
					}
				}
			}

			System.Threading.Thread.CurrentThread.CurrentCulture = currentRuntimeCulture;
		}
		/// <summary>
		/// Disposes the paintter and ath its resources.
		/// </summary>
		public void Dispose()
		{
			// Full disposal; the finalizer is then suppressed because managed objects have already
			// been released.
			Dispose4(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Dispose all managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose4(bool disposing)
		{
			// Repeat calls return here, so resources are released once only.
			if (isDisposed)
				return;
			// On the finalizer path disposing is false and only isDisposed is set, because managed
			// objects may already be finalized.
			if (disposing)
			{
				if (resources != null)
				{
					// Only FontResource values are disposed, through their swb member; other
					// resource values are just dropped when the dictionary is cleared.
					foreach (object resourceValue in resources.anek().Values)
					{
						if (resourceValue is FontResource)
						{
							if ((resourceValue as FontResource).swb != null)
								(resourceValue as FontResource).swb.Dispose();
						}
					}
					resources.anek().Clear();
					resources = null;
				}
				if (currentMatrix != null)
				{
					currentMatrix.Dispose();
					currentMatrix = null;
				}
				if (pendingMatrix != null)
				{
					pendingMatrix.Dispose();
					pendingMatrix = null;
				}
				if (textMatrix != null)
				{
					textMatrix.Dispose();
					textMatrix = null;
				}
				if (fillBrush != null)
				{
					fillBrush.Dispose();
					fillBrush = null;
				}
				if (activeClip != null)
				{
					activeClip = null;
				}
				if (this.graphicsStateStack != null)
				{
					this.graphicsStateStack.Clear();
					this.graphicsStateStack = null;
				}
				if (contentElements != null)
				{
					foreach (ContentOperator element in contentElements)
					{
						// Each operator is disposed before xgw runs on the list.
						element.Dispose();
					}
					contentElements.xgw();
					contentElements = null;
				}
				// brushCache has no null check, so it must be non-null whenever disposing is true.
				foreach (KeyValuePair<string, Brush> brush in this.brushCache)
				{
					brush.Value.Dispose();
				}
				brushCache.Clear();
			}
			isDisposed = true;
		}
		/// <summary>
		/// Finalizes the object.
		/// </summary>
		/// <remarks>
		/// This destructor will run only if the Disposemethod 
		/// does not get called.
		/// </remarks>
		~ContentRenderer()
		{
			Dispose4(false);
		}

		#endregion
		/// <summary>
		/// Release the resources than we have requested
		/// </summary>
		internal void ReleaseResources()
		{
			// Drops the references without disposing fonts or operators, unlike Dispose4.
			if (resources != null)
			{
				resources = null;
			}
			if (contentElements != null)
			{
				contentElements.xgw();
				contentElements = null;
			}
		}
		/// <summary>
		/// Maps the page's rotation enum to degrees; a null page or any other value gives 0.
		/// </summary>
		private int GetPageRotation()
		{
			int angle = 0;
			if (page != null)
			{
				if (page.Rotation() == PdfPageRotateAngle.RotateAngle90)
					angle = 90;
				else if (page.Rotation() == PdfPageRotateAngle.RotateAngle180)
					angle = 180;
				else if (page.Rotation() == PdfPageRotateAngle.RotateAngle270)
					angle = 270;
			}
			return angle;
		}
		/// <summary>
		/// page must be non-null here, since page.Page() is called before any null check.
		/// </summary>
		private ResourceDictionary2 CollectPageResources()
		{
			ResourceDictionary2 resource = new ResourceDictionary2();

			//add Font info
			if (page.Page().Document.Catalog.jqv("Resources"))
			{
				PdfDictionary resourceDictionary = null;
				// The catalog entry may be a dictionary or a reference; a reference is resolved
				// with algz.
				if (page.Page().Document.Catalog.jqk("Resources") is PdfDictionary)
				{
					resourceDictionary = page.Page().Document.Catalog.jqk("Resources") as PdfDictionary;
				}
				else if (page.Page().Document.Catalog.jqk("Resources") is PdfReference)
				{
					resourceDictionary = (page.Page().Document.Catalog.jqk("Resources") as PdfReference).algz() as PdfDictionary;
				}
				// When the looked-up key exists, collection moves down into that sub-dictionary.
				if (resourceDictionary != null && resourceDictionary.jqv(PdfNamedAction.b("", 15)))
				{
					resourceDictionary = resourceDictionary.jqk(PdfNamedAction.b("", 15)) as PdfDictionary;
				}
				// Any exception stops collection silently, and the resources gathered up to that
				// point are still returned.
				try
				{
					foreach (KeyValuePair<PdfName, PdfObject> entry in resourceDictionary.jqu())
					{
						// A matching entry is treated as a group: each of its items is added under
						// the item's own name, with references resolved first.
						if (entry.Key.EncodedName() == PdfNamedAction.b("", 15)
							|| entry.Key.EncodedName() == PdfNamedAction.b("", 15))
						{
							PdfObject entryValue = entry.Value;
							PdfDictionary subDictionary;
							if (entryValue is PdfReference)
								subDictionary = (entryValue as PdfReference).algz() as PdfDictionary;
							else
								subDictionary = entryValue as PdfDictionary;

							foreach (KeyValuePair<PdfName, PdfObject> item in subDictionary.jqu())
							{
								PdfObject itemValue = item.Value;
								if (itemValue is PdfReference)
									itemValue = (itemValue as PdfReference).algz();
								// Items under the one key are wrapped in FontResource bound to the
								// page; other group items are added as plain objects.
								if (entry.Key.EncodedName() == PdfNamedAction.b("", 15) && page != null)
									resource.anel(item.Key.EncodedName(), new FontResource(page.Page(), itemValue));
								else
									resource.anel(item.Key.EncodedName(), itemValue);
							}
							continue;
						}

						// Every other entry is added under its own name after resolving a
						// reference.
						PdfObject value = entry.Value;
						if (value is PdfReference)
							value = (value as PdfReference).algz();
						resource.anel(entry.Key.EncodedName(), value);
					}
				}
				catch (System.Exception)
				{
				}
			}
			return resource;
		}
		private string FormatResourceName(PdfDictionary dictionary)
		{
			string name = null;
			PdfString text = null;

			// When the key exists, the result is the text from lyc() on its value, or null if that
			// value is not a PdfString.
			if (dictionary.jqv(PdfNamedAction.b("", 10)))
			{
				text = dictionary.jqk(PdfNamedAction.b("", 10)) as PdfString;
				if (text != null)
					name = text.lyc();
				return name;
			}
			if (!dictionary.jqv(PdfNamedAction.b("", 10)))
			{
				text = dictionary.jqk(PdfNamedAction.b("", 10)) as PdfString;
				if (text != null)
					name = text.lyc();
				return name;
			}

			PdfDictionary parent = (dictionary.jqk(PdfNamedAction.b("", 10)) as PdfReference).algz() as PdfDictionary;
			while (parent.jqv(PdfNamedAction.b("", 10)))
			{
				if (parent.jqv(PdfNamedAction.b("", 10)))
				{
					if (name == null)
						name = (parent.jqk(PdfNamedAction.b("", 10)) as PdfString).lyc();
					else
						name = string.Format(PdfNamedAction.b("", 10), (parent.jqk(PdfNamedAction.b("", 10)) as PdfString).lyc(), name);
				}
				parent = (parent.jqk(PdfNamedAction.b("", 10)) as PdfReference).algz() as PdfDictionary;
			}
			if (parent.jqv(PdfNamedAction.b("", 10)))
			{
				if (name == null)
					name = (parent.jqk(PdfNamedAction.b("", 10)) as PdfString).lyc();
				else
					name = string.Format(PdfNamedAction.b("", 10), (parent.jqk(PdfNamedAction.b("", 10)) as PdfString).lyc(), name);
				name += string.Format(PdfNamedAction.b("", 10), (dictionary.jqk(PdfNamedAction.b("", 10)) as PdfString).lyc());
			}
			return name;
		}
	}
