/*
 * Holds an ordered list of content elements, plus a registry and run-property resources that are
 * each created on first access, and a document reference that stays null until AttachDocument
 * runs. Adding an element first links it back to this container. Attaching a document passes its
 * font scheme to the registry, to the registry's run properties and to the resources.
 */
using System.Collections;

internal class ContentContainer
{
	private RunProperties resources;

	private LinkNode registry;

	private readonly ArrayList elements = new ArrayList();

	private PdfObjectCollection document;

	public ArrayList Elements
	{
		get
		{
			return elements;
		}
	}

	public LinkNode Registry
	{
		get
		{
			if (registry == null)
			{
				registry = new LinkNode();
			}
			return registry;
		}
	}

	public RunProperties Resources
	{
		get
		{
			if (resources == null)
			{
				resources = new RunProperties();
			}
			return resources;
		}
	}

	public PdfObjectCollection Document
	{
		get
		{
			return document;
		}
	}

	public void AddElement(ContentElement2 element)
	{
		element.SetContainer(this);
		elements.Add(element);
	}

	internal void AttachDocument(PdfObjectCollection document)
	{
		this.document = document;
		Registry.SetFontScheme(document.GetFontScheme());
		Registry.GetRunProperties().SetThemeFont(this, document.GetFontScheme());
		Resources.SetThemeFont(this, document.GetFontScheme());
	}
}
