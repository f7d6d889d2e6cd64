/*
 * Turns OLE objects and pictures into markup strings for the document XML writer, and pulls a
 * field switch value out of XML for ResolveFieldSwitch. The two OLE methods map an object type to
 * a class name, then look that name up in a table built once and kept in static fields of
 * AlignmentLookup, so later calls reuse it. Each markup result wraps a fresh NextRevision number
 * between a prefix and a suffix chosen by the matched entry. The two XML readers find one named
 * item, read its value and hand it to ResolveFieldSwitch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : System.IDisposable
{
    #region Methods
    /// <summary>
    /// Every return path calls NextRevision exactly once, so each call uses up one revision number
    /// whether or not the class name matches. A null class name or one missing from the table falls
    /// through to the default prefix and suffix at the end.
    /// </summary>
    private string BuildOleObjectMarkup(OleObjectType oleObjectType)
    {
        string className = ClipboardFormatter.fie(oleObjectType, false);
        if (className != null)
        {
            // The table is built only when the shared field is null and is then kept for all later
            // calls. Its values are small integers that select a case in the switch below.
            if (AlignmentLookup.wbj == null)
            {
                Dictionary<string, int> classNames = new Dictionary<string, int>(14);
                classNames.Add(ClipboardData.b("_621.0_place.0_625.0_Holder", 12), 0);
                classNames.Add(ClipboardData.b("_621.0_placeHol.0_6250_der", 12), 1);
                classNames.Add(ClipboardData.b("_6210__pl.0_6250_aceHolder", 12), 2);
                classNames.Add(ClipboardData.b("_6210__plac.0_6250_eHolder", 12), 3);
                classNames.Add(ClipboardData.b("_62.0_._6250_placeHolderplaceHolder", 12), 4);
                classNames.Add(ClipboardData.b("_621.0_placeHo.0_625.0_lder", 12), 5);
                classNames.Add(ClipboardData.b("_621.0__placeHolde.0_625.0_r", 12), 6);
                classNames.Add(ClipboardData.b("_621.0_placeHolder.0_625.0_place", 12), 7);
                classNames.Add(ClipboardData.b("_621.0_pl.0_6250_aceHolder", 12), 8);
                classNames.Add(ClipboardData.b("_621._0plac6e0_625.0_Holder", 12), 9);
                classNames.Add(ClipboardData.b("_621.0_placeHo.0_625.0_lder", 12), 10);
                classNames.Add(ClipboardData.b("_621.0_pla0_625.0_ceHolder", 12), 11);
                classNames.Add(ClipboardData.b("_621.0_pla0_625.0_ceHolder", 12), 12);
                classNames.Add(ClipboardData.b("_6210._pIlacH6o2ldeKr_625.0_", 12), 13);
                AlignmentLookup.wbj = classNames;
            }

            int index;
            if (AlignmentLookup.wbj.TryGetValue(className, out index))
            {
                // Cases 0 and 1 share one result, and every other index has its own prefix and
                // suffix pair around the revision number.
                switch (index)
                {
                    case 0:
                    case 1:
                        return ClipboardData.b("_6210__place.0_625.0_placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_plac.0_6250_eHolder", 12);
                    case 2:
                        return ClipboardData.b("_621.0_place.0_625.0_Holder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_placeHolder.0_625.0_place", 12);
                    case 3:
                        return ClipboardData.b("_621.0_place.0_625.0_Holder", 12) + NextRevision().ToString() + ClipboardData.b("_62.0_1.0_625.0__placeHolder", 12);
                    case 4:
                        return ClipboardData.b("_621._0plac6eHolder._6250_Hold.0_6250_er", 12) + NextRevision().ToString() + ClipboardData.b("_621.0__placeHol.0_625.0_der", 12);
                    case 5:
                        return ClipboardData.b("_621.0_placeHolder._0625.0_placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_6210_placeHolder.0_625.0_placeHolder", 12);
                    case 6:
                        return ClipboardData.b("_62.0_1.0_625.0__placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_6210_placeHolderplaceHolde.0_625.0_r", 12);
                    case 7:
                        return ClipboardData.b("_6210__plac.0_6250_eHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_pla0_625.0_ceHolder", 12);
                    case 8:
                        return ClipboardData.b("_6210__place.0_625.0_placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0__placeHolder.0_625.0_", 12);
                    case 9:
                        return ClipboardData.b("_621.0_pla0_625.0_ceHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_place.0_625.0_Holder", 12);
                    case 10:
                        return ClipboardData.b("_621.0_placeHolde.0_625.0_r", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_placeHo.0_625.0_lder", 12);
                    case 11:
                        return ClipboardData.b("_6210_placeHolderpla.0_625.0_ceHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_placeHolder.0_625.0_place", 12);
                    case 12:
                        return ClipboardData.b("_621._0placeHolder._0625_placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_placeHolder.0_625.0_placeHolder", 12);
                    case 13:
                        return ClipboardData.b("_621.0_placeHolde.0_625.0_r", 12) + NextRevision().ToString() + ClipboardData.b("_62.0_10_625.0_place_Holder", 12);
                }
            }
        }

        return ClipboardData.b("_621.0_placeHolder.0_625.0_placeHolder", 12) + NextRevision().ToString() + ClipboardData.b("_621.0_placeHolder.0_625.0_placeho", 12);
    }

    /// <summary>
    /// Returns one fixed string when the class name is any of the ten table entries and another
    /// fixed string otherwise. Unlike BuildOleObjectMarkup it adds no revision number, so calling
    /// it uses up none.
    /// </summary>
    private string ResolveOleObjectName(OleObjectType oleObjectType)
    {
        string className = ClipboardFormatter.fie(oleObjectType, false);
        if (className != null)
        {
            // The table is built once and kept in AlignmentLookup.wbk, separate from the table
            // BuildOleObjectMarkup uses.
            if (AlignmentLookup.wbk == null)
            {
                Dictionary<string, int> classNames = new Dictionary<string, int>(10);
                classNames.Add(ClipboardData.b("_6210._pIl8o2drH2l7e_625.0_Holder", 18), 0);
                classNames.Add(ClipboardData.b("_6210.aceHolder___placeHolder", 18), 1);
                classNames.Add(ClipboardData.b("_621.0_pl.0_6250_aceHolder", 18), 2);
                classNames.Add(ClipboardData.b("_6210._place_Holder.0_625.0_", 18), 3);
                classNames.Add(ClipboardData.b("_6210__plac.0_625.0_eHolder", 18), 4);
                classNames.Add(ClipboardData.b("_6210_placeHolderp6lac.0_625.0_eHolder", 18), 5);
                classNames.Add(ClipboardData.b("_6210_place.0_625.0_Holder", 18), 6);
                classNames.Add(ClipboardData.b("_6210._place.0_6250_Holder", 18), 7);
                classNames.Add(ClipboardData.b("_621.0_pla0_625.0_ceHolder", 18), 8);
                classNames.Add(ClipboardData.b("_6210_placeH.0_625.0_older", 18), 9);
                AlignmentLookup.wbk = classNames;
            }

            int index;
            if (AlignmentLookup.wbk.TryGetValue(className, out index))
            {
                // All ten indices return the same value, so the switch works only as a test of
                // whether the name is in the table.
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        return ClipboardData.b("_6210_placeHolderplaceHolde.0_625.0_r", 18);
                }
            }
        }

        return ClipboardData.b("_621.0_pla0_625.0_ceHolder", 18);
    }

    /// <summary>
    /// Computes the displayed size from the stored size and a percentage scale. For example, Width
    /// 200 with WidthScale 50 gives 200 * 50 / 100 = 100.
    /// </summary>
    private string GetPictureSizeMarkup(DocPicture picture)
    {
        string res = string.Empty;
        float size = picture.Width * picture.WidthScale / 100f;
        // The number is formatted with the current culture, and one substring of that text is
        // replaced before the number goes between the markup pieces.
        res = ClipboardData.b("_6210_placeHolderpl.0_6250_aceHolder", 5) + size.ToString().Replace(ClipboardData.b("_621.0_placeHo.0_625.0_lder", 5), ClipboardData.b("_6210_placeHold.0_6250_er", 5)) + ClipboardData.b("_62.0_10_6250_placeHolderplaceHolder", 5);
        res += ClipboardData.b("_620.0_10..____625.0_placeHolder____placeHolder", 5);
        // The height follows the same steps as the width and is appended after the separator on
        // the previous line.
        size = picture.Height * picture.HeightScale / 100f;
        res = res + ClipboardData.b("_621._0placeHol_de._6250_r_", 5) + size.ToString().Replace(ClipboardData.b("_62.01.0_625.0___place_Holder", 5), ClipboardData.b("_6210_place_.0_6250_Holder", 5)) + ClipboardData.b("_62.0_1.0_625.0__placeHolder", 5);
        return res;
    }

    /// <summary>
    /// Finds a node under the given one by an attribute name, then passes that attribute's value to
    /// ResolveFieldSwitch. It returns without doing anything when the attribute is absent.
    /// </summary>
    private void ProcessXmlAttribute(XmlNode node)
    {
        string attributeName = ClipboardData.b("_621.0_pla0_625.0_ceHolder", 1);
        XmlNode target = XmlNodeHelper.fzw(node, attributeName);
        if (node == null)
        {
            return;
        }
        XmlAttribute attribute = target.Attributes[attributeName];
        if (attribute == null)
        {
            return;
        }
        ResolveFieldSwitch(attribute.Value);
    }

    /// <summary>
    /// Scans the stream for the first element whose local name and namespace URI are both the same
    /// string, then passes that element's attribute of the same name to ResolveFieldSwitch.
    /// </summary>
    private void ReadXmlStreamContent(Stream stream)
    {
        string str = ClipboardData.b("_621.0_placeHolde.0_625.0_r", 7);
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        reader.ReadToFollowing(str, str);
        // When ReadToFollowing finds no match, the reader ends at the end of input and LocalName
        // no longer equals the wanted name, so this check is how a missing element is detected.
        if (reader.LocalName != str)
        {
            return;
        }
        string value = reader.GetAttribute(str);
        if (value == null)
        {
            return;
        }
        // The attribute value is read before this call, because ReadOuterXml moves the reader past
        // the element.
        reader.ReadOuterXml();
        ResolveFieldSwitch(value);
    }

    #endregion
}
