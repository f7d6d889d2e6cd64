/*
 * Two loaders move settings parts out of nzy: LoadCoreXmlParts copies one keyed part to nzx only
 * when the package and key exist, and LoadCompat2010XmlParts reads each DocxPropsCompat2010 entry
 * with an XmlReader, collecting the w:name of compat elements, then makes extra nzz calls if the
 * table-style override name is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Collections;

internal partial class sprᬶ : IDisposable
{
    #region Methods

    private void LoadCoreXmlParts()
    {
        if (nzy.DocxPackage != null)
        {
            ex xmlCorePart = nzy.DocxPackage.ᜁ(ColumnCollection.b("", 4));
            // Checking the key first avoids indexing a missing entry; without a match nothing is
            // written.
            if (xmlCorePart.ᜇ().ContainsKey(ColumnCollection.b("", 4)))
            {
                im part = xmlCorePart.ᜇ()[ColumnCollection.b("", 4)];
                //Save Part - Core
                nzx.ᜁ(ColumnCollection.b("", 4), part.ᜆ(), false, FileAttributes.Archive);
            }
        }
    }

    private void LoadCompat2010XmlParts()
    {
        XmlReader xReader = null;
        List<string> categoryList;
        int i, count;
        string category;
        nzz.ᜃ(ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)]);

        ᜀ(nzy.Settings.ᜃ());

        categoryList = new List<string>();
        for (i = 0, count = nzy.DocxPropsCompat2010.Count; i < count; i++)
        {
            xReader = ᜁ(nzy.DocxPropsCompat2010[i]);
            xReader.MoveToContent();
            // Entries whose root has this name are skipped before ᜄ, so they are not passed on.
            if (xReader.LocalName == ColumnCollection.b("", 3))
                continue;
            if (xReader.LocalName == "compat")
            {
                category = xReader.GetAttribute("w:name", odc[ColumnCollection.b("", 3)]);
                categoryList.Add(category);
            }
            ᜄ(nzy.DocxPropsCompat2010[i]);
        }
        if (!categoryList.Contains("overrideTableStyleFontSizeAndJustification"))
        {
            // This nzz.ᜃ pairs with the nzz.ᜁ below, nested inside the pair opened at the method's
            // start.
            nzz.ᜃ(ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)]);
            nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)], ColumnCollection.b("", 3));
            nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)], ColumnCollection.b("", 3));
            nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)], ᜄ());
            nzz.ᜁ();
        }
        categoryList.Clear();
        categoryList = null;
        nzz.ᜁ();
    }
    #endregion
}
