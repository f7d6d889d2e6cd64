using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class PdfLayerContentExtractor
{
    internal static void ExtractLayerContent(PdfLayer layer, PdfPageBase page, PdfObjectResolver resolver)
    {
        DataStreamReader output = new DataStreamReader();
        spr4416 writer = new spr4416(output);
        PdfArray contents = page.Contents;
        int saveCount = 0;
        int restoreCount = 0;
        bool insideLayer = false;
        int nestingLevel = 0;
        List<string> layerProperties = new List<string>();
        List<string> layerXObjects = new List<string>();
        List<string> otherXObjects = new List<string>();
        DataStreamReader contentStream = null;
        spr137 operations = null;
        MemoryStream buffer = new MemoryStream();
        using (buffer)
        {
            for (int i = 0; i < contents.apdq(); i++)
            {
                contentStream = resolver.ahqu(contents.apdp(i)) as DataStreamReader;
                contentStream.sto();
                contentStream.sti().WriteTo(buffer);
                buffer.WriteByte(13);
                buffer.WriteByte(10);
            }
            buffer.Position = 0L;
            spr4991 parser = new spr4991(buffer.ToArray());
            operations = parser.arwb();
        }
        foreach (spr485 operation in operations)
        {
            if ((PdfNamedAction.b("", 6) == operation.xpo()) || (PdfNamedAction.b("", 6) == operation.xpo()))
            {
                if (insideLayer)
                {
                    nestingLevel++;
                    continue;
                }
                if ((2 == operation.xpm().Length) && (PdfNamedAction.b("", 6) == operation.xpm()[0]))
                {
                    string propertyName = operation.xpm()[1].Replace(PdfNamedAction.b("", 6), "");
                    PdfDictionary properties = resolver.ahqu(page.GetResources().jxr(propertyName, PdfResourceType.Properties)) as PdfDictionary;
                    if (ReferenceEquals(properties, ((PdfElementWrapper)layer).__n6b86b273ff34fce19d6b804e()))
                    {
                        insideLayer = true;
                        nestingLevel = 1;
                        if (!layerProperties.Contains(propertyName))
                        {
                            layerProperties.Add(propertyName);
                        }
                        continue;
                    }
                }
            }
            if ((PdfNamedAction.b("", 6) == operation.xpo()) && insideLayer)
            {
                if (1 == nestingLevel)
                {
                    insideLayer = false;
                    nestingLevel = 0;
                }
                else
                {
                    nestingLevel--;
                }
                continue;
            }
            if (insideLayer)
            {
                continue;
            }
            if ((PdfNamedAction.b("", 6) == operation.xpo()) && (1 == operation.xpm().Length))
            {
                string xObjectName = operation.xpm()[0].Replace(PdfNamedAction.b("", 6), "");
                if (layerXObjects.Contains(xObjectName))
                {
                    continue;
                }
                if (!otherXObjects.Contains(xObjectName))
                {
                    PdfDictionary xObject = resolver.ahqu(page.GetResources().jxr(xObjectName, PdfResourceType.XObject)) as PdfDictionary;
                    PdfDictionary optionalContent = resolver.ahqu(xObject.jwx(PdfNamedAction.b("", 6))) as PdfDictionary;
                    if (ReferenceEquals(optionalContent, ((PdfElementWrapper)layer).__n6b86b273ff34fce19d6b804e()))
                    {
                        layerXObjects.Add(xObjectName);
                        continue;
                    }
                    otherXObjects.Add(xObjectName);
                }
            }
            if (operation.xpo() == PdfNamedAction.b("", 6))
            {
                saveCount++;
            }
            if (operation.xpo() == PdfNamedAction.b("", 6))
            {
                restoreCount++;
                if (restoreCount > saveCount)
                {
                    restoreCount--;
                    continue;
                }
            }
            writer.xao(operation);
            foreach (string name in layerProperties)
            {
                page.GetResources().jxt(name, PdfResourceType.Properties);
            }
            foreach (string name in layerXObjects)
            {
                page.GetResources().jxt(name, PdfResourceType.XObject);
            }
        }
        contents.apds();
        contents.Add(new PdfReference(output));
    }
}
