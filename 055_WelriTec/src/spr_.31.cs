/*
 * Builds one stream of package entries in memory. GeneratePart gets a writer over a new
 * MemoryStream, writes a header, then adds default entries and named parts with content-type
 * strings, chosen by document settings such as macros, templates, custom XML, glossary and
 * optional parts. It then closes the writer and hands the stream to nzx.DisposeFinalize. ZipPart
 * adds one entry for each part held in a container of a package. The fields nzy, nzz, odc and the
 * flag fields carry the state that decides which entries are written.
 */
using System;
using System.IO;
using WelriTec.Collections;

internal partial class sprᬶ : IDisposable
{
    private void GeneratePart()
    {
        odc = nzy.DocxNameSpace.Namespaces[ColumnCollection.b("", 17)];
        MemoryStream ms = new MemoryStream();
        // nzz is built over ms and kept in a field; every AddDefault and AddPart call below
        // receives ms between WriteHeader and WriteEnd.
        nzz = GetZipPart(ms);
        nzz.WriteHeader(ColumnCollection.b("", 17), odc[ColumnCollection.b("", 17)]);
        AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        // These four defaults are added if any one of the four conditions holds, for example when
        // only oaq is true.
        if (oai || GetAdditionalDefaults().Count > 0 || oar || oaq)
        {
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (oau)
        {
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (nzy.IsContainMacro && nzy.IsMacroEnabled)
        {
            AddDefault(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (oar)
        {
            AddDataParts(ms);
        }
        if (nzy.IsMacroEnabled)
        {
            if (nzy.IsSaveTemplate)
            {
                AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            }
            else
            {
                AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            }
            // The extra entry needs macros both enabled and present.
            if (nzy.IsContainMacro)
            {
                AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            }
        }
        else
        {
            if (nzy.IsSaveTemplate)
            {
                AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            }
            else
            {
                AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
            }
        }

        if (nzy.CustomXMLContainer != null)
        {
            // Only items whose name starts with the fixed prefix are added; each entry name is
            // that item name with another prefix in front.
            foreach (var item in nzy.CustomXMLContainer.Dic.Values)
            {
                if (item.Name.StartsWith(ColumnCollection.b("", 17)))
                {
                    string aaa = ColumnCollection.b("", 17) + item.Name;
                    string cType = GetContentTypeString(item.Name);

                    AddPart(ms, aaa, cType);
                }
            }
        }
        // Glossary parts are added only when saving as a template, and every glossary entry is
        // added without filtering.
        if (nzy.IsSaveTemplate && nzy.GlossaryContainer != null)
        {
            foreach (var part in nzy.GlossaryContainer.Dic.Values)
            {
                string s = ColumnCollection.b("", 17) + part.Name;
                string cType = GetGlossaryContentTypeString(part.Name);
                AddPart(ms, s, cType);
            }
        }

        if (HasOptionalPartOne())
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (oas)
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (oat)
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (HasOptionalPartTwo())
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (HasOptionalPartThree())
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        if (HasOptionalPartFour())
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        // ZipPart also checks ocj itself and returns early, so this guard only skips the call.
        if (ocj)
        {
            ZipPart(nzy.DocxPackage, ms);
        }
        if (oak)
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        if (nzy.CustomDocumentProperties != null && nzy.CustomDocumentProperties.Count > 0)
        {
            AddPart(ms, ColumnCollection.b("", 17), ColumnCollection.b("", 17));
        }
        AddPropertyParts(ms);
        // With ocv = 3, three entries are added, numbered 1, 2 and 3 between the label and the
        // suffix, all with the same content type; ocv of 0 or less adds none.
        if (ocu && ocv > 0)
        {
            string label = ColumnCollection.b("", 17);
            int count = 1;
            while (count <= ocv)
            {
                AddPart(ms, label + count.ToString() + ColumnCollection.b("", 17), ColumnCollection.b("", 17));
                count++;
            }
        }
        ZipPart(ms);
        // WriteEnd follows every entry, so anything added after it would fall outside the header
        // and end pair.
        nzz.WriteEnd();
        nzz.SetToRoot();
        // The finished stream is passed on with FileAttributes.Archive after the writer is reset
        // to its root.
        nzx.DisposeFinalize(ColumnCollection.b("", 17), (Stream)ms, false, FileAttributes.Archive);
    }

    private void ZipPart(ey pt, MemoryStream sm)
    {
        if (!ocj)
            return;
        // A package without this container adds nothing and is not an error.
        var container = pt.GetPart(ColumnCollection.b("", 4));
        if (container == null)
            return;
        foreach (var part in container.Dic.Values)
        {
            // Each entry name is the container's prefix plus the part name, and its content type
            // is looked up from that part name.
            string partStr = ColumnCollection.b("", 4) + part.Name;
            string contentTypeStr = GetContentTypeString(part.Name);
            AddPart(sm, partStr, contentTypeStr);
        }
    }
}
