/// <summary>
/// Collects link annotations and named destinations, then writes each link in insertion order, so
/// all destinations must be added before WriteElements runs.
/// </summary>
internal class PdfLinkTable
{
	internal System.Collections.ArrayList Elements;

	internal System.Collections.Hashtable Destinations;

	internal PdfLinkTable()
	{
		this.Elements = new System.Collections.ArrayList();
		this.Destinations = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
	}

	internal void AddLink(PdfLinkAnnotation link)
	{
		try
		{
			this.Elements.Add(link);
		}
		catch
		{
		}
	}

	internal void AddDestination(string name, IndexedPoint destination)
	{
		try
		{
			this.Destinations[name] = destination;
		}
		catch
		{
		}
	}

	internal void WriteElements(CrossReferenceWriter writer)
	{
		for (int i = 0; i < this.Elements.Count; i++)
		{
			PdfLinkAnnotation link = (PdfLinkAnnotation)this.Elements[i];
			if (link.IsInternal)
			{
				// Replaces the destination parsed from the target with a case-insensitive lookup
				// by name; a missing name gives null, so that link writes no destination.
				link.Destination = (IndexedPoint)this.Destinations[link.Target];
			}
			link.Write(writer);
		}
	}
}
