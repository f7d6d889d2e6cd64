internal partial class sprᬶ : System.IDisposable
{
    #region private used methods

    private void ᜁ(WelriTec.Documents.HeaderFooterType type, System.IO.MemoryStream stream)
    {
        // Every text fetched from ColumnCollection.b in this method uses this same key.
        int stringKey = 14;
        string xml = string.Empty;
        string rootTag = default(string);
        // Types with no entry write nothing, so the indexer on the next line is only reached for a
        // type that is present.
        if (!odn().ContainsKey(type))
            return;
        // Only the keys of this dictionary are used below; each key string is itself the body that
        // gets wrapped and passed on.
        System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter> hfs = odn()[type];
        foreach (string hfId in hfs.Keys)
        {
            // Only the three header kinds take this branch; every other type, footers included,
            // gets the w:ftr wrapper below.
            if (type == WelriTec.Documents.HeaderFooterType.HeaderEven
                || type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage
                || type == WelriTec.Documents.HeaderFooterType.HeaderOdd)
            {
                xml = WelriTec.Collections.ColumnCollection.b("", stringKey) + hfId.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), "") + WelriTec.Collections.ColumnCollection.b("", stringKey);
                rootTag = WelriTec.Collections.ColumnCollection.b("", stringKey);
            }
            else
            {
                // Any copy of the start tag inside the key is removed before wrapping, so a key
                // that already begins with it is not doubled: start tag plus "X" becomes start
                // tag, "X", "</w:ftr>". Replace removes every occurrence, not only a leading one.
                xml = "<w:ftr xmlns:ve=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\">" + hfId.Replace("<w:ftr xmlns:ve=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\">", "") + "</w:ftr>";
                rootTag = "<w:ftr xmlns:ve=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\" xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:w10=\"urn:schemas-microsoft-com:office:word\" xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wne=\"http://schemas.microsoft.com/office/word/2006/wordml\">";
            }
            // The cast to Stream makes this bind to the Stream-typed four-argument overload; the
            // key, root tag and wrapped string go in that order.
            ᜀ((System.IO.Stream)stream, hfId, rootTag, xml);
        }
    }

    /// <summary>
    /// Forwards each entry of lists to the Stream overload with its key, one text fetched from
    /// ColumnCollection.b with key 2, and its value. Null or empty input writes nothing.
    /// </summary>
    private void ᜀ(System.IO.MemoryStream stream, System.Collections.Generic.Dictionary<string, string> lists)
    {
        int stringKey = 2;
        if (lists == null || lists.Count <= 0)
            return;
        foreach (string key in lists.Keys)
        {
            string content = lists[key];
            ᜀ((System.IO.Stream)stream, key, WelriTec.Collections.ColumnCollection.b("", stringKey), content);
        }
    }

    /// <summary>
    /// Each value is a DictionaryEntry whose Key and Value are cast to string, so a non-string in
    /// either throws InvalidCastException. The outer item ID goes second, the entry key third and
    /// its value fourth. There is no null check here, so customItemXml must not be null.
    /// </summary>
    private void ᜀ(System.IO.MemoryStream stream, System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> customItemXml)
    {
        if (customItemXml.Count == 0)
            return;
        string key = string.Empty;
        string content = string.Empty;
        foreach (string itemID in customItemXml.Keys)
        {
            System.Collections.DictionaryEntry de = customItemXml[itemID];
            key = (string)de.Key;
            content = (string)de.Value;
            ᜀ((System.IO.Stream)stream, itemID, key, content);
        }
    }

    /// <summary>
    /// Each stream is passed to nzx.ᜁ under its key prefixed with "word/", so "media/image1.png"
    /// becomes "word/media/image1.png", along with false and FileAttributes.Archive. The dictionary
    /// must not be null.
    /// </summary>
    private void ᜀ(System.Collections.Generic.Dictionary<string, System.IO.Stream> adds)
    {
        if (adds.Count <= 0)
            return;
        string filename = null;
        foreach (System.Collections.Generic.KeyValuePair<string, System.IO.Stream> kvp in adds)
        {
            filename = "word/" + kvp.Key;
            nzx.ᜁ(filename, (System.IO.Stream)kvp.Value, false, System.IO.FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Emits background output through nzz; only NoBackground returns before any nzz call. The
    /// nzz.ᜃ call below is matched in count by the final nzz.ᜁ() for every other type, including
    /// when the switch matches nothing or a picture has no bytes.
    /// </summary>
    private void ᜀ(WelriTec.Background background)
    {
        int stringKey = 14;
        WelriTec.Documents.BackgroundType type = background.Type;
        if (type == WelriTec.Documents.BackgroundType.NoBackground)
            return;
        // The odc indexer is read with the same fetched text, so odc must hold that key or the
        // lookup fails.
        nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
        switch (type)
        {
            case WelriTec.Documents.BackgroundType.Gradient:
                {
                    WelriTec.BackgroundGradient grandient = background.Gradient;
                    // The gradient passes "fill", its odc entry and Color1 converted by ᜀ(Color),
                    // then ᜃ adds the remaining gradient output.
                    nzz.ᜁ("fill", odc["fill"], ᜀ(grandient.Color1));
                    ᜃ(grandient);
                    break;
                }
            case WelriTec.Documents.BackgroundType.Picture:
            case WelriTec.Documents.BackgroundType.Texture:
                {
                    // Without image bytes the case ends here, which still reaches the closing
                    // nzz.ᜁ() at the end of the method.
                    if (background.ImageBytes == null)
                        break;
                    nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], ᜀ(background.Color));
                    // This call and the second nzz.ᜃ below are balanced by the two parameterless
                    // nzz.ᜁ() calls at the end of this case.
                    nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
                    // The colour step here is skipped only for a msofillPicture fill.
                    if (background.FillType != WelriTec.Core.DataStreamParser.Escher.BackgroundFillType.msofillPicture)
                    {
                        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), ᜀ(background.Color));
                    }
                    nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
                    // The picture is built for the background's own document, loaded from the raw
                    // bytes and passed to ᜏ before ᜀ(ᝤ(), ImageRecord) yields the id string used
                    // on the next call.
                    WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture((WelriTec.Interface.IDocument)background.Document);
                    picture.LoadImage(background.ImageBytes);
                    ᜏ(picture);
                    string imageId = ᜀ(ᝤ(), picture.ImageRecord);
                    nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], imageId);
                    nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], background.FillBlipName);
                    // Color2 is read from background.Gradient even for picture and texture
                    // backgrounds.
                    nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey) + ᜀ(background.Gradient.Color2));
                    // FillType is tested before Type, so a Picture with a msofillPattern fill
                    // takes this first branch; the last branch covers a Texture whose fill is not
                    // a pattern.
                    if (background.FillType == WelriTec.Core.DataStreamParser.Escher.BackgroundFillType.msofillPattern)
                    {
                        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                    }
                    else if (background.Type == WelriTec.Documents.BackgroundType.Picture)
                    {
                        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                    }
                    else
                    {
                        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                    }
                    nzz.ᜁ();
                    nzz.ᜁ();
                    break;
                }
            case WelriTec.Documents.BackgroundType.Color:
                nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)], ᜀ(background.Color));
                break;
        }
        nzz.ᜁ();
    }

    /// <summary>
    /// Writes Color1 unless it equals Color.White, then inside a "fill" call runs ᜁ for Color2 and
    /// ᜂ for the shading settings. The two nzz.ᜁ() calls at the end balance the two nzz.ᜃ calls.
    /// </summary>
    private void ᜃ(WelriTec.BackgroundGradient grandient)
    {
        int stringKey = 13;
        nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
        // System.Drawing.Color equality also compares known-colour state, so Color.FromArgb(255,
        // 255, 255) is not equal to Color.White and is still written.
        if (grandient.Color1 != System.Drawing.Color.White)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey) + ᜀ(grandient.Color1));
        }
        nzz.ᜃ("fill", odc["fill"]);
        // Color2 is handled before the shading values, which fixes that order in the output.
        ᜁ(grandient);
        ᜂ(grandient);
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Chooses shading values from ShadingStyle, ShadingVariant and the focus point. Each if chain
    /// below writes at most one value, and styles not listed in the switch add nothing there.
    /// </summary>
    private void ᜂ(WelriTec.BackgroundGradient grandient)
    {
        int stringKey = 16;
        WelriTec.Documents.GradientShadingStyle shadingStyle = grandient.ShadingStyle;
        switch (shadingStyle)
        {
            case WelriTec.Documents.GradientShadingStyle.Vertical:
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                break;
            case WelriTec.Documents.GradientShadingStyle.DiagonalUp:
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                break;
            case WelriTec.Documents.GradientShadingStyle.DiagonalDown:
            case WelriTec.Documents.GradientShadingStyle.FromCorner:
            case WelriTec.Documents.GradientShadingStyle.FromCenter:
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
                break;
        }
        // This value is written for every style.
        nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));

        // FromCorner takes precedence over the variant. Among the variants only ShadingMiddle,
        // ShadingOut and ShadingUp add a value, so ShadingDown adds nothing here.
        if (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCorner)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        else if (grandient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingMiddle)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        else if (grandient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingOut)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        else if (grandient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingUp)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }

        // Exactly one of these two is written, FromCenter against every other style.
        if (shadingStyle != WelriTec.Documents.GradientShadingStyle.FromCenter)
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        else
        {
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }

        // The focus tests use exact double equality, so a focus of 0.0001 counts as off the
        // origin.
        bool focusAtOrigin = grandient.FocusLeft == 0.0 && grandient.FocusTop == 0.0;
        // Runs for every FromCenter gradient, and for FromCorner only when the focus is off (0,
        // 0). For example, FromCorner at FocusLeft 1.0, FocusTop 0.0 writes the FocusLeft-only
        // value, while FromCorner at (0.5, 0.5) writes none of the three, only the empty-valued
        // call at the end.
        if (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCenter
            || (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCorner && !focusAtOrigin))
        {
            if (shadingStyle != WelriTec.Documents.GradientShadingStyle.FromCorner)
            {
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            }
            else if (grandient.FocusLeft == 1.0 && grandient.FocusTop == 1.0)
            {
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            }
            else if (grandient.FocusLeft == 1.0)
            {
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            }
            else if (grandient.FocusTop == 1.0)
            {
                nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            }
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), "");
        }

        // This nested nzz.ᜃ/nzz.ᜁ() pair is written for every FromCorner gradient, whatever its
        // focus, and for FromCenter only with ShadingDown.
        if (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCorner
            || (shadingStyle == WelriTec.Documents.GradientShadingStyle.FromCenter && grandient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingDown))
        {
            nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", stringKey), odc[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            nzz.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Writes "color2" unless Color2 equals Color.White. A Name not starting with 'e' goes through
    /// ᜀ(Color); otherwise the characters from index 6 are parsed as hex and Name[5] picks one of
    /// two formats.
    /// </summary>
    private void ᜁ(WelriTec.BackgroundGradient grandient)
    {
        int stringKey = 14;
        if (grandient.Color2 == System.Drawing.Color.White)
            return;
        if (grandient.Color2.Name[0] != 'e')
        {
            nzz.ᜂ("color2", WelriTec.Collections.ColumnCollection.b("", stringKey) + ᜀ(grandient.Color2));
            return;
        }
        // For a Name of "e0000103", Substring(6) is "03", which parses as 3, and Name[5] is '1',
        // so the else branch is used. A Name shorter than seven characters, or with non-hex text
        // from index 6, throws.
        int num = int.Parse(grandient.Color2.Name.Substring(6), System.Globalization.NumberStyles.HexNumber);
        if (grandient.Color2.Name[5] != '1')
        {
            nzz.ᜂ("color2", WelriTec.Collections.ColumnCollection.b("", stringKey) + num + WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        else
        {
            nzz.ᜂ("color2", WelriTec.Collections.ColumnCollection.b("", stringKey) + num + WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
    }
    #endregion
}
