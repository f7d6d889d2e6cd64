/*
 * Rewrites one page's content so that operators belonging to a given optional-content layer are
 * dropped. All content streams are joined and parsed into one operation list. Each operation is
 * then either skipped or written by a PdfContentWriter into a new stream, and that stream finally
 * replaces the page's contents. Marked-content sections whose /OC property resolves to the layer's
 * dictionary are skipped, with their nesting depth tracked. Do calls on XObjects whose OC entry is
 * that dictionary are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics.Layer;

internal class LayerContentProcessor
{
    internal static void ProcessPageLayers(PdfLayer layer, PdfPageBase page, ObjectResolver2 resolver)
    {
        var loader = new PdfStream();
        var writer = new PdfContentWriter(loader);
        var contents = page.Contents;
        int BT = 0, ET = 0;
        bool seen_layer = false;
        int marked = 0;
        var allowed_Properties_marked_content = new List<string>();
        var allowed_XOs = new List<string>();
        var other_XOs = new List<string>();
        PdfStream content = null;
        OperationList zalnenor = null;
        // concatenate all content streams
        using (var buffer = new MemoryStream())
        {
            for (int i = 0; i < contents.GetCount(); i++)
            {
                content = resolver.aict(contents.GetAt(i)) as PdfStream;
                content.thp();
                content.thj().WriteTo(buffer);
                // A CR LF between streams keeps the last token of one stream from running into the
                // first token of the next.
                buffer.WriteByte((byte)'\r');
                buffer.WriteByte((byte)'\n');
            }

            buffer.Position = 0;
            ContentStreamParser parser = new ContentStreamParser(buffer.ToArray());
            zalnenor = parser.ParseOperations();
        }

        foreach (DisposableItem op in zalnenor)
        {
            if (op.ybj() == "BDC" || op.ybj() == "BMC")
            {
                // Inside a skipped section, nested marked-content starts only deepen the count.
                if (seen_layer)
                {
                    marked++;
                    continue;
                }
                if (op.ybi().Length == 2 && op.ybi()[0] == "/OC")
                {
                    string property = op.ybi()[1].Replace("/", "");
                    PdfDictionary prop = resolver.aict(page.GetResources().klj(property, PdfResourceType.Properties)) as PdfDictionary;
                    // The resolved property dictionary is compared with the layer's underlying
                    // dictionary, and a match starts skipping at depth 1.
                    if (prop == ((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e())
                    {
                        seen_layer = true;
                        marked = 1;
                        if (!allowed_Properties_marked_content.Contains(property))
                            allowed_Properties_marked_content.Add(property);
                        continue;
                    }
                }
            }

            // While skipping, each BX closes one level; at depth 1 it ends the section and is
            // itself dropped.
            if (op.ybj() == "BX" && seen_layer)
            {
                if (marked != 1)
                {
                    marked--;
                }
                else
                {
                    seen_layer = false;
                    marked = 0;
                }
                continue;
            }

            if (seen_layer)
                continue;

            if (op.ybj() == "Do" && op.ybi().Length == 1)
            {
                string name = op.ybi()[0].Replace("/", "");
                // allowed_XOs caches names found to belong to the layer and other_XOs caches names
                // found not to, so each XObject's OC entry is resolved only once.
                if (allowed_XOs.Contains(name))
                    continue;
                if (!other_XOs.Contains(name))
                {
                    PdfDictionary xobject_resource = resolver.aict(page.GetResources().klj(name, PdfResourceType.XObject)) as PdfDictionary;
                    PdfDictionary xobject = resolver.aict(xobject_resource.kkq("OC")) as PdfDictionary;
                    if (xobject == ((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e())
                    {
                        allowed_XOs.Add(name);
                        continue;
                    }
                    other_XOs.Add(name);
                }
            }

            if (op.ybj() == "BT")
                BT++;

            if (op.ybj() == "ET")
            {
                ET++;
                // BT and ET are counted only for written operators, so an ET whose BT fell inside
                // a skipped section is dropped to keep text objects balanced.
                if (ET > BT)
                {
                    ET--;
                    continue;
                }
            }

            writer.WriteOperators(op);
            foreach (var item in allowed_Properties_marked_content)
            {
                page.GetResources().kll(item, PdfResourceType.Properties);
            }
            foreach (var item in allowed_XOs)
            {
                page.GetResources().kll(item, PdfResourceType.XObject);
            }
        }

        // The page keeps a single content stream, the one the writer filled.
        contents.Clear();
        contents.Add(new PdfReference(loader));
    }
}
