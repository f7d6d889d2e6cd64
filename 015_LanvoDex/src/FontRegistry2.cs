/*
 * Turns scaled font metrics into a GDI+ Font that can really be built on this machine. The static
 * constructor records every installed family once, keyed by exact family name, and all later
 * lookups read that table. GetFont first settles the style. When the typeface is not installed, it
 * tries a family from the loader. Otherwise, or if that fails, CreateFontOrFallback builds the
 * font by name. If the Font constructor throws, the family is resolved by name, then Arial, then
 * any installed family, and the style is narrowed to one the family supports.
 */
using System;
using System.Drawing;
using System.Collections;

using System.Drawing.Text;

    internal class FontRegistry2
    {
        /// <summary>
        /// Hashtable keys compare as ordinal strings, so a name differing only in case is not
        /// found.
        /// </summary>
        private static readonly Hashtable installedFamilies;
        static FontRegistry2()
        {
            installedFamilies = new Hashtable();
            foreach (FontFamily fontFamily in new InstalledFontCollection().Families)
            {
                installedFamilies[fontFamily.Name] = fontFamily;
            }
        }
        private FontRegistry2() { }
        public static Font GetFont(ScaledFont metrics, PrivateFontLoader loader)
        {
            FontStyle fontStyle = metrics.Style;
            if (metrics.NeedsSyntheticItalic)
            {
                // XOR toggles the flag: Bold becomes Bold|Italic, while Bold|Italic becomes Bold.
                fontStyle ^= FontStyle.Italic;
            }
            // The loader is tried only for uninstalled typefaces; a null family or any exception
            // falls through to name-based creation below.
            if (!IsInstalled(metrics))
            {
                try
                {
                    FontFamily fontFamily = loader.LoadFamily(metrics);

                    if (fontFamily != null)
                    {
                       // The loaded family may lack the requested style, so it is narrowed first.
                       return new Font(fontFamily, metrics.Size, ChooseAvailableStyle(fontFamily, fontStyle), GraphicsUnit.Point);
                    }
                }
                catch (Exception) {}
            }
            return CreateFontOrFallback(metrics.FontName, metrics.Size, fontStyle);
        }
        public static Font CreateFontOrFallback(string name, float size, System.Drawing.FontStyle style)
        {
            Font result;
            try
            {
                // The Font constructor throws ArgumentException for a zero size or a style the
                // family lacks; the catch retries with adjusted values.
                result = new Font(name, size, style, GraphicsUnit.Point);
            }
            catch (Exception)
            {
                FontFamily fontFamily = ResolveFamily(name);
                FontStyle fontStyle = ChooseAvailableStyle(fontFamily, style);
                // Only exactly zero is replaced, with 1 point; any other size is passed unchanged.
                if (size == 0f)
                {
                    size = 1f;
                }
                result = new Font(fontFamily.Name, size, fontStyle, GraphicsUnit.Point);
            }
            return result;
        }

        private static FontFamily ResolveFamily(string name)
        {
            FontFamily result = FindFamily(name);
            if (result == null)
            {
                result = FindFamily("Arial");
                if (result == null)
                {
                    // The first family in Hashtable enumeration order is effectively arbitrary; it
                    // is null only when nothing is installed.
                    result = FirstInstalledFamily();
                    if (result == null)
                        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("扄扆扈扇扚扌扑扎扉扃扆扈扉扙抃抂抔布抌抒抑抑抈把抉披抇抆抇抆抅抇抗抈抙投抣抜抅抇折抍抍抆抙抔折抑抙抆抅抇抔抒抔抈抜抆抂抋护抌抂抄抈抉抅抅抏抅拃抬折抉抒扄扆扈扇扚扌扝扜扃扆扈扉扙抃抂抔布抌抒抑抑抈把抉披抇抆抇抆抅抇抗抈抙投抣抜抅抇折抍抍抆抙抔折抑抙抆抅抇抔抒抔抈抋抋抜抅扣抂护扅扒拃抣抜扛抈扊抄抄抑抈把抈抁抋抌护拃抬抈拃拃护抁抇抇抂抄抁坱坰坖坳坲坓坨坬坩坥坰坱坥", 7));
                }
            }
            return result;
        }
        private static FontStyle ChooseAvailableStyle(FontFamily family, FontStyle style)
        {
            if (family.IsStyleAvailable(style))
            {
                return style;
            }
            // Bold or Italic alone first tries Bold|Italic, and Bold|Italic tries Italic then
            // Bold. Styles with Underline or Strikeout match no case and skip to the general
            // order, which drops those flags. For example, Bold|Underline on a Regular-only family
            // returns Regular.
            switch (style)
            {
                case FontStyle.Bold:
                case FontStyle.Italic:
                    if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                    {
                        return FontStyle.Bold | FontStyle.Italic;
                    }
                    break;
                case FontStyle.Bold | FontStyle.Italic:
                    if (family.IsStyleAvailable(FontStyle.Italic))
                    {
                        return FontStyle.Italic;
                    }
                    if (family.IsStyleAvailable(FontStyle.Bold))
                    {
                        return FontStyle.Bold;
                    }
                    break;
            }
            // General fallback order is Regular, Bold, Italic, then Bold|Italic; the method throws
            // if the family supports none of them.
            if (family.IsStyleAvailable(FontStyle.Regular))
            {
                return FontStyle.Regular;
            }
            if (family.IsStyleAvailable(FontStyle.Bold))
            {
                return FontStyle.Bold;
            }
            if (family.IsStyleAvailable(FontStyle.Italic))
            {
                return FontStyle.Italic;
            }
            if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            {
                return FontStyle.Bold | FontStyle.Italic;
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("扄扆扈扇扚扌扑扎扉扃扆扈扉扙抃抂抔布抌抒抑抑抈把抉披抇抆抇抆抅抇抗抈抙投抣抜抅抇折抍抍抆抙抔折抑抙抆抅抇抔抒抔抈抁抙抂抌抇抇抒抙担拃折抉抒", 16));
        }

        private static FontFamily FindFamily(string name)
        {
            // A missing name makes the indexer return null, which the cast passes through as null.
            return (FontFamily)installedFamilies[name];
        }

        private static FontFamily FirstInstalledFamily()
        {
            foreach (FontFamily fontFamily in installedFamilies.Values)
            {
                return fontFamily;
            }
            return null;
        }

        private static bool IsInstalled(ScaledFont metrics)
        {
            return installedFamilies.ContainsKey(metrics.Typeface.uin());
        }
    }
