/*
 * Writes one CharacterFormat as XML through nzz, whose ᜂ() returns the XmlWriter that raw XmlNode
 * objects are copied into. WriteCharacterFormat first opens an outer element. It then writes the
 * style reference, the properties picked mostly by HasKey checks, and the stored XmlProps nodes,
 * and closes the outer element with the last nzz.ᜁ(). Each simple property is wrapped in a nzz.ᜃ
 * call and a parameterless nzz.ᜁ call, and its value is converted by the class's ᜀ and ᜁ helpers.
 * Keyed properties go to ᜀ(short, name, charFormat) and to the other sprᬶ helpers. Output order
 * follows statement order, so moving a block moves its element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Every name is built by ColumnCollection.b with the same stringKey, and the matching odc
    /// entry is looked up with that same name; the method returns nothing and writes only through
    /// nzz.
    /// </summary>
    void WriteCharacterFormat(CharacterFormat charFormat)
    {
        // Passed to every ColumnCollection.b call in the method.
        int stringKey = 7;

        // Opens the outer element, which stays open until the final nzz.ᜁ() at the end of the
        // method, so every element written below nests inside it.
        nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);

        // The style reference is written only when a style name is set; a null or empty name skips
        // the whole block.
        if (string.IsNullOrEmpty(charFormat.CharStyleName) == false)
        {
            string styleId;
            // A resolved CharStyle supplies its StyleId; without one, the raw style name itself is
            // used as the id.
            if (charFormat.CharStyle != null)
            {
                styleId = charFormat.CharStyle.StyleId;
            }
            else
            {
                styleId = charFormat.CharStyleName;
            }

            Dictionary<string, string> styleNameIds = nzy.StyleNameIds;
            // Reverse lookup: if the id appears as a value in StyleNameIds, it is replaced by the
            // first key, in dictionary enumeration order, that maps to it. When several keys share
            // that value, only the first is used, and an id that is not a value is kept unchanged.
            if (styleNameIds.ContainsValue(styleId) == true)
            {
                foreach (string key in styleNameIds.Keys)
                {
                    if (styleNameIds[key] == styleId)
                    {
                        styleId = key;
                        break;
                    }
                }
            }

            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            // The id is written after string.Replace removes every occurrence of the
            // ColumnCollection.b string from it.
            nzz.ᜁ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], styleId.Replace(ColumnCollection.b("", stringKey), string.Empty));
            nzz.ᜁ();
        }

        ᜌ(charFormat);

        // Keyed properties are handed to ᜀ(short, name, charFormat) only when HasKey confirms the
        // key, so a property that was never set produces no element.
        if (charFormat.HasKey(268) == true)
        {
            ᜀ((short)268, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(60) == true)
        {
            ᜀ((short)60, ColumnCollection.b("", stringKey), charFormat);
        }

        // When key 250 is absent but the format is both Bidi and Bold, an element with no value is
        // written instead. When the key is present, this fallback is skipped.
        if (charFormat.HasKey(250) == true)
        {
            ᜀ((short)250, ColumnCollection.b("", stringKey), charFormat);
        }
        else if (charFormat.Bidi && charFormat.Bold)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜁ();
        }

        if (charFormat.HasKey(70) == true)
        {
            ᜀ((short)70, ColumnCollection.b("", stringKey), charFormat);
        }

        // Same fallback as above, here driven by Bidi together with Italic.
        if (charFormat.HasKey(260) == true)
        {
            ᜀ((short)260, ColumnCollection.b("", stringKey), charFormat);
        }
        else if (charFormat.Bidi && charFormat.Italic)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜁ();
        }

        if (charFormat.HasKey(120) == true)
        {
            ᜀ((short)120, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(110) == true)
        {
            ᜀ((short)110, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(80) == true)
        {
            ᜀ((short)80, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(300) == true)
        {
            ᜀ((short)300, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(90) == true)
        {
            ᜀ((short)90, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(100) == true)
        {
            ᜀ((short)100, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(170) == true)
        {
            ᜀ((short)170, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(180) == true)
        {
            ᜀ((short)180, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(440) == true)
        {
            ᜀ((short)440, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(132) == true)
        {
            ᜀ((short)132, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(330) == true)
        {
            ᜀ((short)330, ColumnCollection.b("", stringKey), charFormat);
        }

        if (charFormat.HasKey(130) == true)
        {
            ᜀ((short)130, ColumnCollection.b("", stringKey), charFormat);
        }

        // A theme colour takes precedence, and the plain-colour branch below is skipped whenever
        // TextThemeColor.ᜃ() is non-empty. The second value comes from ᜀ() if that is set,
        // otherwise from ᜁ(), and is left out when both are empty.
        if (string.IsNullOrEmpty(charFormat.TextThemeColor.ᜃ()) == false)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], charFormat.TextThemeColor.ᜃ());

            if (string.IsNullOrEmpty(charFormat.TextThemeColor.ᜀ()) == false)
            {
                nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], charFormat.TextThemeColor.ᜀ());
            }
            else if (string.IsNullOrEmpty(charFormat.TextThemeColor.ᜁ()) == false)
            {
                nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], charFormat.TextThemeColor.ᜁ());
            }

            nzz.ᜁ();
        }
        else if (charFormat.HasKey(160) == true || charFormat.HasKey(89) == true)
        {
            // Reached only when there is no theme colour and key 160 or 89 is set. An empty
            // TextColor with key 160 writes a fixed value, and a non-empty TextColor is converted
            // by ᜀ(Color). An empty TextColor with only key 89 leaves the element with no value.
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);

            if (charFormat.TextColor == Color.Empty && charFormat.HasKey(160) == true)
            {
                nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
            }
            else if (charFormat.TextColor != Color.Empty)
            {
                nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜀ(charFormat.TextColor));
            }

            nzz.ᜁ();
        }

        if (charFormat.HasKey(150) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            // CharacterSpacing is multiplied by 20 before ᜁ(float) formats it, so 1.5 becomes 30.
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.CharacterSpacing * 20f));
            nzz.ᜁ();
        }

        if (charFormat.HasKey(200) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            // Position is doubled, so 3 is written as 6.
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.Position * 2f));
            nzz.ᜁ();
        }

        // A TextScale of exactly 100 is not written even when key 290 is set, while 150 is written
        // as 150.
        if (charFormat.HasKey(290) == true && charFormat.TextScale != 100)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ((float)charFormat.TextScale));
            nzz.ᜁ();
        }

        // First pass over XmlProps copies element nodes whose OuterXml contains the
        // ColumnCollection.b string, placing them here among the built-in properties.
        // hasMatchedProps turns true on any match, including non-element nodes, and tells the
        // final pass to skip those nodes. The count is read once, so the list must not change
        // while the loop runs.
        bool hasMatchedProps = false;
        int index = 0;
        int count = charFormat.XmlProps.Count;
        while (index < count)
        {
            XmlNode node = charFormat.XmlProps[index];
            if (node.OuterXml.Contains(ColumnCollection.b("", stringKey)) == true)
            {
                hasMatchedProps = true;
                if (node.NodeType == XmlNodeType.Element)
                {
                    // XmlNode.WriteTo copies the node and its children into the XmlWriter returned
                    // by nzz.ᜂ().
                    node.WriteTo(nzz.ᜂ());
                }
            }
            ++index;
        }

        if (charFormat.HasKey(310) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜀ(charFormat.TextEffect));
            nzz.ᜁ();
        }

        if (charFormat.HasKey(770) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜀ(charFormat.EmphasisVal));
            nzz.ᜁ();
        }

        if (charFormat.HasKey(220) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.Kerning * 2f));
            // Kerning is doubled, so 8 becomes 16.
            nzz.ᜁ();
        }

        if (charFormat.HasKey(190) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            // FontSize is doubled, so 11 becomes 22, and FontSizeBidi below uses the same factor.
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.FontSize * 2f));
            nzz.ᜁ();
        }

        if (charFormat.HasKey(350) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.FontSizeBidi * 2f));
            nzz.ᜁ();
        }

        // Key 20 alone is not enough: an empty HighlightColor writes nothing.
        if (charFormat.HasKey(20) == true && charFormat.HighlightColor != Color.Empty)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜁ(charFormat.HighlightColor));
            nzz.ᜁ();
        }

        // The underline element always carries the style. The colour is added only when key 450 is
        // set and UnderlineColor is not empty.
        if (charFormat.HasKey(140) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜀ(charFormat.UnderlineStyle));
            if (charFormat.HasKey(450) == true)
            {
                if (charFormat.UnderlineColor != Color.Empty)
                {
                    nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ᜀ(charFormat.UnderlineColor));
                }
            }
            nzz.ᜁ();
        }

        // A border is written when its type is other than None or when it is marked changed, so a
        // changed border of type None is still written.
        if (charFormat.Border.BorderType != BorderStyle.None || charFormat.Border.IsChanged)
        {
            ᜀ(charFormat.Border, ColumnCollection.b("", stringKey), 8);
        }

        // Shading is passed to ᜄ only when it differs from its default.
        if (charFormat.Shading.IsDefault == false)
        {
            ᜄ(charFormat);
        }

        if (charFormat.HasKey(210) == true)
        {
            nzz.ᜃ(ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)]);
            // Superscript and subscript each have their own case, and any other SubSuperScript
            // value falls to default.
            switch (charFormat.SubSuperScript)
            {
                case SubSuperScript.SuperScript:
                    nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
                    break;
                case SubSuperScript.SubScript:
                    nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
                    break;
                default:
                    nzz.ᜀ(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), odc[ColumnCollection.b("", stringKey)], ColumnCollection.b("", stringKey));
                    break;
            }
            nzz.ᜁ();
        }

        if (charFormat.HasKey(265) == true)
        {
            ᜀ((short)265, ColumnCollection.b("", stringKey), charFormat);
        }

        // Either key 380 or key 390 alone is enough to call ᜁ(charFormat), which receives the
        // whole format.
        if (charFormat.HasKey(380) == true || charFormat.HasKey(390) == true)
        {
            ᜁ(charFormat);
        }

        // These five helpers are called for every format, without any HasKey check here, and
        // always in this order.
        ᜉ(charFormat);
        ᜈ(charFormat);
        ᜇ(charFormat);
        ᜆ(charFormat);
        ᜅ(charFormat);

        // The changed-format data is written by ᜃ after all other properties, and only when
        // IsChangedFormat is true.
        if (charFormat.IsChangedFormat)
        {
            ᜃ(charFormat);
        }

        // Final pass copies every remaining element node in XmlProps. A node is skipped only when
        // the first pass matched something and this node contains the same string. Since any node
        // containing that string sets hasMatchedProps, each matching element is written exactly
        // once.
        int propIndex = 0;
        int propCount = charFormat.XmlProps.Count;
        while (propIndex < propCount)
        {
            XmlNode node = charFormat.XmlProps[propIndex];
            bool alreadyWritten = hasMatchedProps && node.OuterXml.Contains(ColumnCollection.b("", stringKey));
            if (!alreadyWritten && node.NodeType == XmlNodeType.Element)
            {
                node.WriteTo(nzz.ᜂ());
            }
            ++propIndex;
        }

        // Closes the outer element opened at the start, which relies on every block above pairing
        // each nzz.ᜃ with its own nzz.ᜁ().
        nzz.ᜁ();
    }
}
