/*
 * Rebuilds a page's content so that the marked-content sections and form objects tied to one layer
 * are left out. All of the page's content streams are joined into one buffer and parsed into
 * operations, which are then walked once. A counter tracks the nesting while the walk is inside
 * the layer's section. Kept operations go through a ContentStreamWriter into a new stream, the
 * resource names that matched are removed from the page resources, and the new stream is added to
 * the page's content array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Graphics.Layer;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Texts;
using LanvoDex.Graphics;


internal class LayerContentFlattener
{
internal static void RemoveLayerContent(PdfLayer layer, PdfPageBase page, ObjectResolver resolver)
{
        String tagName = null;
        PdfDictionary properties = null;
        String objectName = null;
        PdfDictionary xObject = null;
        PdfDictionary mcTag = null;
        int _depth = 0;
        int _restoreDepth = 0;
        Boolean _isLayer = false;
        int _mcidDepth = 0;
        List<String> newPropertyes = new List<String>();
        List<String> objects = new List<String>();
        List<String> convertedFormObjects = new List<String>();
        ContentElementList operations = null;
        PdfStream pdfStream = new PdfStream();
        ContentStreamWriter processor = new ContentStreamWriter(pdfStream);
        PdfArray pageAfterCollection = page.Contents;
        //Get the current content steam of page            
        using (MemoryStream stream = new MemoryStream())
        {
            // Each content stream is resolved from its reference and copied in order. A CR LF
            // after each one keeps the last token of one stream from running into the first token
            // of the next.
            for (int i = 0; i < pageAfterCollection.apoi(); i++)
            {
                PdfStream cont = resolver.aibh(pageAfterCollection.apoh(i)) as PdfStream;
                cont.WriteValue();
                //Write the content of stream objects into page's stream
                cont.Stream.WriteTo(stream);
                stream.WriteByte((byte)'\r');
                stream.WriteByte((byte)'\n');
            }
            stream.Position = 0;
            //Resolve the content stream 
            ContentStreamParser tokens = new ContentStreamParser(stream.ToArray());
            operations = tokens.ParseOperations();
        }
        foreach (ContentOperation item in operations)
        {
            if (PdfOperators.BDC == item.yal() || PdfOperators.BMC == item.yal())
            {
                // Inside a matched section, every nested begin only raises the counter, so that
                // the end which closes the layer can be found later.
                if (_isLayer)
                {
                    _mcidDepth++;
                    continue;
                }
                if (item.yak().Length == 2 && PdfNamedAction.b("", 4) == item.yak()[0])
                {
                    tagName = item.yak()[1].Replace(PdfNamedAction.b("", 4), "");
                    properties = resolver.aibh(page.GetResources().kjn(tagName, PdfResourceType.Properties)) as PdfDictionary;
                    // The match is by reference identity between the resolved properties
                    // dictionary and the layer's brush object, so an equal but separate dictionary
                    // does not match.
                    if ((object)properties == ((IBrushProvider)layer).GetBrush())
                    {
                        _isLayer = true;
                        _mcidDepth = 1;
                        if (!newPropertyes.Contains(tagName))
                            newPropertyes.Add(tagName);
                        continue;
                    }
                }
            }
            if (PdfOperators.EMC == item.yal() && _isLayer)
            {
                // Example: the layer's begin sets the counter to 1, a nested begin makes it 2, the
                // first end brings it back to 1, and the next end leaves the section.
                if (_mcidDepth == 1)
                {
                    _isLayer = false;
                    _mcidDepth = 0;
                }
                else
                    _mcidDepth--;
                continue;
            }
            if (_isLayer)
                continue;

            // A form object name is looked up only once. Names tied to the layer go into objects,
            // and every later Do on them is skipped. Other names are cached in
            // convertedFormObjects, so their lookup is not repeated.
            if (PdfOperators.Do == item.yal() && item.yak().Length == 1)
            {
                objectName = item.yak()[0].Replace(PdfOperators.Do, "");
                if (objects.Contains(objectName))
                    continue;
                if (!convertedFormObjects.Contains(objectName))
                {
                    xObject = resolver.aibh(page.GetResources().kjn(objectName, PdfResourceType.XObject)) as PdfDictionary;
                    mcTag = resolver.aibh(xObject.kiu(PdfNamedAction.b("", 4))) as PdfDictionary;
                    if ((object)mcTag == ((IBrushProvider)layer).GetBrush())
                    {
                        objects.Add(objectName);
                        continue;
                    }
                    convertedFormObjects.Add(objectName);
                }
            }
            if (item.yal() == PdfNamedAction.b("", 4))
                _depth++;
            // Each Q is counted against the openings counted just above. A Q that would exceed
            // them is dropped and the count rolled back, which keeps the written output balanced.
            if (item.yal() == PdfOperators.Q)
            {
                _restoreDepth++;
                if (_restoreDepth > _depth)
                {
                    _restoreDepth--;
                    continue;
                }
            }
            processor.WriteNameList(item);
            // The removals run again after every written operation. Each one removes the names
            // gathered so far from the page resources.
            foreach (String name in newPropertyes)
            {
                page.GetResources().kjp(name, PdfResourceType.Properties);
            }
            foreach (String obj in objects)
            {
                page.GetResources().kjp(obj, PdfResourceType.XObject);
            }
        }

        pageAfterCollection.__nd4735e3a265e16eee03f5971();
        // The rebuilt stream is added to the page's content array as an indirect reference.
        pageAfterCollection.Add(new IndirectReference(pdfStream));
}
}
