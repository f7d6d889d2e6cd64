/*
 * Builds a tree of structure elements over a PDF document and renders the items of a fixed page.
 * StructureTreeBuilder makes one Div element per page, with that page's own elements attached as
 * children, and keeps a root dictionary. BuildParentTree then has each top-level element fill its
 * dictionary recursively and links every result into the root through indirect entries. The parent
 * and root links set on each StructureElement decide which references FillAttributes writes.
 * FixedPageRenderer walks a fixed page's items and hands canvases, glyphs and paths to its writer.
 */
using System;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class StructureTreeBuilder
{
	private PdfDocumentBase document;

	private PdfObjectDictionary rootDictionary;

	private List<StructureElement> elements;

	internal List<StructureElement> GetElements()
	{
		return this.elements;
	}

	internal PdfObjectDictionary GetRootDictionary()
	{
		return this.rootDictionary;
	}

	public StructureTreeBuilder(PdfDocumentBase document)
	{
		this.document = document;
		// Initialize reads document.Pages at once, so the document and its page collection must
		// already exist; pages added later get no element unless one is passed to AddElement.
		this.Initialize();
	}

	private void Initialize()
	{
		this.elements = new List<StructureElement>();
		this.rootDictionary = new PdfObjectDictionary();
		this.rootDictionary.izx(PdfNamedAction.b(string.Empty, 7), new PdfName(PdfNamedAction.b(string.Empty, 7)));
		this.rootDictionary.izx(PdfNamedAction.b(string.Empty, 7), new PdfObjectDictionary());
		// The page count is taken at construction and is not updated afterwards.
		this.rootDictionary.izx(PdfNamedAction.b(string.Empty, 7), new PdfNumber(this.document.Pages.Count));
		for (int i = 0; i < this.document.Pages.Count; i++)
		{
			PdfPageBase pdfPageBase = this.document.Pages[i];
			StructureElement element = new StructureElement(pdfPageBase, PdfStructureType.Div);
			// Setting the root marks this as a top-level element, so FillAttributes links it to
			// the root dictionary and the page dictionary rather than to a parent.
			element.SetRoot(this);
			// AddChildren throws ArgumentNullException if the page's element list is null, and
			// sets this element as the parent of each child.
			element.AddChildren(pdfPageBase.PageElements);
			this.elements.Add(element);
		}
	}

	internal void AddElement(StructureElement element)
	{
		if (element == null)
		{
			throw new ArgumentNullException();
		}
		element.SetRoot(this);
		this.elements.Add(element);
	}

	internal void BuildParentTree()
	{
		// With no elements, the root dictionary is left unchanged.
		if (this.elements.Count <= 0)
		{
			return;
		}
		PdfObjectDictionary parentTree = this.rootDictionary.izy(PdfNamedAction.b(string.Empty, 8)) as PdfObjectDictionary;
		PdfArray2 kids = new PdfArray2();
		PdfArray2 nums = new PdfArray2();
		for (int i = 0; i < this.elements.Count; i++)
		{
			// Each element's dictionary is rebuilt recursively before it is wrapped, so children
			// are complete when referenced.
			this.elements[i].FillAttributes();
			// The same entry object goes into both arrays; for two elements, kids is [e0, e1] and
			// nums is [0, e0, 1, e1].
			IndirectObjectEntry item = new IndirectObjectEntry(this.elements[i].GetAttributes());
			kids.Add(item);
			nums.Add(new PdfNumber(i));
			nums.Add(item);
		}
		this.rootDictionary.izx(PdfNamedAction.b(string.Empty, 8), kids);
		parentTree.izx(PdfNamedAction.b(string.Empty, 8), nums);
	}
}
internal class StructureElement
{
	private PdfPageBase page;

	private string structureType;

	private PdfObjectDictionary attributes;

	private List<StructureElement> children;

	private StructureTreeBuilder root;

	private StructureElement parent;

	internal PdfObjectDictionary GetAttributes()
	{
		return this.attributes;
	}

	internal List<StructureElement> GetChildren()
	{
		return this.children;
	}

	internal StructureElement GetParent()
	{
		return this.parent;
	}

	internal void SetParent(StructureElement value)
	{
		this.parent = value;
	}

	internal StructureTreeBuilder GetRoot()
	{
		return this.root;
	}

	internal void SetRoot(StructureTreeBuilder value)
	{
		this.root = value;
	}

	/// <summary>
	/// The enum's ToString gives the member name, so PdfStructureType.Div becomes "Div".
	/// </summary>
	public StructureElement(PdfPageBase page, PdfStructureType structureType) : this(page, structureType.ToString())
	{
	}

	public StructureElement(PdfPageBase page, string structureType)
	{
		this.page = page;
		this.structureType = structureType;
		this.Initialize();
	}

