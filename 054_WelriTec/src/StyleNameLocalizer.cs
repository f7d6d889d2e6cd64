internal static partial class StyleNameLocalizer
{
	/// <summary>
	/// The one shared table from Danish style names to English style names. Because the field is
	/// static readonly, only the static constructor can assign the reference. AddMapping calls
	/// still add entries to that same instance after it is assigned.
	/// </summary>
	private static readonly StyleNameMap styleNames;
    /// <summary>
    /// The runtime runs this once, before the class is first used, and makes other threads wait
    /// until it finishes, so TranslateStyleName never sees a half-filled table. If any registration
    /// call throws, the type cannot be used again, and every later call to it raises
    /// TypeInitializationException.
    /// </summary>
    static StyleNameLocalizer()
    {
        // The map must exist before the calls below, because each of them adds entries to
        // styleNames. Moving this line after them would leave the field null when the first
        // AddMapping runs.
        styleNames = new StyleNameMap(false);
        // Registration runs in a fixed order and starts with the standard set. New groups should
        // keep a defined place in this sequence so that the order in which keys are added stays
        // predictable.
        AddStandardStyleNames();
        // Each of the following calls adds another batch to the same map, after the standard set
        // has been loaded.
        RegisterStyleNames();
        RegisterStyleNames2();
        RegisterAdditionalStyleNames();
        RegisterStyleNames3();
        RegisterExtraStyleNames();
        RegisterRemainingStyleNames();
        // This is the last registration step. When it returns, the constructor ends and every
        // lookup sees the complete table.
        RegisterStyleNames4();
    }
    /// <summary>
    /// Turns a Danish style name into its English counterpart with a single lookup. For example,
    /// "Overskrift 2" gives "Heading 2". The first call to this method triggers the static
    /// constructor, so the table is always filled before it is read.
    /// </summary>
    internal static string TranslateStyleName(string name)
    {
        // Everything about the result, including what comes back for a name without an entry or
        // for null, is decided by StyleNameMap.GetMappedName. This method adds no fallback,
        // trimming or case handling of its own.
        return styleNames.GetMappedName(name);
    }
    /// <summary>
    /// Fills the table with pairs. In every entry the first argument holds the Danish text and the
    /// second the English text, so keep that order when adding pairs. Entries are grouped by
    /// family: headings, index and TOC levels, document parts, lists, HTML styles, legacy table
    /// styles, shaded accent styles, grid tables and list tables.
    /// </summary>
    private static void AddStandardStyleNames()
	{
		// Names spelled the same in both languages still get a pair. This happens here and also
		// for Hyperlink, Normal (Web) and the two numbered-list names further down, so these names
		// sit in the table like all the others.
		styleNames.AddMapping("Normal", "Normal");
		// Heading levels 1 to 9 follow one pattern: "Overskrift N" becomes "Heading N". The bare
		// key "Overskrift" further down is a separate entry. It maps to "TOC Heading", not to any
		// heading level.
		styleNames.AddMapping("Overskrift 1", "Heading 1");
		styleNames.AddMapping("Overskrift 2", "Heading 2");
		styleNames.AddMapping("Overskrift 3", "Heading 3");
		styleNames.AddMapping("Overskrift 4", "Heading 4");
		styleNames.AddMapping("Overskrift 5", "Heading 5");
		styleNames.AddMapping("Overskrift 6", "Heading 6");
		styleNames.AddMapping("Overskrift 7", "Heading 7");
		styleNames.AddMapping("Overskrift 8", "Heading 8");
		styleNames.AddMapping("Overskrift 9", "Heading 9");
		// Index levels 1 to 9 and TOC levels 1 to 9 keep their digit unchanged. Only the word
		// before it is translated, so "Indholdsfortegnelse 3" gives "TOC 3".
		styleNames.AddMapping("Indeks 1", "Index 1");
		styleNames.AddMapping("Indeks 2", "Index 2");
		styleNames.AddMapping("Indeks 3", "Index 3");
		styleNames.AddMapping("Indeks 4", "Index 4");
		styleNames.AddMapping("Indeks 5", "Index 5");
		styleNames.AddMapping("Indeks 6", "Index 6");
		styleNames.AddMapping("Indeks 7", "Index 7");
		styleNames.AddMapping("Indeks 8", "Index 8");
		styleNames.AddMapping("Indeks 9", "Index 9");
		styleNames.AddMapping("Indholdsfortegnelse 1", "TOC 1");
		styleNames.AddMapping("Indholdsfortegnelse 2", "TOC 2");
		styleNames.AddMapping("Indholdsfortegnelse 3", "TOC 3");
		styleNames.AddMapping("Indholdsfortegnelse 4", "TOC 4");
		styleNames.AddMapping("Indholdsfortegnelse 5", "TOC 5");
		styleNames.AddMapping("Indholdsfortegnelse 6", "TOC 6");
		styleNames.AddMapping("Indholdsfortegnelse 7", "TOC 7");
		styleNames.AddMapping("Indholdsfortegnelse 8", "TOC 8");
		styleNames.AddMapping("Indholdsfortegnelse 9", "TOC 9");
		// From here down to "Dato", each name is a one-off key with no numeric pattern. Document
		// parts, notes, envelopes and page elements have to be matched entry by entry.
		styleNames.AddMapping("Normal indrykning", "Normal Indent");
		// Text and reference styles form pairs with a shared stem. "Fodnotetekst" and
		// "Fodnotehenvisning" give Footnote Text and Footnote Reference. The Kommentar- and
		// Slutnote- pairs split the same way: -tekst becomes Text and -henvisning becomes
		// Reference.
		styleNames.AddMapping("Fodnotetekst", "Footnote Text");
		styleNames.AddMapping("Kommentartekst", "Comment Text");
		styleNames.AddMapping("Sidehoved", "Header");
		styleNames.AddMapping("Sidefod", "Footer");
		styleNames.AddMapping("Indeksoverskrift", "Index Heading");
		styleNames.AddMapping("Billedtekst", "Caption");
		styleNames.AddMapping("Liste over figurer", "Table of Figures");
		styleNames.AddMapping("Modtageradresse", "Envelope Address");
		styleNames.AddMapping("Afsenderadresse", "Envelope Return");
		styleNames.AddMapping("Fodnotehenvisning", "Footnote Reference");
		styleNames.AddMapping("Kommentarhenvisning", "Comment Reference");
		styleNames.AddMapping("Linjenummer", "Line Number");
		styleNames.AddMapping("Sidetal", "Page Number");
		styleNames.AddMapping("Slutnotehenvisning", "Endnote Reference");
		styleNames.AddMapping("Slutnotetekst", "Endnote Text");
		// "Citatsamling" and "Citatoverskrift" give Table of Authorities and TOA Heading. The
		// plain key "Citat" further down gives Quote, so a shared Danish prefix does not mean a
		// shared English root.
		styleNames.AddMapping("Citatsamling", "Table of Authorities");
		styleNames.AddMapping("Makrotekst", "Macro Text");
		styleNames.AddMapping("Citatoverskrift", "TOA Heading");
		// Plain "Liste N" maps to "List N". Bullet, number and continue lists instead use the
		// "Opstilling - ..." prefix, so "Opstilling - tal eller bogst. 3" gives "List Number 3".
		// The first level of each family has no digit on either side.
		styleNames.AddMapping("Liste", "List");
		styleNames.AddMapping("Opstilling - punkttegn", "List Bullet");
		styleNames.AddMapping("Opstilling - tal eller bogst.", "List Number");
		styleNames.AddMapping("Liste 2", "List 2");
		styleNames.AddMapping("Liste 3", "List 3");
		styleNames.AddMapping("Liste 4", "List 4");
		styleNames.AddMapping("Liste 5", "List 5");
		styleNames.AddMapping("Opstilling - punkttegn 2", "List Bullet 2");
		styleNames.AddMapping("Opstilling - punkttegn 3", "List Bullet 3");
		styleNames.AddMapping("Opstilling - punkttegn 4", "List Bullet 4");
		styleNames.AddMapping("Opstilling - punkttegn 5", "List Bullet 5");
		styleNames.AddMapping("Opstilling - tal eller bogst. 2", "List Number 2");
		styleNames.AddMapping("Opstilling - tal eller bogst. 3", "List Number 3");
		styleNames.AddMapping("Opstilling - tal eller bogst. 4", "List Number 4");
		styleNames.AddMapping("Opstilling - tal eller bogst. 5", "List Number 5");
		styleNames.AddMapping("Titel", "Title");
		styleNames.AddMapping("Sluthilsen", "Closing");
		styleNames.AddMapping("Underskrift", "Signature");
		styleNames.AddMapping("Standardskrifttype i afsnit", "Default Paragraph Font");
		styleNames.AddMapping("Brødtekst", "Body Text");
		styleNames.AddMapping("Brødtekstindrykning", "Body Text Indent");
		// The continue family uses the abbreviation "forts." in its keys. Levels 2 to 5 append the
		// digit after it, just as the bullet and number families do.
		styleNames.AddMapping("Opstilling - forts.", "List Continue");
		styleNames.AddMapping("Opstilling - forts. 2", "List Continue 2");
		styleNames.AddMapping("Opstilling - forts. 3", "List Continue 3");
		styleNames.AddMapping("Opstilling - forts. 4", "List Continue 4");
		styleNames.AddMapping("Opstilling - forts. 5", "List Continue 5");
		styleNames.AddMapping("Brevhoved", "Message Header");
		styleNames.AddMapping("Undertitel", "Subtitle");
		styleNames.AddMapping("Starthilsen", "Salutation");
		styleNames.AddMapping("Dato", "Date");
		// This pair is asymmetric: the Danish key ends in 1, but the English name "Body Text First
		// Indent" has no number. Only level 2 carries its digit on both sides.
		styleNames.AddMapping("Brødtekst - førstelinjeindrykning 1", "Body Text First Indent");
		styleNames.AddMapping("Brødtekst - førstelinjeindrykning 2", "Body Text First Indent 2");
		styleNames.AddMapping("Noteoverskrift", "Note Heading");
		// Body text levels carry their digit across, so "Brødtekstindrykning 3" gives "Body Text
		// Indent 3". The unnumbered forms above stand for the first level.
		styleNames.AddMapping("Brødtekst 2", "Body Text 2");
		styleNames.AddMapping("Brødtekst 3", "Body Text 3");
		styleNames.AddMapping("Brødtekstindrykning 2", "Body Text Indent 2");
		styleNames.AddMapping("Brødtekstindrykning 3", "Body Text Indent 3");
		styleNames.AddMapping("Bloktekst", "Block Text");
		styleNames.AddMapping("Hyperlink", "Hyperlink");
		// Both the key and the value here are single words with no space, unlike the spaced names
		// around them.
		styleNames.AddMapping("BesøgtLink", "FollowedHyperlink");
		styleNames.AddMapping("Stærk", "Strong");
		styleNames.AddMapping("Fremhæv", "Emphasis");
		styleNames.AddMapping("Dokumentoversigt", "Document Map");
		styleNames.AddMapping("Almindelig tekst", "Plain Text");
		styleNames.AddMapping("Mailsignatur", "E-mail Signature");
		// The "z-" prefix stays on both sides, and only the words after it are translated.
		styleNames.AddMapping("z-Øverst i formularen", "z-Top of Form");
		styleNames.AddMapping("z-Nederst i formularen", "z-Bottom of Form");
		styleNames.AddMapping("Normal (Web)", "Normal (Web)");
		// HTML styles keep the token "HTML", but the Danish names put it first with a hyphen:
		// "HTML-kode" gives "HTML Code". "Formateret HTML" places HTML last and maps to "HTML
		// Preformatted".
		styleNames.AddMapping("HTML-akronym", "HTML Acronym");
		styleNames.AddMapping("HTML-adresse", "HTML Address");
		styleNames.AddMapping("HTML-citat", "HTML Cite");
		styleNames.AddMapping("HTML-kode", "HTML Code");
		styleNames.AddMapping("HTML-definition", "HTML Definition");
		styleNames.AddMapping("HTML-tastatur", "HTML Keyboard");
		styleNames.AddMapping("Formateret HTML", "HTML Preformatted");
		styleNames.AddMapping("HTML-eksempel", "HTML Sample");
		styleNames.AddMapping("HTML-skrivemaskine", "HTML Typewriter");
		styleNames.AddMapping("HTML-variabel", "HTML Variable");
		// Legacy table styles use the form "Tabel - X N". The style word is translated and the
		// number carried over, so "Tabel - Spalter 4" gives "Table Columns 4".
		styleNames.AddMapping("Tabel - Normal", "Table Normal");
		styleNames.AddMapping("Kommentaremne", "Comment Subject");
		styleNames.AddMapping("Ingen oversigt", "No List");
		// These two numbered-list names are identical in both languages. The Article / Section
		// pair differs only in the spaces around the slash: the key has none and the value has
		// them.
		styleNames.AddMapping("1 / a / i", "1 / a / i");
		styleNames.AddMapping("1 / 1.1 / 1.1.1", "1 / 1.1 / 1.1.1");
		styleNames.AddMapping("Artikel/Sektion", "Article / Section");
		styleNames.AddMapping("Tabel - Enkelt 1", "Table Simple 1");
		styleNames.AddMapping("Tabel - Enkelt 2", "Table Simple 2");
		styleNames.AddMapping("Tabel - Enkelt 3", "Table Simple 3");
		styleNames.AddMapping("Tabel - Klassisk 1", "Table Classic 1");
		styleNames.AddMapping("Tabel - Klassisk 2", "Table Classic 2");
		styleNames.AddMapping("Tabel - Klassisk 3", "Table Classic 3");
		styleNames.AddMapping("Tabel - Klassisk 4", "Table Classic 4");
		styleNames.AddMapping("Tabel - Farvet 1", "Table Colorful 1");
		styleNames.AddMapping("Tabel - Farvet 2", "Table Colorful 2");
		styleNames.AddMapping("Tabel - Farvet 3", "Table Colorful 3");
		styleNames.AddMapping("Tabel - Spalter 1", "Table Columns 1");
		styleNames.AddMapping("Tabel - Spalter 2", "Table Columns 2");
		styleNames.AddMapping("Tabel - Spalter 3", "Table Columns 3");
		styleNames.AddMapping("Tabel - Spalter 4", "Table Columns 4");
		styleNames.AddMapping("Tabel - Spalter 5", "Table Columns 5");
		styleNames.AddMapping("Tabel - Gitter 1", "Table Grid 1");
		styleNames.AddMapping("Tabel - Gitter 2", "Table Grid 2");
		styleNames.AddMapping("Tabel - Gitter 3", "Table Grid 3");
		styleNames.AddMapping("Tabel - Gitter 4", "Table Grid 4");
		styleNames.AddMapping("Tabel - Gitter 5", "Table Grid 5");
		styleNames.AddMapping("Tabel - Gitter 6", "Table Grid 6");
		styleNames.AddMapping("Tabel - Gitter 7", "Table Grid 7");
		styleNames.AddMapping("Tabel - Gitter 8", "Table Grid 8");
		styleNames.AddMapping("Tabel - Liste 1", "Table List 1");
		styleNames.AddMapping("Tabel - Liste 2", "Table List 2");
		styleNames.AddMapping("Tabel - Liste 3", "Table List 3");
		styleNames.AddMapping("Tabel - Liste 4", "Table List 4");
		styleNames.AddMapping("Tabel - Liste 5", "Table List 5");
		styleNames.AddMapping("Tabel - Liste 6", "Table List 6");
		styleNames.AddMapping("Tabel - Liste 7", "Table List 7");
		styleNames.AddMapping("Tabel - Liste 8", "Table List 8");
		// "3D-effekter" becomes "3D effects", with a lowercase "effects" in the English name,
		// unlike the capitalised words in the neighbouring entries.
		styleNames.AddMapping("Tabel - 3D-effekter 1", "Table 3D effects 1");
		styleNames.AddMapping("Tabel - 3D-effekter 2", "Table 3D effects 2");
		styleNames.AddMapping("Tabel - 3D-effekter 3", "Table 3D effects 3");
		styleNames.AddMapping("Tabel - Moderne", "Table Contemporary");
		styleNames.AddMapping("Tabel - Elegant", "Table Elegant");
		styleNames.AddMapping("Tabel - Professionel", "Table Professional");
		styleNames.AddMapping("Tabel - Hårfin 1", "Table Subtle 1");
		styleNames.AddMapping("Tabel - Hårfin 2", "Table Subtle 2");
		styleNames.AddMapping("Tabel - Web 1", "Table Web 1");
		styleNames.AddMapping("Tabel - Web 2", "Table Web 2");
		styleNames.AddMapping("Tabel - Web 3", "Table Web 3");
		styleNames.AddMapping("Markeringsbobletekst", "Balloon Text");
		// "Tabel - Gitter" with no number is its own key, separate from "Tabel - Gitter 1" to "8",
		// and it maps to plain "Table Grid".
		styleNames.AddMapping("Tabel - Gitter", "Table Grid");
		styleNames.AddMapping("Tabel - Tema", "Table Theme");
		styleNames.AddMapping("Pladsholdertekst", "Placeholder Text");
		styleNames.AddMapping("Ingen afstand", "No Spacing");
		// Shading, list and grid styles appear first in plain form. After that they repeat with an
		// accent suffix for accents 1 to 6.
		styleNames.AddMapping("Lys skygge", "Light Shading");
		styleNames.AddMapping("Lys liste", "Light List");
		styleNames.AddMapping("Lyst gitter", "Light Grid");
		// "Medium" is the same word in both languages, so only the second word and the level
		// number are translated.
		styleNames.AddMapping("Medium skygge 1", "Medium Shading 1");
		styleNames.AddMapping("Medium skygge 2", "Medium Shading 2");
		styleNames.AddMapping("Medium liste 1", "Medium List 1");
		styleNames.AddMapping("Medium liste 2", "Medium List 2");
		styleNames.AddMapping("Medium gitter 1", "Medium Grid 1");
		styleNames.AddMapping("Medium gitter 2", "Medium Grid 2");
		styleNames.AddMapping("Medium gitter 3", "Medium Grid 3");
		// "Mørk" maps to Dark and "Farvet" to Colorful, here and in every accent variant below.
		styleNames.AddMapping("Mørk liste", "Dark List");
		styleNames.AddMapping("Farvet skygge", "Colorful Shading");
		styleNames.AddMapping("Farvet liste", "Colorful List");
		styleNames.AddMapping("Farvet gitter", "Colorful Grid");
		// The accent-1 keys here use the short suffix "farve 1", and "Lys liste - farve1" has no
		// space before the digit. From "Medium liste 2" onward the keys use "fremhævningsfarve N".
		// Because both forms occur, the Danish suffix cannot be built from the accent number by a
		// single rule.
		styleNames.AddMapping("Lys skygge - farve 1", "Light Shading - Accent 1");
		styleNames.AddMapping("Lys liste - farve1", "Light List - Accent 1");
		styleNames.AddMapping("Lyst gitter - farve 1", "Light Grid - Accent 1");
		styleNames.AddMapping("Medium skygge 1 - farve 1", "Medium Shading 1 - Accent 1");
		styleNames.AddMapping("Medium skygge 2 - farve 1", "Medium Shading 2 - Accent 1");
		styleNames.AddMapping("Medium liste 1 - farve 1", "Medium List 1 - Accent 1");
		// Revision, List Paragraph, Quote and Intense Quote sit between the accent-1 table entries
		// instead of being grouped with the other paragraph styles.
		styleNames.AddMapping("Korrektur", "Revision");
		styleNames.AddMapping("Listeafsnit", "List Paragraph");
		styleNames.AddMapping("Citat", "Quote");
		styleNames.AddMapping("Stærkt citat", "Intense Quote");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 1", "Medium List 2 - Accent 1");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 1", "Medium Grid 1 - Accent 1");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 1", "Medium Grid 2 - Accent 1");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 1", "Medium Grid 3 - Accent 1");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 1", "Dark List - Accent 1");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 1", "Colorful Shading - Accent 1");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 1", "Colorful List - Accent 1");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 1", "Colorful Grid - Accent 1");
		// Accents 2 to 6 repeat the same fourteen-style block, once per accent. For accent K,
		// "Medium gitter 3 - fremhævningsfarve K" gives "Medium Grid 3 - Accent K".
		styleNames.AddMapping("Lys skygge - fremhævningsfarve 2", "Light Shading - Accent 2");
		styleNames.AddMapping("Lys liste - fremhævningsfarve 2", "Light List - Accent 2");
		styleNames.AddMapping("Lyst gitter - fremhævningsfarve 2", "Light Grid - Accent 2");
		styleNames.AddMapping("Medium skygge 1 - fremhævningsfarve 2", "Medium Shading 1 - Accent 2");
		styleNames.AddMapping("Medium skygge 2 - fremhævningsfarve 2", "Medium Shading 2 - Accent 2");
		styleNames.AddMapping("Medium liste 1 - fremhævningsfarve 2", "Medium List 1 - Accent 2");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 2", "Medium List 2 - Accent 2");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 2", "Medium Grid 1 - Accent 2");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 2", "Medium Grid 2 - Accent 2");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 2", "Medium Grid 3 - Accent 2");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 2", "Dark List - Accent 2");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 2", "Colorful Shading - Accent 2");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 2", "Colorful List - Accent 2");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 2", "Colorful Grid - Accent 2");
		styleNames.AddMapping("Lys skygge - fremhævningsfarve 3", "Light Shading - Accent 3");
		styleNames.AddMapping("Lys liste - fremhævningsfarve 3", "Light List - Accent 3");
		styleNames.AddMapping("Lyst gitter - fremhævningsfarve 3", "Light Grid - Accent 3");
		styleNames.AddMapping("Medium skygge 1 - fremhævningsfarve 3", "Medium Shading 1 - Accent 3");
		styleNames.AddMapping("Medium skygge 2 - fremhævningsfarve 3", "Medium Shading 2 - Accent 3");
		styleNames.AddMapping("Medium liste 1 - fremhævningsfarve 3", "Medium List 1 - Accent 3");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 3", "Medium List 2 - Accent 3");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 3", "Medium Grid 1 - Accent 3");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 3", "Medium Grid 2 - Accent 3");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 3", "Medium Grid 3 - Accent 3");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 3", "Dark List - Accent 3");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 3", "Colorful Shading - Accent 3");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 3", "Colorful List - Accent 3");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 3", "Colorful Grid - Accent 3");
		styleNames.AddMapping("Lys skygge - fremhævningsfarve 4", "Light Shading - Accent 4");
		styleNames.AddMapping("Lys liste - fremhævningsfarve 4", "Light List - Accent 4");
		styleNames.AddMapping("Lyst gitter - fremhævningsfarve 4", "Light Grid - Accent 4");
		styleNames.AddMapping("Medium skygge 1 - fremhævningsfarve 4", "Medium Shading 1 - Accent 4");
		styleNames.AddMapping("Medium skygge 2 - fremhævningsfarve 4", "Medium Shading 2 - Accent 4");
		styleNames.AddMapping("Medium liste 1 - fremhævningsfarve 4", "Medium List 1 - Accent 4");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 4", "Medium List 2 - Accent 4");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 4", "Medium Grid 1 - Accent 4");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 4", "Medium Grid 2 - Accent 4");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 4", "Medium Grid 3 - Accent 4");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 4", "Dark List - Accent 4");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 4", "Colorful Shading - Accent 4");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 4", "Colorful List - Accent 4");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 4", "Colorful Grid - Accent 4");
		styleNames.AddMapping("Lys skygge - fremhævningsfarve 5", "Light Shading - Accent 5");
		styleNames.AddMapping("Lys liste - fremhævningsfarve 5", "Light List - Accent 5");
		styleNames.AddMapping("Lyst gitter - fremhævningsfarve 5", "Light Grid - Accent 5");
		styleNames.AddMapping("Medium skygge 1 - fremhævningsfarve 5", "Medium Shading 1 - Accent 5");
		styleNames.AddMapping("Medium skygge 2 - fremhævningsfarve 5", "Medium Shading 2 - Accent 5");
		styleNames.AddMapping("Medium liste 1 - fremhævningsfarve 5", "Medium List 1 - Accent 5");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 5", "Medium List 2 - Accent 5");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 5", "Medium Grid 1 - Accent 5");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 5", "Medium Grid 2 - Accent 5");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 5", "Medium Grid 3 - Accent 5");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 5", "Dark List - Accent 5");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 5", "Colorful Shading - Accent 5");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 5", "Colorful List - Accent 5");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 5", "Colorful Grid - Accent 5");
		styleNames.AddMapping("Lys skygge - fremhævningsfarve 6", "Light Shading - Accent 6");
		styleNames.AddMapping("Lys liste - fremhævningsfarve 6", "Light List - Accent 6");
		styleNames.AddMapping("Lyst gitter - fremhævningsfarve 6", "Light Grid - Accent 6");
		styleNames.AddMapping("Medium skygge 1 - fremhævningsfarve 6", "Medium Shading 1 - Accent 6");
		styleNames.AddMapping("Medium skygge 2 - fremhævningsfarve 6", "Medium Shading 2 - Accent 6");
		styleNames.AddMapping("Medium liste 1 - fremhævningsfarve 6", "Medium List 1 - Accent 6");
		styleNames.AddMapping("Medium liste 2 - fremhævningsfarve 6", "Medium List 2 - Accent 6");
		styleNames.AddMapping("Medium gitter 1 - fremhævningsfarve 6", "Medium Grid 1 - Accent 6");
		styleNames.AddMapping("Medium gitter 2 - fremhævningsfarve 6", "Medium Grid 2 - Accent 6");
		styleNames.AddMapping("Medium gitter 3 - fremhævningsfarve 6", "Medium Grid 3 - Accent 6");
		styleNames.AddMapping("Mørk liste - fremhævningsfarve 6", "Dark List - Accent 6");
		styleNames.AddMapping("Farvet skygge - fremhævningsfarve 6", "Colorful Shading - Accent 6");
		styleNames.AddMapping("Farvet liste - fremhævningsfarve 6", "Colorful List - Accent 6");
		styleNames.AddMapping("Farvet gitter - fremhævningsfarve 6", "Colorful Grid - Accent 6");
		// Emphasis and reference styles pair "Svag" with Subtle and "Kraftig" with Intense.
		styleNames.AddMapping("Svag fremhævning", "Subtle Emphasis");
		styleNames.AddMapping("Kraftig fremhævning", "Intense Emphasis");
		styleNames.AddMapping("Svag henvisning", "Subtle Reference");
		styleNames.AddMapping("Kraftig henvisning", "Intense Reference");
		styleNames.AddMapping("Bogens titel", "Book Title");
		styleNames.AddMapping("Bibliografi", "Bibliography");
		styleNames.AddMapping("Overskrift", "TOC Heading");
		// Plain Table 1 to 5 keep their numbers. "Tabelgitter - lys" gives "Table Grid Light",
		// which is a different key and value from the legacy "Tabel - Gitter".
		styleNames.AddMapping("Almindelig tabel 1", "Plain Table 1");
		styleNames.AddMapping("Almindelig tabel 2", "Plain Table 2");
		styleNames.AddMapping("Almindelig tabel 3", "Plain Table 3");
		styleNames.AddMapping("Almindelig tabel 4", "Plain Table 4");
		styleNames.AddMapping("Almindelig tabel 5", "Plain Table 5");
		styleNames.AddMapping("Tabelgitter - lys", "Table Grid Light");
		// In grid tables, a Danish " - lys" becomes " Light", " - mørk" becomes " Dark" and " -
		// farverig" becomes " Colorful", each without a dash in English. The accent suffix " -
		// farve K" becomes " - Accent K". For example, "Gittertabel 5 - mørk - farve 2" gives
		// "Grid Table 5 Dark - Accent 2".
		styleNames.AddMapping("Gittertabel 1 - lys", "Grid Table 1 Light");
		styleNames.AddMapping("Gittertabel 2", "Grid Table 2");
		styleNames.AddMapping("Gittertabel 3", "Grid Table 3");
		styleNames.AddMapping("Gittertabel 4", "Grid Table 4");
		styleNames.AddMapping("Gittertabel 5 - mørk", "Grid Table 5 Dark");
		// Grid Table 6 and 7 both use "farverig" for Colorful, whereas the older Colorful styles
		// above use "Farvet".
		styleNames.AddMapping("Gittertabel 6 - farverig", "Grid Table 6 Colorful");
		styleNames.AddMapping("Gittertabel 7 - farverig", "Grid Table 7 Colorful");
		// The seven base grid styles repeat once for each accent from 1 to 6. That gives forty-two
		// pairs from here to the end of the grid block.
		styleNames.AddMapping("Gittertabel 1 - lys - farve 1", "Grid Table 1 Light - Accent 1");
		styleNames.AddMapping("Gittertabel 2 - farve 1", "Grid Table 2 - Accent 1");
		styleNames.AddMapping("Gittertabel 3 - farve 1", "Grid Table 3 - Accent 1");
		styleNames.AddMapping("Gittertabel 4 - farve 1", "Grid Table 4 - Accent 1");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 1", "Grid Table 5 Dark - Accent 1");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 1", "Grid Table 6 Colorful - Accent 1");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 1", "Grid Table 7 Colorful - Accent 1");
		// The accent-2 light key is written "Gittertabel 1 lys - farve 2", without the dash after
		// the number that the other accents' "Gittertabel 1 - lys - farve K" keys have. Generating
		// keys from the common pattern would not reproduce this entry.
		styleNames.AddMapping("Gittertabel 1 lys - farve 2", "Grid Table 1 Light - Accent 2");
		styleNames.AddMapping("Gittertabel 2 - farve 2", "Grid Table 2 - Accent 2");
		styleNames.AddMapping("Gittertabel 3 - farve 2", "Grid Table 3 - Accent 2");
		styleNames.AddMapping("Gittertabel 4 - farve 2", "Grid Table 4 - Accent 2");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 2", "Grid Table 5 Dark - Accent 2");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 2", "Grid Table 6 Colorful - Accent 2");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 2", "Grid Table 7 Colorful - Accent 2");
		styleNames.AddMapping("Gittertabel 1 - lys - farve 3", "Grid Table 1 Light - Accent 3");
		styleNames.AddMapping("Gittertabel 2 - farve 3", "Grid Table 2 - Accent 3");
		styleNames.AddMapping("Gittertabel 3 - farve 3", "Grid Table 3 - Accent 3");
		styleNames.AddMapping("Gittertabel 4 - farve 3", "Grid Table 4 - Accent 3");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 3", "Grid Table 5 Dark - Accent 3");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 3", "Grid Table 6 Colorful - Accent 3");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 3", "Grid Table 7 Colorful - Accent 3");
		styleNames.AddMapping("Gittertabel 1 - lys - farve 4", "Grid Table 1 Light - Accent 4");
		styleNames.AddMapping("Gittertabel 2 - farve 4", "Grid Table 2 - Accent 4");
		styleNames.AddMapping("Gittertabel 3 - farve 4", "Grid Table 3 - Accent 4");
		styleNames.AddMapping("Gittertabel 4 - farve 4", "Grid Table 4 - Accent 4");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 4", "Grid Table 5 Dark - Accent 4");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 4", "Grid Table 6 Colorful - Accent 4");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 4", "Grid Table 7 Colorful - Accent 4");
		styleNames.AddMapping("Gittertabel 1 - lys - farve 5", "Grid Table 1 Light - Accent 5");
		styleNames.AddMapping("Gittertabel 2 - farve 5", "Grid Table 2 - Accent 5");
		styleNames.AddMapping("Gittertabel 3 - farve 5", "Grid Table 3 - Accent 5");
		styleNames.AddMapping("Gittertabel 4 - farve 5", "Grid Table 4 - Accent 5");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 5", "Grid Table 5 Dark - Accent 5");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 5", "Grid Table 6 Colorful - Accent 5");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 5", "Grid Table 7 Colorful - Accent 5");
		styleNames.AddMapping("Gittertabel 1 - lys - farve 6", "Grid Table 1 Light - Accent 6");
		styleNames.AddMapping("Gittertabel 2 - farve 6", "Grid Table 2 - Accent 6");
		styleNames.AddMapping("Gittertabel 3 - farve 6", "Grid Table 3 - Accent 6");
		styleNames.AddMapping("Gittertabel 4 - farve 6", "Grid Table 4 - Accent 6");
		styleNames.AddMapping("Gittertabel 5 - mørk - farve 6", "Grid Table 5 Dark - Accent 6");
		styleNames.AddMapping("Gittertabel 6 - farverig - farve 6", "Grid Table 6 Colorful - Accent 6");
		styleNames.AddMapping("Gittertabel 7 - farverig - farve 6", "Grid Table 7 Colorful - Accent 6");
		// List tables mirror the grid-table scheme, with "Listetabel" for "List Table": seven base
		// styles, then the same seven for each accent 1 to 6, forty-nine pairs in all. For
		// example, "Listetabel 6 - farverig - farve 4" gives "List Table 6 Colorful - Accent 4".
		styleNames.AddMapping("Listetabel 1 - lys", "List Table 1 Light");
		styleNames.AddMapping("Listetabel 2", "List Table 2");
		styleNames.AddMapping("Listetabel 3", "List Table 3");
		styleNames.AddMapping("Listetabel 4", "List Table 4");
		styleNames.AddMapping("Listetabel 5 - mørk", "List Table 5 Dark");
		styleNames.AddMapping("Listetabel 6 - farverig", "List Table 6 Colorful");
		styleNames.AddMapping("Listetabel 7 - farverig", "List Table 7 Colorful");
		// Unlike the grid block, every list-table light key here keeps the dash after the number,
		// for all six accents.
		styleNames.AddMapping("Listetabel 1 - lys - farve 1", "List Table 1 Light - Accent 1");
		styleNames.AddMapping("Listetabel 2 - farve 1", "List Table 2 - Accent 1");
		styleNames.AddMapping("Listetabel 3 - farve 1", "List Table 3 - Accent 1");
		styleNames.AddMapping("Listetabel 4 - farve 1", "List Table 4 - Accent 1");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 1", "List Table 5 Dark - Accent 1");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 1", "List Table 6 Colorful - Accent 1");
		styleNames.AddMapping("Listetabel 7 - farverig - farve 1", "List Table 7 Colorful - Accent 1");
		styleNames.AddMapping("Listetabel 1 - lys - farve 2", "List Table 1 Light - Accent 2");
		styleNames.AddMapping("Listetabel 2 - farve 2", "List Table 2 - Accent 2");
		styleNames.AddMapping("Listetabel 3 - farve 2", "List Table 3 - Accent 2");
		styleNames.AddMapping("Listetabel 4 - farve 2", "List Table 4 - Accent 2");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 2", "List Table 5 Dark - Accent 2");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 2", "List Table 6 Colorful - Accent 2");
		styleNames.AddMapping("Listetabel 7 - farverig - farve 2", "List Table 7 Colorful - Accent 2");
		styleNames.AddMapping("Listetabel 1 - lys - farve 3", "List Table 1 Light - Accent 3");
		styleNames.AddMapping("Listetabel 2 - farve 3", "List Table 2 - Accent 3");
		styleNames.AddMapping("Listetabel 3 - farve 3", "List Table 3 - Accent 3");
		styleNames.AddMapping("Listetabel 4 - farve 3", "List Table 4 - Accent 3");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 3", "List Table 5 Dark - Accent 3");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 3", "List Table 6 Colorful - Accent 3");
		styleNames.AddMapping("Listetabel 7 - farverig - farve 3", "List Table 7 Colorful - Accent 3");
		styleNames.AddMapping("Listetabel 1 - lys - farve 4", "List Table 1 Light - Accent 4");
		styleNames.AddMapping("Listetabel 2 - farve 4", "List Table 2 - Accent 4");
		styleNames.AddMapping("Listetabel 3 - farve 4", "List Table 3 - Accent 4");
		styleNames.AddMapping("Listetabel 4 - farve 4", "List Table 4 - Accent 4");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 4", "List Table 5 Dark - Accent 4");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 4", "List Table 6 Colorful - Accent 4");
		styleNames.AddMapping("Listetabel 7 - farverig - farve 4", "List Table 7 Colorful - Accent 4");
		styleNames.AddMapping("Listetabel 1 - lys - farve 5", "List Table 1 Light - Accent 5");
		styleNames.AddMapping("Listetabel 2 - farve 5", "List Table 2 - Accent 5");
		styleNames.AddMapping("Listetabel 3 - farve 5", "List Table 3 - Accent 5");
		styleNames.AddMapping("Listetabel 4 - farve 5", "List Table 4 - Accent 5");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 5", "List Table 5 Dark - Accent 5");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 5", "List Table 6 Colorful - Accent 5");
		styleNames.AddMapping("Listetabel 7 - farverig - farve 5", "List Table 7 Colorful - Accent 5");
		styleNames.AddMapping("Listetabel 1 - lys - farve 6", "List Table 1 Light - Accent 6");
		styleNames.AddMapping("Listetabel 2 - farve 6", "List Table 2 - Accent 6");
		styleNames.AddMapping("Listetabel 3 - farve 6", "List Table 3 - Accent 6");
		styleNames.AddMapping("Listetabel 4 - farve 6", "List Table 4 - Accent 6");
		styleNames.AddMapping("Listetabel 5 - mørk - farve 6", "List Table 5 Dark - Accent 6");
		styleNames.AddMapping("Listetabel 6 - farverig - farve 6", "List Table 6 Colorful - Accent 6");
		// This is the last pair of the standard set. After it, the static constructor moves on to
		// RegisterStyleNames, which adds to the same map.
		styleNames.AddMapping("Listetabel 7 - farverig - farve 6", "List Table 7 Colorful - Accent 6");
    }
}
