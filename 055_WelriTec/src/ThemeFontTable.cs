using System;
using System.Collections.Generic;
using System.IO;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Holds the theme fonts of a document.
/// </summary>
internal class ThemeFontTable : IDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ThemeFontTable"/> class.
    /// </summary>
    /// <param name="doc">The document.</param>
    public ThemeFontTable(Document doc)
    {
        this.document = doc;
        this.InitializeLanguageFontNames();
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>The copy.</returns>
    internal ThemeFontTable Clone()
    {
        ThemeFontTable table = new ThemeFontTable(this.document);
        foreach (string text in this.MajorFonts().Keys)
        {
            table.MajorFonts().Add(text, this.MajorFonts()[text].ᜀ());
        }
        foreach (string text in this.MinorFonts().Keys)
        {
            table.MinorFonts().Add(text, this.MinorFonts()[text].ᜅ());
        }
        foreach (string text in this.ComplexScriptFonts().Keys)
        {
            table.ComplexScriptFonts().Add(text, this.ComplexScriptFonts()[text].ᜅ());
        }
        foreach (string text in this.EmbeddedFonts().Keys)
        {
            table.EmbeddedFonts().Add(text, this.EmbeddedFonts()[text]);
        }
        return table;
    }

    /// <summary>
    /// The major font sets.
    /// </summary>
    private Dictionary<string, ThemeFontSet> majorFonts;

    /// <summary>
    /// Gets the major font sets.
    /// </summary>
    public Dictionary<string, ThemeFontSet> MajorFonts()
    {
        if (this.majorFonts == null)
        {
            this.majorFonts = new Dictionary<string, ThemeFontSet>();
        }
        return this.majorFonts;
    }

    /// <summary>
    /// The minor fonts.
    /// </summary>
    private Dictionary<string, ThemeFontEntry> minorFonts;

    /// <summary>
    /// Gets the minor fonts.
    /// </summary>
    public Dictionary<string, ThemeFontEntry> MinorFonts()
    {
        if (this.minorFonts == null)
        {
            this.minorFonts = new Dictionary<string, ThemeFontEntry>();
        }
        return this.minorFonts;
    }

    /// <summary>
    /// The complex script fonts.
    /// </summary>
    private Dictionary<string, ThemeFontEntry> complexScriptFonts;

    /// <summary>
    /// Gets the complex script fonts.
    /// </summary>
    public Dictionary<string, ThemeFontEntry> ComplexScriptFonts()
    {
        if (this.complexScriptFonts == null)
        {
            this.complexScriptFonts = new Dictionary<string, ThemeFontEntry>();
        }
        return this.complexScriptFonts;
    }

    /// <summary>
    /// The embedded font streams.
    /// </summary>
    private Dictionary<string, Stream> embeddedFonts;

    /// <summary>
    /// Gets the embedded font streams.
    /// </summary>
    public Dictionary<string, Stream> EmbeddedFonts()
    {
        if (this.embeddedFonts == null)
        {
            this.embeddedFonts = new Dictionary<string, Stream>();
        }
        return this.embeddedFonts;
    }
    public void SetEmbeddedFonts(Dictionary<string, Stream> fonts)
    {
        this.embeddedFonts = fonts;
    }

    /// <summary>
    /// The owning document.
    /// </summary>
    private Document document;

    /// <summary>
    /// Gets the owning document.
    /// </summary>
    public Document Document()
    {
        return this.document;
    }

    /// <summary>
    /// The font names by language id.
    /// </summary>
    private Dictionary<short, string> languageFontNames;

    /// <summary>
    /// Gets the font names by language id.
    /// </summary>
    public Dictionary<short, string> LanguageFontNames()
    {
        if (this.languageFontNames == null)
        {
            this.languageFontNames = new Dictionary<short, string>();
        }
        return this.languageFontNames;
    }

    /// <summary>
    /// Releases the held tables.
    /// </summary>
    public void Dispose()
    {
        if (this.majorFonts != null)
        {
            this.majorFonts.Clear();
            this.majorFonts = null;
        }
        if (this.minorFonts != null)
        {
            this.minorFonts.Clear();
            this.minorFonts = null;
        }
        if (this.complexScriptFonts != null)
        {
            this.complexScriptFonts.Clear();
            this.complexScriptFonts = null;
        }
        if (this.document != null)
        {
            this.document = null;
        }
        if (this.languageFontNames != null)
        {
            this.languageFontNames.Clear();
            this.languageFontNames = null;
        }
    }

    /// <summary>
    /// Fills the language table.
    /// </summary>
    private void InitializeLanguageFontNames()
    {
        this.LanguageFontNames().Add(0x411, "ao"); //  Japanese 
        this.LanguageFontNames().Add(0x412, "ko"); //  Korean 
        this.LanguageFontNames().Add(0x404, "zh-TW"); //  Chinese - Taiwan 
        this.LanguageFontNames().Add(0x804, "zh-CN"); // Chinese - China
        this.LanguageFontNames().Add(0x401, "ar-SA"); //  Arabic 
        this.LanguageFontNames().Add(0x40D, "cs-CZ");
        this.LanguageFontNames().Add(0x41E, "da-DK");
        this.LanguageFontNames().Add(0x45E, "fy-NL");
        this.LanguageFontNames().Add(0x473, "fi-FI");
        this.LanguageFontNames().Add(0x445, "fr-FR");
        this.LanguageFontNames().Add(0x845, "fr-BE");
        this.LanguageFontNames().Add(0x447, "fr-CH");
        this.LanguageFontNames().Add(0x453, "hu-HU");
        this.LanguageFontNames().Add(0x44B, "is-IS");
        this.LanguageFontNames().Add(0x45C, "it-IT");
        this.LanguageFontNames().Add(0x478, "it-CH");
        this.LanguageFontNames().Add(0x451, "nl-NL");
        this.LanguageFontNames().Add(0x851, "nl-BE");
        this.LanguageFontNames().Add(0x860, "nb-NO");
        this.LanguageFontNames().Add(0x44A, "nn-NO");
        this.LanguageFontNames().Add(0x449, "pl-PL");
        this.LanguageFontNames().Add(0x45A, "pt-BR");
        this.LanguageFontNames().Add(0x448, "pt-PT");
        this.LanguageFontNames().Add(0x44C, "ru-RU");
        this.LanguageFontNames().Add(0x454, "sv-SE");
        this.LanguageFontNames().Add(0x450, "cy-GB");
        this.LanguageFontNames().Add(0x850, "uk-UA");
        this.LanguageFontNames().Add(0x437, "");
    }

    /// <summary>
    /// Gets the font name key for a language id.
    /// </summary>
    /// <param name="lid">The language id.</param>
    /// <returns>The key, or an empty string if the language is unknown.</returns>
    private string GetLanguageFontName(short lid)
    {
        if (this.LanguageFontNames().Keys.Count == 0)
        {
            this.InitializeLanguageFontNames();
        }
        if (this.LanguageFontNames().ContainsKey(lid))
        {
            return this.LanguageFontNames()[lid];
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Resolves a theme font reference to a font name.
    /// </summary>
    /// <param name="fontName">The theme font reference.</param>
    /// <returns>The font name, or an empty string if it cannot be resolved.</returns>
    public string ResolveFont(string fontName)
    {
        if (fontName.Trim().Length == 0)
        {
            return string.Empty;
        }

        if (!fontName.StartsWith("") && !fontName.StartsWith(""))
        {
            return string.Empty;
        }

        if (Document().Themes == null)
        {
            return string.Empty;
        }
        if (Document().ThemeFontLanguage == null)
        {
            return string.Empty;
        }

        bool useComplexScriptFonts = fontName.StartsWith("");
        string prefix = useComplexScriptFonts ? "" : "";
        Dictionary<string, ThemeFontEntry> fonts = useComplexScriptFonts ? ComplexScriptFonts() : MinorFonts();
        fontName = fontName.Replace(prefix, string.Empty);

        ThemeFontEntry font;
        short lid;
        string languageKey;

        if (fontName == "" || fontName == "")
        {
            font = fonts[""];
            lid = Document().ThemeFontLanguage.ᜂ();
            if (font.ᜀ() != 0)
            {
                return font.ᜁ();
            }
            languageKey = this.GetLanguageFontName(lid);
            if (fonts.ContainsKey(languageKey))
            {
                font = fonts[languageKey];
            }
            return font.ᜁ();
        }

        if (fontName == "")
        {
            font = fonts[""];
            lid = Document().ThemeFontLanguage.ᜀ();
            if (font.ᜀ() != 0)
            {
                return font.ᜁ();
            }
            languageKey = this.GetLanguageFontName(lid);
            if (fonts.ContainsKey(languageKey))
            {
                font = fonts[languageKey];
            }
            else
            {
                font = fonts[""];
            }
            return font.ᜁ();
        }

        if (fontName == "")
        {
            font = fonts[""];
            lid = Document().ThemeFontLanguage.ᜁ();
            if (font.ᜀ() != 0)
            {
                return font.ᜁ();
            }
            languageKey = this.GetLanguageFontName(lid);
            if (fonts.ContainsKey(languageKey))
            {
                font = fonts[languageKey];
            }
            else
            {
                font = fonts[""];
            }
            return font.ᜁ();
        }

        return string.Empty;
    }
}