	private void Initialize()
	{
		this.children = new List<StructureElement>();
		this.attributes = new PdfObjectDictionary();
		this.attributes.izx(PdfNamedAction.b(string.Empty, 3), new PdfName(PdfNamedAction.b(string.Empty, 3)));
		this.attributes.izx(PdfNamedAction.b(string.Empty, 3), new PdfName(this.structureType));
	}

	internal void AddChild(StructureElement element)
	{
		if (element == null)
		{
			throw new ArgumentNullException();
		}
		// Only the parent is set here, not the root, so a child added this way takes the parent
		// branch in FillAttributes.
		element.SetParent(this);
		this.children.Add(element);
	}

	internal void AddChildren(List<StructureElement> elements)
	{
		if (elements == null)
		{
			throw new ArgumentNullException();
		}
		foreach (StructureElement current in elements)
		{
			this.AddChild(current);
		}
	}

	/// <summary>
	/// Children are filled depth first. An element with a root then references the root dictionary
	/// and page.PageDictionary, an element with only a parent references the parent's dictionary
	/// and page.Dictionary, and an element with neither gets only its children's array.
	/// </summary>
	internal void FillAttributes()
	{
		if (this.children.Count > 0)
		{
			PdfArray2 kids = new PdfArray2();
			foreach (StructureElement current in this.children)
			{
				current.FillAttributes();
				kids.Add(new IndirectObjectEntry(current.GetAttributes()));
			}
			this.attributes.izx(PdfNamedAction.b(string.Empty, 4), kids);
		}
		// The root is checked first, so an element with both a root and a parent never writes the
		// parent reference.
		if (this.root != null)
		{
			this.attributes.izx(PdfNamedAction.b(string.Empty, 4), new IndirectObjectEntry(this.root.GetRootDictionary()));
			this.attributes.izx(PdfNamedAction.b(string.Empty, 4), new IndirectObjectEntry(this.page.PageDictionary));
			return;
		}
		if (this.parent == null)
		{
			return;
		}
		this.attributes.izx(PdfNamedAction.b(string.Empty, 4), new IndirectObjectEntry(this.parent.GetAttributes()));
		this.attributes.izx(PdfNamedAction.b(string.Empty, 4), new IndirectObjectEntry(this.page.Dictionary));
	}
}
internal class FixedPageRenderer : IDisposable
{
	private delegate void RenderAction();

	private LanvoDex.Exporting.XPS.Schema.FixedPage fixedPage;

	private PathDataParser2 writer;

	private RenderAction renderAction;

	private PdfUnitConvertor unitConvertor;

	internal PathDataParser2 GetWriter()
	{
		return this.writer;
	}

	public FixedPageRenderer(LanvoDex.Exporting.XPS.Schema.FixedPage fixedPage, PathDataParser2 writer)
	{
		this.fixedPage = fixedPage;
		this.writer = writer;
		this.unitConvertor = new PdfUnitConvertor();
	}

	/// <summary>
	/// The delegate is created on the first call and reused on later calls.
	/// </summary>
	public void Render()
	{
		if (this.renderAction == null)
		{
			this.renderAction = new RenderAction(this.WriteItems);
		}
		this.renderAction();
	}

	private void WriteCanvas(LanvoDex.Exporting.XPS.Schema.Canvas canvas)
	{
		this.GetWriter().RenderCanvasItems(canvas);
	}

	private void WriteGlyphs(LanvoDex.Exporting.XPS.Schema.Glyphs glyphs)
	{
		this.GetWriter().RenderGlyphs(glyphs);
	}

	private void WritePath(LanvoDex.Exporting.XPS.Schema.Path path)
	{
		this.GetWriter().RenderPath(path);
	}

	internal void WriteItems()
	{
		// A page whose item array is null renders nothing.
		if (this.fixedPage.Items == null)
		{
			return;
		}
		object[] items = this.fixedPage.Items;
		for (int i = 0; i < items.Length; i++)
		{
			object obj = items[i];
			// Items that are not a canvas, glyphs or path are skipped without error.
			if (obj is LanvoDex.Exporting.XPS.Schema.Canvas)
			{
				this.WriteCanvas((LanvoDex.Exporting.XPS.Schema.Canvas)obj);
			}
			else if (obj is LanvoDex.Exporting.XPS.Schema.Glyphs)
			{
				this.WriteGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)obj);
			}
			else if (obj is LanvoDex.Exporting.XPS.Schema.Path)
			{
				this.WritePath((LanvoDex.Exporting.XPS.Schema.Path)obj);
			}
		}
	}

	private float ToPoints(double value)
	{
		return this.unitConvertor.ConvertFromPixels((float)value, PdfGraphicsUnit.Point);
	}

	/// <summary>
	/// After Dispose, a call to Render recreates the delegate, but WriteItems then reads the nulled
	/// fixedPage and throws NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		this.fixedPage = null;
		this.writer = null;
		this.unitConvertor = null;
		this.renderAction = null;
	}
}
