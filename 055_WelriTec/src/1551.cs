internal partial class sprᬶ : System.IDisposable
{
    /// <summary>
    /// Looks up a progId for oleType through sprᷲ.ᜀ and tests it against a ten-entry table. A match
    /// on any of the ten keys returns the same one-character result, while a null progId or a miss
    /// falls through to the other result at the end.
    /// </summary>
    private string ᜀ(WelriTec.Documents.OleObjectType oleType)
    {
        int shift = 9;
        string progId = sprᷲ.ᜀ(oleType, false);
        if (progId != null)
        {
            // The table is built on first use and stored in ajk.ᢉ, so later calls reuse it rather
            // than rebuilding it. Its keys are one-character strings built from the same
            // code-minus-shift scheme as the results.
            if (ajk.ᢉ == null)
            {
                System.Collections.Generic.Dictionary<string, int> dc = new System.Collections.Generic.Dictionary<string, int>(10);
                dc.Add(((char)(7177 - shift)).ToString(), 0);
                dc.Add(((char)(7172 - shift)).ToString(), 1);
                dc.Add(((char)(7193 - shift)).ToString(), 2);
                dc.Add(((char)(7181 - shift)).ToString(), 3);
                dc.Add(((char)(7184 - shift)).ToString(), 4);
                dc.Add(((char)(7195 - shift)).ToString(), 5);
                dc.Add(((char)(7190 - shift)).ToString(), 6);
                dc.Add(((char)(7179 - shift)).ToString(), 7);
                dc.Add(((char)(7183 - shift)).ToString(), 8);
                dc.Add(((char)(7173 - shift)).ToString(), 9);
                ajk.ᢉ = dc;
            }

            int index;
            if (ajk.ᢉ.TryGetValue(progId, out index))
            {
                // Each of the ten indexes takes this single branch, so the table acts only as a
                // membership test for progId.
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
                        return ((char)(7181 - shift)).ToString();
                }
            }
        }

        return ((char)(7186 - shift)).ToString();
    }

    /// <summary>
    /// Only inline pictures get a size-based style string here; every other wrapping style is
    /// handed to the ᜀ(DocPicture) overload.
    /// </summary>
    private string ᜎ(WelriTec.Fields.DocPicture picture)
    {
        int shift = 6;
        if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            string style = string.Empty;
            // Width is scaled by WidthScale as a percentage. For example, Width 200 with
            // WidthScale 50 gives 200 * 50 / 100 = 100.
            float size = picture.Width * picture.WidthScale / 100f;
            // size.ToString() follows the current culture, and one character of that text is
            // replaced before it is wrapped between a prefix and a suffix character.
            style = ((char)(7181 - shift)).ToString() + size.ToString().Replace(((char)(7181 - shift)).ToString(), ((char)(7170 - shift)).ToString()) + ((char)(7168 - shift)).ToString();
            style += ((char)(7183 - shift)).ToString();
            // Height is treated the same way with HeightScale, and its fragment is appended after
            // the width fragment.
            size = picture.Height * picture.HeightScale / 100f;
            style = style + ((char)(7183 - shift)).ToString() + size.ToString().Replace(((char)(7181 - shift)).ToString(), ((char)(7170 - shift)).ToString()) + ((char)(7168 - shift)).ToString();
            return style;
        }

        return ᜀ(picture);
    }

    /// <summary>
    /// Finds a child of parent through agz.ᜀ and passes the value of its attribute to ᜈ. That
    /// attribute has the same one-character name as the child, and nothing is passed on when the
    /// attribute is absent.
    /// </summary>
    private void ᜀ(System.Xml.XmlNode parent)
    {
        int shift = 11;
        System.Xml.XmlNode node = agz.ᜀ(parent, ((char)(7180 - shift)).ToString());
        if (parent == null)
        {
            return;
        }

        System.Xml.XmlAttribute attribute = node.Attributes[((char)(7180 - shift)).ToString()];
        if (attribute != null)
        {
            ᜈ(attribute.Value);
        }
    }

    /// <summary>
    /// Reads XML from stream and passes the attribute of the first matching element to ᜈ. If no
    /// such element or attribute is found, the method leaves without adding anything.
    /// </summary>
    private void ᜃ(System.IO.Stream stream)
    {
        int shift = 4;
        System.Xml.XmlReader reader = adi.ᜀ(stream);
        // ReadToFollowing takes a local name and a namespace URI, so odc maps a key to the
        // namespace used for the lookup.
        reader.ReadToFollowing(((char)(7188 - shift)).ToString(), odc[((char)(7188 - shift)).ToString()]);
        // When ReadToFollowing finds nothing, the reader sits at the end and its LocalName no
        // longer matches, which this check catches.
        if (reader.LocalName != ((char)(7188 - shift)).ToString())
        {
            return;
        }

        string value = reader.GetAttribute(((char)(7188 - shift)).ToString());
        if (value == null)
        {
            return;
        }

        // Consumes the matched element before ᜈ runs, leaving the reader past it.
        reader.ReadOuterXml();
        ᜈ(value);
    }

    /// <summary>
    /// Maps key through a lazily built table in ajk.ᢊ to a one-character name, then records that
    /// name once in the collection returned by ᝨ().
    /// </summary>
    private void ᜈ(string key)
    {
        int shift = 10;
        string name = null;
        if (key != null)
        {
            if (ajk.ᢊ == null)
            {
                System.Collections.Generic.Dictionary<string, int> dc = new System.Collections.Generic.Dictionary<string, int>(14);
                dc.Add(((char)(7203 - shift)).ToString(), 0);
                dc.Add(((char)(7204 - shift)).ToString(), 1);
                dc.Add(((char)(7201 - shift)).ToString(), 2);
                dc.Add(((char)(7187 - shift)).ToString(), 3);
                dc.Add(((char)(7188 - shift)).ToString(), 4);
                dc.Add(((char)(7198 - shift)).ToString(), 5);
                dc.Add(((char)(7200 - shift)).ToString(), 6);
                dc.Add(((char)(7196 - shift)).ToString(), 7);
                dc.Add(((char)(7204 - shift)).ToString(), 8);
                dc.Add(((char)(7205 - shift)).ToString(), 9);
                dc.Add(((char)(7202 - shift)).ToString(), 10);
                dc.Add(((char)(7206 - shift)).ToString(), 11);
                dc.Add(((char)(7203 - shift)).ToString(), 12);
                dc.Add(((char)(7193 - shift)).ToString(), 13);
                ajk.ᢊ = dc;
            }

            int index;
            if (ajk.ᢊ.TryGetValue(key, out index))
            {
                switch (index)
                {
                    case 0:
                    case 1:
                        name = ((char)(7200 - shift)).ToString();
                        break;
                    case 2:
                        name = ((char)(7196 - shift)).ToString();
                        break;
                    case 3:
                        name = ((char)(7191 - shift)).ToString();
                        break;
                    case 4:
                        name = ((char)(7190 - shift)).ToString();
                        break;
                    case 5:
                        name = ((char)(7196 - shift)).ToString();
                        break;
                    case 6:
                        name = ((char)(7198 - shift)).ToString();
                        break;
                    case 7:
                        name = ((char)(7206 - shift)).ToString();
                        break;
                    case 8:
                        name = ((char)(7204 - shift)).ToString();
                        break;
                    case 9:
                        name = ((char)(7187 - shift)).ToString();
                        break;
                    case 10:
                        name = ((char)(7204 - shift)).ToString();
                        break;
                    case 11:
                        name = ((char)(7203 - shift)).ToString();
                        break;
                    case 12:
                        name = ((char)(7187 - shift)).ToString();
                        break;
                    case 13:
                        name = ((char)(7199 - shift)).ToString();
                        break;
                }
            }
        }

        // A null key, or one not found in the table, falls back to a default name, so some name is
        // always recorded.
        if (name == null)
        {
            name = ((char)(7187 - shift)).ToString();
        }

        // The Contains check keeps the collection free of duplicate names however often the same
        // key comes in.
        if (!ᝨ().Contains(name))
        {
            ᝨ().Add(name);
        }
    }

    /// <summary>
    /// Writes a symbol as two nested elements, the first holding its character format and the inner
    /// one carrying its code and font. The two parameterless nzz.ᜁ() calls at the end balance the
    /// two nzz.ᜃ calls.
    /// </summary>
    private void ᜀ(WelriTec.Fields.Symbol symbol)
    {
        int shift = 17;
        nzz.ᜃ(((char)(7208 - shift)).ToString(), odc[((char)(7208 - shift)).ToString()]);
        ᜊ(symbol.CharacterFormat);
        nzz.ᜃ(((char)(7208 - shift)).ToString(), odc[((char)(7208 - shift)).ToString()]);
        // The character code is written as uppercase hexadecimal behind a one-character prefix.
        // For example, 61473 becomes F021.
        nzz.ᜁ(((char)(7204 - shift)).ToString(), odc[((char)(7204 - shift)).ToString()], ((char)(7190 - shift)).ToString() + System.Convert.ToString(symbol.CharacterCode, 16).ToUpper());
        nzz.ᜁ(((char)(7203 - shift)).ToString(), odc[((char)(7203 - shift)).ToString()], symbol.FontName);
        // obh is created on first use and collects each distinct symbol font name once.
        if (obh == null)
        {
            obh = new System.Collections.Generic.List<string>();
        }

        if (!obh.Contains(symbol.FontName))
        {
            obh.Add(symbol.FontName);
        }

        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Writes a merge field in one of four ways: it skips the field, delegates to ᜁ, delegates to
    /// ᜀ, or writes the markup itself. The tests run in that order.
    /// </summary>
    private void ᜄ(WelriTec.Fields.MergeField field)
    {
        int shift = 6;
        if (field.IsSkip)
        {
            return;
        }

        // This test must stay ahead of the next one, because its condition is a stricter form of
        // that one. Reversed, fields converted by the merge event would go to ᜀ(field) instead of
        // ᜁ(field).
        if (field.IsToTextOfMergeFieldEvent && field.ConvertedToText && field.Text != null)
        {
            ᜁ(field);
            return;
        }

        if (field.ConvertedToText && field.Text != null)
        {
            ᜀ(field);
            return;
        }

        // With a default character format, only one wrapping element is written around the field
        // content, without the ᜦ/ᜨ/ᜧ calls used below.
        if (field.CharacterFormat.IsDefault)
        {
            nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
            ᜂ(field);
            // Existing text items are written one by one through ᜂ. With none, Text is written as
            // a single formatted run instead.
            if (field.TextItems.Count > 0)
            {
                int count = field.TextItems.Count;
                for (int i = 0; i < count; i++)
                {
                    ᜂ(field.TextItems[i]);
                }
            }
            else
            {
                nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
                ᜊ(field.CharacterFormat);
                ᜁ(field.Text, false);
                nzz.ᜁ();
            }

            nzz.ᜁ();
            return;
        }

        // In the non-default path, ᜦ() comes first, ᜨ() follows the block that writes the string
        // from ᜃ(field), and ᜧ() follows the content. Every nzz.ᜃ inside is closed by an nzz.ᜁ()
        // before the next of these calls.
        ᜦ();
        nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
        ᜊ(field.CharacterFormat);
        if (field.CharacterFormat.IsDeleteRevision)
        {
            nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
        }
        else
        {
            nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
        }

        nzz.ᜀ(((char)(7114 - shift)).ToString(), ((char)(7210 - shift)).ToString(), ((char)(7211 - shift)).ToString(), ((char)(7199 - shift)).ToString());
        // Writes the string produced by ᜃ(field) inside the two elements opened just above, which
        // the next two nzz.ᜁ() calls then close.
        nzz.ᜀ(ᜃ(field));
        nzz.ᜁ();
        nzz.ᜁ();
        ᜨ();
        if (field.TextItems.Count > 0)
        {
            int count = field.TextItems.Count;
            for (int i = 0; i < count; i++)
            {
                ᜂ(field.TextItems[i]);
            }
        }
        else
        {
            nzz.ᜃ(((char)(7210 - shift)).ToString(), odc[((char)(7210 - shift)).ToString()]);
            ᜊ(field.CharacterFormat);
            ᜁ(field.Text, false);
            nzz.ᜁ();
        }

        ᜧ();
    }
}
