/*
 * Removes one layer's content from a page. All of the page's content streams are joined and parsed
 * into operations. Each operation is then either dropped or replayed through a recorder into a new
 * stream, and finally the page's contents array is replaced by a single reference to that stream.
 * Spans opened with the layer's property entry are skipped along with everything nested in them,
 * and XObjects whose optional-content dictionary is the layer's are not drawn. The names of
 * matched properties and XObjects are also removed from the page resources.
 */
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class LayerContentRewriter
{
  internal static void RewriteLayerResources(PdfLayer layer, PdfPageBase page, PdfCrossTable crossTable)
  {
    // Every DecryptString call below gets this key to produce the operator and name strings it
    // compares against.
    int key = 19;
    ContentStream outputStream = new ContentStream();
    OperationRecorder recorder = new OperationRecorder(outputStream);
    PdfArray contents = page.Contents;
    // These count the two operators tallied near the end of the loop, so that a second-kind
    // operator with no earlier first-kind match can be dropped.
    int saveCount = 0;
    int restoreCount = 0;
    bool insideLayer = false;
    // Nesting depth inside a matched span, where 1 means only the span that started the skipping
    // is open.
    int depth = 0;
    List<string> layerProperties = new List<string>();
    List<string> layerXObjects = new List<string>();
    List<string> otherXObjects = new List<string>();
    IContentElementList operations = null;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      for (int index = 0; index < contents.Count(); index++)
      {
        ContentStream stream = crossTable.Dereference(contents.ElementAt(index)) as ContentStream;
        stream.ResolveReferences();
        stream.DataStream().WriteTo(memoryStream);
        // A CR LF pair between streams keeps the last token of one stream from merging with the
        // first token of the next.
        memoryStream.WriteByte(13);
        memoryStream.WriteByte(10);
      }
      memoryStream.Position = 0L;
      ContentParser parser = new ContentParser(memoryStream.ToArray());
      operations = parser.Parse();
    }
    foreach (ContentOperation operation in operations)
    {
      if (PdfNamedAction.DecryptString("", key) == operation.GetOperator() || PdfNamedAction.DecryptString("", key) == operation.GetOperator())
      {
        if (insideLayer)
        {
          // While skipping, a nested opener raises the depth so that its own closer does not end
          // the outer span.
          depth++;
          continue;
        }
        if (operation.GetOperands().Length == 2 && PdfNamedAction.DecryptString("", key) == operation.GetOperands()[0])
        {
          string propertyName = operation.GetOperands()[1].Replace(PdfNamedAction.DecryptString("", key), "");
          PdfDictionary properties = crossTable.Dereference(page.GetResources().GetReference(propertyName, PdfResourceType.Properties)) as PdfDictionary;
          // This compares references, so only this layer's exact dictionary object counts as a
          // match.
          if ((object)properties == (object)((IAutomaticFieldCollection)layer).GetDictionary())
          {
            insideLayer = true;
            depth = 1;
            if (!layerProperties.Contains(propertyName))
            {
              layerProperties.Add(propertyName);
            }
            continue;
          }
        }
      }
      if (PdfNamedAction.DecryptString("", key) == operation.GetOperator() && insideLayer)
      {
        // Example: opener (depth 1), nested opener (2), closer (1), closer (span ends, depth 0),
        // and output resumes after that.
        if (depth == 1)
        {
          insideLayer = false;
          depth = 0;
        }
        else
        {
          depth--;
        }
        continue;
      }
      if (insideLayer)
      {
        continue;
      }
      if (PdfNamedAction.DecryptString("", key) == operation.GetOperator() && operation.GetOperands().Length == 1)
      {
        string xObjectName = operation.GetOperands()[0].Replace(PdfNamedAction.DecryptString("", key), "");
        if (layerXObjects.Contains(xObjectName))
        {
          continue;
        }
        if (!otherXObjects.Contains(xObjectName))
        {
          // The lookup runs once per name, because afterwards the name is in one of the two lists.
          PdfDictionary xObject = crossTable.Dereference(page.GetResources().GetReference(xObjectName, PdfResourceType.XObject)) as PdfDictionary;
          PdfDictionary optionalContent = crossTable.Dereference(xObject.GetValue(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
          if ((object)optionalContent == (object)((IAutomaticFieldCollection)layer).GetDictionary())
          {
            layerXObjects.Add(xObjectName);
            continue;
          }
          otherXObjects.Add(xObjectName);
        }
      }
      if (operation.GetOperator() == PdfNamedAction.DecryptString("", key))
      {
        saveCount++;
      }
      if (operation.GetOperator() == PdfNamedAction.DecryptString("", key))
      {
        restoreCount++;
        // This keeps the output balanced: with one counted save and two restores, the second
        // restore is not recorded.
        if (restoreCount > saveCount)
        {
          restoreCount--;
          continue;
        }
      }
      recorder.Record(operation);
      foreach (string propertyName in layerProperties)
      {
        page.GetResources().Remove(propertyName, PdfResourceType.Properties);
      }
      foreach (string xObjectName in layerXObjects)
      {
        page.GetResources().Remove(xObjectName, PdfResourceType.XObject);
      }
    }
    // The original streams are detached from the page, so only the rebuilt stream remains.
    contents.Clear();
    contents.Add(new PdfReference(outputStream));
  }
}
