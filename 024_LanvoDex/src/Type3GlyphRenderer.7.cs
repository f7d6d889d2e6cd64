using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
	/// <summary>
	/// Decides how a node's appearance gets written. A referenced parent dictionary is handled
	/// first, and only when neither parent branch runs does the node itself get a chance through
	/// forceAppearance or a numeric entry check.
	/// </summary>
	private void ProcessPageNode(PdfDictionary pageNode, RectangleF bounds, string appearance, bool forceAppearance)
	{
		// Returns unless this entry holds a PdfReference, because the parent is reached only by
		// resolving it with amal.
		if (!(pageNode.kjc(PdfNamedAction.b("", 17)) is PdfReference))
			return;

		PdfDictionary parent = (pageNode.kjc(PdfNamedAction.b("", 17)) as PdfReference).amal() as PdfDictionary;
		if (parent == null)
			return;

		bool handled = false;
		if (parent.HasKey(PdfNamedAction.b("", 17)))
		{
			// Recurses into the three-argument overload for the parent, not this one, so the call
			// cannot loop up the chain.
			ProcessPageNode(parent, bounds, appearance);
			handled = true;
		}

		if (parent.HasKey(PdfNamedAction.b("", 17)) &&
		    parent.HasKey(PdfNamedAction.b("", 17)) &&
		    !IsFormFlagSet)
		{
			// The parent's entry is swapped for the node's value while WriteFieldAppearance runs.
			// It is put back afterwards only when saved holds a previous value.
			PdfObject2 saved = null;
			if (pageNode.HasKey(PdfNamedAction.b("", 17)))
			{
				saved = parent.kjc(PdfNamedAction.b("", 17));
				parent.kjb(PdfNamedAction.b("", 17), pageNode.kjc(PdfNamedAction.b("", 17)));
			}
			// This branch runs only when IsFormFlagSet is false.
			WriteFieldAppearance(parent, bounds);
			if (saved != null)
			{
				parent.kjb(PdfNamedAction.b("", 17), saved);
			}
			handled = true;
		}

		// If either parent branch ran, the node's own checks below are skipped.
		if (handled)
			return;

		// forceAppearance lets the node write its own appearance when both entries are present,
		// without the numeric check further down.
		if (pageNode.HasKey(PdfNamedAction.b("", 17)) &&
		    pageNode.HasKey(PdfNamedAction.b("", 17)) &&
		    forceAppearance)
		{
			WriteFieldAppearance(pageNode, bounds);
			return;
		}

		if (!pageNode.HasKey(PdfNamedAction.b("", 17)))
			return;
		if (pageNode.HasKey(PdfNamedAction.b("", 17)))
			return;

		PdfNumber number = pageNode.kjc(PdfNamedAction.b("", 17)) as PdfNumber;
		if (number == null)
			return;
		// Only an exact value of 4 from aeea reaches the final WriteFieldAppearance call.
		if (number.aeea() != 4)
			return;

		WriteFieldAppearance(pageNode, bounds);
	}

	/// <summary>
	/// Is false whenever Page, zvm(), Document or Catalog is null, or when the entry is missing or
	/// not a PdfBoolean.
	/// </summary>
	private bool IsFormFlagSet
	{
		get
		{
			if (Page == null ||
			    Page.zvm() == null ||
			    Page.zvm().Document == null ||
			    Page.zvm().Document.Catalog == null)
			{
				return false;
			}

			PdfDictionary form = null;
			// The catalog entry may be a direct dictionary or a reference that is resolved with
			// amal, so both forms are accepted.
			if (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b("", 13)) is PdfDictionary)
			{
				form = Page.zvm().Document.Catalog.kjc(PdfNamedAction.b("", 13)) as PdfDictionary;
			}
			else if (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b("", 13)) is PdfReference)
			{
				form = (Page.zvm().Document.Catalog.kjc(PdfNamedAction.b("", 13)) as PdfReference).amal() as PdfDictionary;
			}

			if (form == null)
				return false;

			bool flag = false;
			if (form.kjc(PdfNamedAction.b("", 13)) is PdfBoolean)
			{
				flag = (form.kjc(PdfNamedAction.b("", 13)) as PdfBoolean).abxd();
			}
			return flag;
		}
	}

	/// <summary>
	/// Resolves the resource and font dictionaries from the node, adjusts bounds, picks a rotation
	/// and calls DrawLayer between xvb() and xva().
	/// </summary>
	private void ProcessPageNode(PdfDictionary pageNode, RectangleF bounds, string appearance)
	{
		PdfDictionary resources = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfDictionary;
		if (resources == null)
		{
			PdfReference resourcesRef = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfReference;
			if (resourcesRef != null)
			{
				resources = resourcesRef.amal() as PdfDictionary;
			}
		}

		// Without a resource dictionary holding this key there is nothing to draw, so the method
		// returns before xvb() is called.
		if (resources == null || !resources.HasKey(PdfNamedAction.b("", 3)))
			return;

		PdfDictionary fonts = null;
		if (resources.HasKey(PdfNamedAction.b("", 3)))
		{
			if (resources.kjc(PdfNamedAction.b("", 3)) is PdfReference)
				fonts = (resources.kjc(PdfNamedAction.b("", 3)) as PdfReference).amal() as PdfDictionary;
			else
				fonts = resources.kjc(PdfNamedAction.b("", 3)) as PdfDictionary;
		}

		// When the type name matches, fonts is narrowed, first by the string key and then by the
		// name key.
		PdfName2 typeName = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfName2;
		if (typeName != null && typeName.aeem() == PdfNamedAction.b("", 3))
		{
			PdfString fontKey = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfString;
			if (fontKey != null && fonts.HasKey(fontKey.mqn()))
			{
				if (fonts.kjc(fontKey.mqn()) is PdfReference)
					fonts = (fonts.kjc(fontKey.mqn()) as PdfReference).amal() as PdfDictionary;
			}

			PdfName2 fontName = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfName2;
			if (fontName != null && fonts.HasKey(fontName.aeem()))
			{
				fonts = (fonts.kjc(fontName.aeem()) as PdfReference).amal() as PdfDictionary;
			}
		}

		if (fonts != null && pageNode.HasKey(PdfNamedAction.b("", 3)))
		{
			// Copies the node's entry into the shared fonts dictionary, so the change outlasts
			// this call.
			fonts.kjb(PdfNamedAction.b("", 3), pageNode.kjc(PdfNamedAction.b("", 3)));
		}

		if (pageNode.HasKey(PdfNamedAction.b("", 3)) &&
		    pageNode.kjc(PdfNamedAction.b("", 3)) is PdfName2 &&
		    (pageNode.kjc(PdfNamedAction.b("", 3)) as PdfName2).aeem() == PdfNamedAction.b("", 3))
		{
			// bounds is a RectangleF struct, so this shift affects only this call's DrawLayer. For
			// example, X = 10 becomes 11 for alignment 0 and 8.5 for alignment 2.
			int alignment = 0;
			if (pageNode.HasKey(PdfNamedAction.b("", 3)) &&
			    pageNode.kjc(PdfNamedAction.b("", 3)) is PdfNumber)
			{
				alignment = (pageNode.kjc(PdfNamedAction.b("", 3)) as PdfNumber).aeea();
			}
			switch (alignment)
			{
				case 0:
					bounds.X += 1f;
					break;
				case 2:
					bounds.X -= 1.5f;
					break;
				default:
					break;
			}
		}

		PdfDictionary state = null;
		if (resources.HasKey(PdfNamedAction.b("", 3)))
		{
			if (resources.kjc(PdfNamedAction.b("", 3)) is PdfReference)
				state = (resources.kjc(PdfNamedAction.b("", 3)) as PdfReference).amal() as PdfDictionary;
			else
				state = resources.kjc(PdfNamedAction.b("", 3)) as PdfDictionary;
		}

		xvb();
		int rotation = 0;

		if (appearance == PdfNamedAction.b("", 3) && pageNode.HasKey(PdfNamedAction.b("", 3)))
		{
			PdfDictionary inherited;
			if (pageNode.kjc(PdfNamedAction.b("", 3)) is PdfReference)
				inherited = (pageNode.kjc(PdfNamedAction.b("", 3)) as PdfReference).amal() as PdfDictionary;
			else
				inherited = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfDictionary;

			if (inherited.HasKey(PdfNamedAction.b("", 3)))
			{
				PdfNumber number = inherited.kjc(PdfNamedAction.b("", 3)) as PdfNumber;
				if (number != null)
					rotation = number.aeea();
			}
		}

		// Each later rotation block overrides an earlier one. Here, a page rotation of 270 plus
		// 180 gives 450 % 360 = 90, while a negative sum stays negative under C# %.
		if (appearance == PdfNamedAction.b("", 3) && pageNode.HasKey(PdfNamedAction.b("", 3)))
		{
			PdfNumber number = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfNumber;
			if (number != null)
				rotation = (GetPageRotation() + number.aeea()) % 360;
		}

		// This block runs last, so when its condition holds its value wins outright.
		if ((appearance == PdfNamedAction.b("", 3) || appearance == PdfNamedAction.b("", 3)) &&
		    pageNode.HasKey(PdfNamedAction.b("", 3)))
		{
			PdfNumber number = pageNode.kjc(PdfNamedAction.b("", 3)) as PdfNumber;
			if (number != null)
				rotation = number.aeea();
		}

		// Adds a name built from appearance only when fonts lacks this entry, so an existing value
		// is kept for drawing.
		if (fonts != null && !fonts.HasKey(PdfNamedAction.b("", 3)))
		{
			fonts.kjb(new PdfName2(PdfNamedAction.b("", 3)), (PdfObject2)new PdfName2(appearance));
		}

		// Drawing is skipped for an all-zero rectangle, but the cleanup and xva() below still run.
		if (bounds != (RectangleF)Rectangle.Empty)
		{
			DrawLayer(fonts, state, bounds, rotation, appearance);
		}

		// After drawing, the entry is removed whenever it is present, including a value fonts
		// already had before this call.
		if (fonts != null && fonts.HasKey(PdfNamedAction.b("", 3)))
		{
			fonts.RemoveKey(PdfNamedAction.b("", 3));
		}

		// Pairs with the xvb() call made before the rotation logic. Both are reached on every path
		// past the resource check.
		xva();
	}
}
