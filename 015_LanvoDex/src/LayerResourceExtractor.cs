/*
 * Rewrites a page's content so that the operators tied to one layer are left out. Each content
 * stream is parsed, and its operators are copied into a new stream unless they fall inside a
 * marked section whose Properties resource is the layer's content object, or invoke an XObject
 * whose optional-content entry is that object. The matching resource names go to jau, and the new
 * stream replaces the page's contents.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;
using System.Collections.Generic;

internal class LayerResourceExtractor
{
	internal static void ExtractLayerResources(PdfLayer layer, PdfPageBase page, PdfFileWriter writer)
	{
		int stringKey = 13;
		PdfStream stream = new PdfStream();
		ContentStreamWriter3 contentWriter = new ContentStreamWriter3(stream);
		PdfArray2 contents = page.Contents;
		bool inLayer = false;
		// Counts the open sections while inside the layer. Entering sets 1, a nested opening adds
		// one and each closing takes one away. A closing seen at 1 leaves the layer, so the
		// sequence enter, nested open, close, close ends outside the layer.
		int depth = 0;
		List<string> layerProperties = new List<string>();
		// The two XObject lists cache names already judged, so each name's resource and
		// optional-content entry are resolved at most once.
		List<string> layerXObjects = new List<string>();
		List<string> otherXObjects = new List<string>();
		for (int i = 0; i < contents.ItemCount(); i++)
		{
			PdfStream pageStream = writer.WriteObject(contents.akro(i)) as PdfStream;
			pageStream.WriteReferencedObjects();
			ContentStreamParser parser = new ContentStreamParser(pageStream.Buffer().ToArray());
			OperatorCollection operators = parser.ParseOperations();
			foreach (ContentOperator item in operators)
			{
				if (PdfNamedAction.b("", stringKey) == item.OperatorName() || PdfNamedAction.b("", stringKey) == item.OperatorName())
				{
					if (inLayer)
					{
						depth++;
						continue;
					}
					if (2 == item.Operands().Length && PdfNamedAction.b("", stringKey) == item.Operands()[0])
					{
						string propertyName = item.Operands()[1].Replace(PdfNamedAction.b("", stringKey), "");
						PdfObjectDictionary properties = writer.WriteObject(page.GetResources().jas(propertyName, PdfResourceType.Properties)) as PdfObjectDictionary;
						// Membership is decided by the identity of the resolved dictionary, not by
						// equality.
						if (object.ReferenceEquals(properties, ((IProvider2)layer).Content()))
						{
							inLayer = true;
							depth = 1;
							if (!layerProperties.Contains(propertyName))
							{
								layerProperties.Add(propertyName);
							}
							continue;
						}
					}
				}
				if (PdfNamedAction.b("", stringKey) == item.OperatorName() && inLayer)
				{
					if (1 == depth)
					{
						inLayer = false;
						depth = 0;
					}
					else
					{
						depth--;
					}
					continue;
				}
				// Every operator inside the layer is dropped, including those of nested sections.
				if (inLayer)
				{
					continue;
				}
				if (PdfNamedAction.b("", stringKey) == item.OperatorName() && 1 == item.Operands().Length)
				{
					string xObjectName = item.Operands()[0].Replace(PdfNamedAction.b("", stringKey), "");
					if (layerXObjects.Contains(xObjectName))
					{
						continue;
					}
					if (!otherXObjects.Contains(xObjectName))
					{
						PdfObjectDictionary xObject = writer.WriteObject(page.GetResources().jas(xObjectName, PdfResourceType.XObject)) as PdfObjectDictionary;
						PdfObjectDictionary optionalContent = writer.WriteObject(xObject.izy(PdfNamedAction.b("", stringKey))) as PdfObjectDictionary;
						if (object.ReferenceEquals(optionalContent, ((IProvider2)layer).Content()))
						{
							layerXObjects.Add(xObjectName);
							continue;
						}
						otherXObjects.Add(xObjectName);
					}
				}
				// Only operators that pass every check above reach the new stream.
				contentWriter.WriteSource(item);
			}
		}
		foreach (string propertyName in layerProperties)
		{
			page.GetResources().jau(propertyName, PdfResourceType.Properties);
		}
		foreach (string xObjectName in layerXObjects)
		{
			page.GetResources().jau(xObjectName, PdfResourceType.XObject);
		}
		// All old streams have already been read at this point. The new stream, passed through
		// aeip, becomes the only entry.
		contents.Clear();
		contents.Add((IEnabledState)writer.aeip((IEnabledState)stream));
	}
}
