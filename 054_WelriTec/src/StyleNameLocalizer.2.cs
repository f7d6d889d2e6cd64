internal static partial class StyleNameLocalizer
{
	/// <summary>
	/// Pairs the French display names of built-in document styles with their English names by
	/// calling method_17 on the shared styleNames object once per pair. The French text always
	/// comes first and the English text second. The method takes no input and returns nothing, so
	/// all of its effect goes through styleNames, which must already exist when it runs. Every
	/// argument is a string literal passed exactly as written, including accents, apostrophes,
	/// parentheses, abbreviation periods and, in the later table-style names, the non-breaking
	/// space character U+00A0. The calls run in groups: headings and indexes, then paragraph and
	/// character styles, HTML styles, the older numbered table families, the shading, list and grid
	/// families per accent colour, and finally the newer plain, grid and list table families.
	/// </summary>
	private static void RegisterStyleNames2()
	{
		// Some pairs use the same text in both languages, as here. Signature, Date, "Normal (Web)"
		// and the three numbering names with slashes below are the same. These identical pairs are
		// passed through method_17 like any other pair and are not skipped.
		styleNames.method_17("Normal", "Normal");
		// Heading levels 1 to 9 keep their digit after an ordinary space, so "Titre 3" pairs with
		// "Heading 3". The bare "Titre" further down is a different string and pairs with "Title".
		// "Titre index", "Titre TR", "Titre de note" and "Titre du livre" are also whole, separate
		// strings with their own English partners, so a shared first word does not mean a shared
		// pair.
		styleNames.method_17("Titre 1", "Heading 1");
		styleNames.method_17("Titre 2", "Heading 2");
		styleNames.method_17("Titre 3", "Heading 3");
		styleNames.method_17("Titre 4", "Heading 4");
		styleNames.method_17("Titre 5", "Heading 5");
		styleNames.method_17("Titre 6", "Heading 6");
		styleNames.method_17("Titre 7", "Heading 7");
		styleNames.method_17("Titre 8", "Heading 8");
		styleNames.method_17("Titre 9", "Heading 9");
		// The nine index levels have the same text in both languages, for example "Index 4" with
		// "Index 4". They are passed as ordinary pairs.
		styleNames.method_17("Index 1", "Index 1");
		styleNames.method_17("Index 2", "Index 2");
		styleNames.method_17("Index 3", "Index 3");
		styleNames.method_17("Index 4", "Index 4");
		styleNames.method_17("Index 5", "Index 5");
		styleNames.method_17("Index 6", "Index 6");
		styleNames.method_17("Index 7", "Index 7");
		styleNames.method_17("Index 8", "Index 8");
		styleNames.method_17("Index 9", "Index 9");
		// The French prefix "TM" stands where the English uses "TOC", and the level digit carries
		// over unchanged, so "TM 7" pairs with "TOC 7". The heading of that table is named
		// differently further down: "En-tête de table des matières" pairs with "TOC Heading" and
		// does not use the "TM" prefix.
		styleNames.method_17("TM 1", "TOC 1");
		styleNames.method_17("TM 2", "TOC 2");
		styleNames.method_17("TM 3", "TOC 3");
		styleNames.method_17("TM 4", "TOC 4");
		styleNames.method_17("TM 5", "TOC 5");
		styleNames.method_17("TM 6", "TOC 6");
		styleNames.method_17("TM 7", "TOC 7");
		styleNames.method_17("TM 8", "TOC 8");
		styleNames.method_17("TM 9", "TOC 9");
		// Several pairs are not word-for-word translations. The French here puts the adjective
		// after the noun, so the English "Normal Indent" is reversed relative to "Retrait normal".
		// Any edit to either side must keep the exact spelling, because each string is passed
		// literally.
		styleNames.method_17("Retrait normal", "Normal Indent");
		styleNames.method_17("Note de bas de page", "Footnote Text");
		styleNames.method_17("Commentaire", "Comment Text");
		// The short "En-tête" pairs with "Header". "En-tête de message" pairs with "Message
		// Header" and "En-tête de table des matières" pairs with "TOC Heading". All three are
		// separate literals, so the short name never stands for the longer ones in this method.
		styleNames.method_17("En-tête", "Header");
		styleNames.method_17("Pied de page", "Footer");
		styleNames.method_17("Titre index", "Index Heading");
		styleNames.method_17("Légende", "Caption");
		styleNames.method_17("Table des illustrations", "Table of Figures");
		styleNames.method_17("Adresse destinataire", "Envelope Address");
		styleNames.method_17("Adresse expéditeur", "Envelope Return");
		// The French name is abbreviated and ends with a period. "Retrait corps et 1re lig." below
		// is also abbreviated. The period is part of the string passed to method_17, so text
		// without it is a different string.
		styleNames.method_17("Appel note de bas de p.", "Footnote Reference");
		styleNames.method_17("Marque de commentaire", "Comment Reference");
		styleNames.method_17("Numéro de ligne", "Line Number");
		styleNames.method_17("Numéro de page", "Page Number");
		styleNames.method_17("Appel de note de fin", "Endnote Reference");
		styleNames.method_17("Note de fin", "Endnote Text");
		styleNames.method_17("Table des références juridiques", "Table of Authorities");
		styleNames.method_17("Texte de macro", "Macro Text");
		styleNames.method_17("Titre TR", "TOA Heading");
		// In the list families, level 1 carries no digit in either language, and levels 2 to 5
		// append the digit after a space. "Liste à puces" pairs with "List Bullet", and "Liste à
		// puces 3" pairs with "List Bullet 3". The same pattern holds for "Liste à numéros" and
		// for "Liste continue" further down.
		styleNames.method_17("Liste", "List");
		styleNames.method_17("Liste à puces", "List Bullet");
		styleNames.method_17("Liste à numéros", "List Number");
		styleNames.method_17("Liste 2", "List 2");
		styleNames.method_17("Liste 3", "List 3");
		styleNames.method_17("Liste 4", "List 4");
		styleNames.method_17("Liste 5", "List 5");
		styleNames.method_17("Liste à puces 2", "List Bullet 2");
		styleNames.method_17("Liste à puces 3", "List Bullet 3");
		styleNames.method_17("Liste à puces 4", "List Bullet 4");
		styleNames.method_17("Liste à puces 5", "List Bullet 5");
		styleNames.method_17("Liste à numéros 2", "List Number 2");
		styleNames.method_17("Liste à numéros 3", "List Number 3");
		styleNames.method_17("Liste à numéros 4", "List Number 4");
		styleNames.method_17("Liste à numéros 5", "List Number 5");
		// This bare "Titre" pairs with "Title". It is not heading level 0 and is distinct from the
		// nine "Titre N" heading pairs above.
		styleNames.method_17("Titre", "Title");
		styleNames.method_17("Formule de politesse", "Closing");
		styleNames.method_17("Signature", "Signature");
		// The English partner here names a paragraph font although the French text names only a
		// default font. The pair is kept as given and not derived from the words.
		styleNames.method_17("Police par défaut", "Default Paragraph Font");
		styleNames.method_17("Corps de texte", "Body Text");
		styleNames.method_17("Retrait corps de texte", "Body Text Indent");
		styleNames.method_17("Liste continue", "List Continue");
		styleNames.method_17("Liste continue 2", "List Continue 2");
		styleNames.method_17("Liste continue 3", "List Continue 3");
		styleNames.method_17("Liste continue 4", "List Continue 4");
		styleNames.method_17("Liste continue 5", "List Continue 5");
		styleNames.method_17("En-tête de message", "Message Header");
		styleNames.method_17("Sous-titre", "Subtitle");
		styleNames.method_17("Salutations", "Salutation");
		styleNames.method_17("Date", "Date");
		// "1re" is part of the French literal. This pair ends in "Body Text First Indent". The
		// abbreviated "Retrait corps et 1re lig." on the next line pairs with "Body Text First
		// Indent 2", even though no "2" appears in its French text.
		styleNames.method_17("Retrait 1re ligne", "Body Text First Indent");
		styleNames.method_17("Retrait corps et 1re lig.", "Body Text First Indent 2");
		styleNames.method_17("Titre de note", "Note Heading");
		styleNames.method_17("Corps de texte 2", "Body Text 2");
		styleNames.method_17("Corps de texte 3", "Body Text 3");
		styleNames.method_17("Retrait corps de texte 2", "Body Text Indent 2");
		styleNames.method_17("Retrait corps de texte 3", "Body Text Indent 3");
		// Here the French text "Normal centré" pairs with "Block Text". Likewise "Élevé" pairs
		// with "Strong" a few lines below. The meaning of each pair comes from the literal
		// pairing, not from translating the words.
		styleNames.method_17("Normal centré", "Block Text");
		styleNames.method_17("Lien hypertexte", "Hyperlink");
		// The English name "FollowedHyperlink" is written without a space, unlike its neighbours.
		// It is passed exactly as shown.
		styleNames.method_17("Lien hypertexte suivi visité", "FollowedHyperlink");
		styleNames.method_17("Élevé", "Strong");
		styleNames.method_17("Accentuation", "Emphasis");
		styleNames.method_17("Explorateur de documents", "Document Map");
		styleNames.method_17("Texte brut", "Plain Text");
		styleNames.method_17("Signature électronique", "E-mail Signature");
		// The "z-" prefix is kept at the start of both the French and the English text of these
		// two form-boundary styles.
		styleNames.method_17("z-Haut du formulaire", "z-Top of Form");
		styleNames.method_17("z-Bas du formulaire", "z-Bottom of Form");
		// "Normal (Web)" is identical in both languages, parentheses included. It is a separate
		// pair from "Normal" at the top of the method and from "Tableau Normal" below, which pairs
		// with "Table Normal".
		styleNames.method_17("Normal (Web)", "Normal (Web)");
		// In the HTML group the French text puts "HTML" after the noun, while the English puts it
		// first. So "Code HTML" pairs with "HTML Code" and "Exemple HTML" pairs with "HTML
		// Sample".
		styleNames.method_17("Acronyme HTML", "HTML Acronym");
		styleNames.method_17("Adresse HTML", "HTML Address");
		styleNames.method_17("Citation HTML", "HTML Cite");
		styleNames.method_17("Code HTML", "HTML Code");
		styleNames.method_17("Définition HTML", "HTML Definition");
		styleNames.method_17("Clavier HTML", "HTML Keyboard");
		styleNames.method_17("Préformaté HTML", "HTML Preformatted");
		styleNames.method_17("Exemple HTML", "HTML Sample");
		styleNames.method_17("Machine à écrire HTML", "HTML Typewriter");
		styleNames.method_17("Variable HTML", "HTML Variable");
		// "Tableau Normal" pairs with "Table Normal", with a capital N on both sides. On the next
		// lines "Aucune liste" pairs with "No List".
		styleNames.method_17("Tableau Normal", "Table Normal");
		styleNames.method_17("Objet du commentaire", "Comment Subject");
		styleNames.method_17("Aucune liste", "No List");
		// These three numbering-scheme names are the same in both languages. Their slashes, dots
		// and surrounding spaces are part of each literal.
		styleNames.method_17("1 / a / i", "1 / a / i");
		styleNames.method_17("1 / 1.1 / 1.1.1", "1 / 1.1 / 1.1.1");
		styleNames.method_17("Article / Section", "Article / Section");
		styleNames.method_17("Tableau simple 1", "Table Simple 1");
		styleNames.method_17("Tableau simple 2", "Table Simple 2");
		styleNames.method_17("Tableau simple 3", "Table Simple 3");
		// The older numbered table families each count up from 1. Classic goes to 4, Colorful to
		// 3, Columns to 5, Grid to 8 and List to 8. The number stays at the end of the name in
		// both languages.
		styleNames.method_17("Tableau classique 1", "Table Classic 1");
		styleNames.method_17("Tableau classique 2", "Table Classic 2");
		styleNames.method_17("Tableau classique 3", "Table Classic 3");
		styleNames.method_17("Tableau classique 4", "Table Classic 4");
		styleNames.method_17("Tableau coloré 1", "Table Colorful 1");
		styleNames.method_17("Tableau coloré 2", "Table Colorful 2");
		styleNames.method_17("Tableau coloré 3", "Table Colorful 3");
		styleNames.method_17("Colonnes de tableau 1", "Table Columns 1");
		styleNames.method_17("Colonnes de tableau 2", "Table Columns 2");
		styleNames.method_17("Colonnes de tableau 3", "Table Columns 3");
		styleNames.method_17("Colonnes de tableau 4", "Table Columns 4");
		styleNames.method_17("Colonnes de tableau 5", "Table Columns 5");
		styleNames.method_17("Grille de tableau 1", "Table Grid 1");
		styleNames.method_17("Grille de tableau 2", "Table Grid 2");
		styleNames.method_17("Grille de tableau 3", "Table Grid 3");
		styleNames.method_17("Grille de tableau 4", "Table Grid 4");
		styleNames.method_17("Grille de tableau 5", "Table Grid 5");
		styleNames.method_17("Grille de tableau 6", "Table Grid 6");
		styleNames.method_17("Grille de tableau 7", "Table Grid 7");
		styleNames.method_17("Grille de tableau 8", "Table Grid 8");
		styleNames.method_17("Tableau liste 1", "Table List 1");
		styleNames.method_17("Tableau liste 2", "Table List 2");
		styleNames.method_17("Tableau liste 3", "Table List 3");
		styleNames.method_17("Tableau liste 4", "Table List 4");
		styleNames.method_17("Tableau liste 5", "Table List 5");
		styleNames.method_17("Tableau liste 6", "Table List 6");
		styleNames.method_17("Tableau liste 7", "Table List 7");
		styleNames.method_17("Tableau liste 8", "Table List 8");
		// The English names in this family keep a lowercase "effects", as in "Table 3D effects 2".
		// The French text puts "3D" before the number: "Effets de tableau 3D 2".
		styleNames.method_17("Effets de tableau 3D 1", "Table 3D effects 1");
		styleNames.method_17("Effets de tableau 3D 2", "Table 3D effects 2");
		styleNames.method_17("Effets de tableau 3D 3", "Table 3D effects 3");
		// These three single table styles have no number. The French adjective follows "Tableau",
		// and the English adjective follows "Table".
		styleNames.method_17("Tableau contemporain", "Table Contemporary");
		styleNames.method_17("Tableau élégant", "Table Elegant");
		styleNames.method_17("Tableau professionnel", "Table Professional");
		// "pâle" in these French names corresponds to "Subtle" in English. The same word pairs
		// with "Subtle" again in "Emphase pâle" and "Référence pâle" near the end.
		styleNames.method_17("Tableau pâle 1", "Table Subtle 1");
		styleNames.method_17("Tableau pâle 2", "Table Subtle 2");
		styleNames.method_17("Tableau web 1", "Table Web 1");
		styleNames.method_17("Tableau web 2", "Table Web 2");
		styleNames.method_17("Tableau web 3", "Table Web 3");
		// "Texte de bulles" pairs with "Balloon Text". The four pairs after it cover the grid,
		// theme, placeholder text and spacing styles that sit between the older table families and
		// the accent-colour families.
		styleNames.method_17("Texte de bulles", "Balloon Text");
		// "Grille du tableau" pairs with "Table Grid". It differs only in "du" versus "de" from
		// "Grille de tableau 1" to "8", which pair with "Table Grid 1" to "8". It also differs
		// from "Grille de tableau claire", which pairs with "Table Grid Light". Changing that one
		// word would move a key into another pair's text.
		styleNames.method_17("Grille du tableau", "Table Grid");
		styleNames.method_17("Thème du tableau", "Table Theme");
		// The apostrophe in the French text is the plain ASCII quote character, written inside the
		// C# string literal without escaping.
		styleNames.method_17("Texte de l'espace réservé", "Placeholder Text");
		styleNames.method_17("Sans interligne", "No Spacing");
		// The base light shading style uses "Ombrage clair". Its accent variants below use "Trame
		// claire - Accent N" instead, so the French base word differs between the plain style and
		// its accented forms, while the English keeps "Light Shading" throughout.
		styleNames.method_17("Ombrage clair", "Light Shading");
		styleNames.method_17("Liste claire", "Light List");
		styleNames.method_17("Grille claire", "Light Grid");
		styleNames.method_17("Trame moyenne 1", "Medium Shading 1");
		styleNames.method_17("Trame moyenne 2", "Medium Shading 2");
		styleNames.method_17("Liste moyenne 1", "Medium List 1");
		styleNames.method_17("Liste moyenne 2", "Medium List 2");
		styleNames.method_17("Grille moyenne 1", "Medium Grid 1");
		styleNames.method_17("Grille moyenne 2", "Medium Grid 2");
		styleNames.method_17("Grille moyenne 3", "Medium Grid 3");
		styleNames.method_17("Liste foncée", "Dark List");
		styleNames.method_17("Trame couleur", "Colorful Shading");
		styleNames.method_17("Liste couleur", "Colorful List");
		styleNames.method_17("Grille couleur", "Colorful Grid");
		// From here to the Accent 6 block, each accent colour gets the same 14 styles in the same
		// order: three light, two medium shading, two medium list, three medium grid, one dark
		// list and three colorful. The suffix " - Accent N" is written the same way in French and
		// English, with ordinary spaces.
		styleNames.method_17("Trame claire - Accent 1", "Light Shading - Accent 1");
		styleNames.method_17("Liste claire - Accent 1", "Light List - Accent 1");
		styleNames.method_17("Grille claire - Accent 1", "Light Grid - Accent 1");
		styleNames.method_17("Trame moyenne 1 - Accent 1", "Medium Shading 1 - Accent 1");
		styleNames.method_17("Trame moyenne 2 - Accent 1", "Medium Shading 2 - Accent 1");
		styleNames.method_17("Liste moyenne 1 - Accent 1", "Medium List 1 - Accent 1");
		// These four unrelated pairs (revision, list paragraph and two quote styles) sit inside
		// the Accent 1 run, between "Medium List 1 - Accent 1" and "Medium List 2 - Accent 1". The
		// Accent 1 group therefore continues on both sides of them.
		styleNames.method_17("Révision", "Revision");
		styleNames.method_17("Paragraphe de liste", "List Paragraph");
		// "Citation" alone pairs with "Quote". "Citation HTML" above pairs with "HTML Cite", and
		// "Citation intense" on the next line pairs with "Intense Quote". All three are separate
		// keys.
		styleNames.method_17("Citation", "Quote");
		styleNames.method_17("Citation intense", "Intense Quote");
		styleNames.method_17("Liste moyenne 2 - Accent 1", "Medium List 2 - Accent 1");
		styleNames.method_17("Grille moyenne 1 - Accent 1", "Medium Grid 1 - Accent 1");
		styleNames.method_17("Grille moyenne 2 - Accent 1", "Medium Grid 2 - Accent 1");
		styleNames.method_17("Grille moyenne 3 - Accent 1", "Medium Grid 3 - Accent 1");
		styleNames.method_17("Liste foncée - Accent 1", "Dark List - Accent 1");
		styleNames.method_17("Trame couleur - Accent 1", "Colorful Shading - Accent 1");
		styleNames.method_17("Liste couleur - Accent 1", "Colorful List - Accent 1");
		styleNames.method_17("Grille couleur - Accent 1", "Colorful Grid - Accent 1");
		// The Accent 2 block repeats the 14-style sequence from Accent 1 without any interruption,
		// starting from the light shading style.
		styleNames.method_17("Trame claire - Accent 2", "Light Shading - Accent 2");
		styleNames.method_17("Liste claire - Accent 2", "Light List - Accent 2");
		styleNames.method_17("Grille claire - Accent 2", "Light Grid - Accent 2");
		styleNames.method_17("Trame moyenne 1 - Accent 2", "Medium Shading 1 - Accent 2");
		styleNames.method_17("Trame moyenne 2 - Accent 2", "Medium Shading 2 - Accent 2");
		styleNames.method_17("Liste moyenne 1 - Accent 2", "Medium List 1 - Accent 2");
		styleNames.method_17("Liste moyenne 2 - Accent 2", "Medium List 2 - Accent 2");
		styleNames.method_17("Grille moyenne 1 - Accent 2", "Medium Grid 1 - Accent 2");
		styleNames.method_17("Grille moyenne 2 - Accent 2", "Medium Grid 2 - Accent 2");
		styleNames.method_17("Grille moyenne 3 - Accent 2", "Medium Grid 3 - Accent 2");
		styleNames.method_17("Liste foncée - Accent 2", "Dark List - Accent 2");
		styleNames.method_17("Trame couleur - Accent 2", "Colorful Shading - Accent 2");
		styleNames.method_17("Liste couleur - Accent 2", "Colorful List - Accent 2");
		styleNames.method_17("Grille couleur - Accent 2", "Colorful Grid - Accent 2");
		// The Accent 3 block repeats the same 14 styles in the same order. Only the accent digit
		// changes in both strings.
		styleNames.method_17("Trame claire - Accent 3", "Light Shading - Accent 3");
		styleNames.method_17("Liste claire - Accent 3", "Light List - Accent 3");
		styleNames.method_17("Grille claire - Accent 3", "Light Grid - Accent 3");
		styleNames.method_17("Trame moyenne 1 - Accent 3", "Medium Shading 1 - Accent 3");
		styleNames.method_17("Trame moyenne 2 - Accent 3", "Medium Shading 2 - Accent 3");
		styleNames.method_17("Liste moyenne 1 - Accent 3", "Medium List 1 - Accent 3");
		styleNames.method_17("Liste moyenne 2 - Accent 3", "Medium List 2 - Accent 3");
		styleNames.method_17("Grille moyenne 1 - Accent 3", "Medium Grid 1 - Accent 3");
		styleNames.method_17("Grille moyenne 2 - Accent 3", "Medium Grid 2 - Accent 3");
		styleNames.method_17("Grille moyenne 3 - Accent 3", "Medium Grid 3 - Accent 3");
		styleNames.method_17("Liste foncée - Accent 3", "Dark List - Accent 3");
		styleNames.method_17("Trame couleur - Accent 3", "Colorful Shading - Accent 3");
		styleNames.method_17("Liste couleur - Accent 3", "Colorful List - Accent 3");
		styleNames.method_17("Grille couleur - Accent 3", "Colorful Grid - Accent 3");
		// The Accent 4 block follows the same 14-style order as the blocks before it.
		styleNames.method_17("Trame claire - Accent 4", "Light Shading - Accent 4");
		styleNames.method_17("Liste claire - Accent 4", "Light List - Accent 4");
		styleNames.method_17("Grille claire - Accent 4", "Light Grid - Accent 4");
		styleNames.method_17("Trame moyenne 1 - Accent 4", "Medium Shading 1 - Accent 4");
		styleNames.method_17("Trame moyenne 2 - Accent 4", "Medium Shading 2 - Accent 4");
		styleNames.method_17("Liste moyenne 1 - Accent 4", "Medium List 1 - Accent 4");
		styleNames.method_17("Liste moyenne 2 - Accent 4", "Medium List 2 - Accent 4");
		styleNames.method_17("Grille moyenne 1 - Accent 4", "Medium Grid 1 - Accent 4");
		styleNames.method_17("Grille moyenne 2 - Accent 4", "Medium Grid 2 - Accent 4");
		styleNames.method_17("Grille moyenne 3 - Accent 4", "Medium Grid 3 - Accent 4");
		styleNames.method_17("Liste foncée - Accent 4", "Dark List - Accent 4");
		styleNames.method_17("Trame couleur- Accent 4", "Colorful Shading - Accent 4");
		styleNames.method_17("Liste couleur - Accent 4", "Colorful List - Accent 4");
		styleNames.method_17("Grille couleur - Accent 4", "Colorful Grid - Accent 4");
		// The Accent 5 block repeats the same 14-style sequence.
		styleNames.method_17("Trame claire - Accent 5", "Light Shading - Accent 5");
		styleNames.method_17("Liste claire - Accent 5", "Light List - Accent 5");
		styleNames.method_17("Grille claire - Accent 5", "Light Grid - Accent 5");
		styleNames.method_17("Trame moyenne 1 - Accent 5", "Medium Shading 1 - Accent 5");
		styleNames.method_17("Trame moyenne 2 - Accent 5", "Medium Shading 2 - Accent 5");
		styleNames.method_17("Liste moyenne 1 - Accent 5", "Medium List 1 - Accent 5");
		styleNames.method_17("Liste moyenne 2 - Accent 5", "Medium List 2 - Accent 5");
		styleNames.method_17("Grille moyenne 1 - Accent 5", "Medium Grid 1 - Accent 5");
		styleNames.method_17("Grille moyenne 2 - Accent 5", "Medium Grid 2 - Accent 5");
		styleNames.method_17("Grille moyenne 3 - Accent 5", "Medium Grid 3 - Accent 5");
		styleNames.method_17("Liste foncée - Accent 5", "Dark List - Accent 5");
		styleNames.method_17("Trame couleur - Accent 5", "Colorful Shading - Accent 5");
		styleNames.method_17("Liste couleur - Accent 5", "Colorful List - Accent 5");
		styleNames.method_17("Grille couleur - Accent 5", "Colorful Grid - Accent 5");
		// The Accent 6 block is the last of the six accent-colour groups for the older shading,
		// list and grid styles.
		styleNames.method_17("Trame claire - Accent 6", "Light Shading - Accent 6");
		styleNames.method_17("Liste claire - Accent 6", "Light List - Accent 6");
		styleNames.method_17("Grille claire - Accent 6", "Light Grid - Accent 6");
		styleNames.method_17("Trame moyenne 1 - Accent 6", "Medium Shading 1 - Accent 6");
		styleNames.method_17("Trame moyenne 2 - Accent 6", "Medium Shading 2 - Accent 6");
		styleNames.method_17("Liste moyenne 1 - Accent 6", "Medium List 1 - Accent 6");
		styleNames.method_17("Liste moyenne 2 - Accent 6", "Medium List 2 - Accent 6");
		styleNames.method_17("Grille moyenne 1 - Accent 6", "Medium Grid 1 - Accent 6");
		styleNames.method_17("Grille moyenne 2 - Accent 6", "Medium Grid 2 - Accent 6");
		styleNames.method_17("Grille moyenne 3 - Accent 6", "Medium Grid 3 - Accent 6");
		styleNames.method_17("Liste foncée - Accent 6", "Dark List - Accent 6");
		styleNames.method_17("Trame couleur - Accent 6", "Colorful Shading - Accent 6");
		styleNames.method_17("Liste couleur - Accent 6", "Colorful List - Accent 6");
		styleNames.method_17("Grille couleur - Accent 6", "Colorful Grid - Accent 6");
		// "pâle" and "intense" pair with "Subtle" and "Intense" here. These four character styles
		// are followed by the book title, bibliography and TOC heading pairs.
		styleNames.method_17("Emphase pâle", "Subtle Emphasis");
		styleNames.method_17("Emphase intense", "Intense Emphasis");
		styleNames.method_17("Référence pâle", "Subtle Reference");
		styleNames.method_17("Référence intense", "Intense Reference");
		styleNames.method_17("Titre du livre", "Book Title");
		styleNames.method_17("Bibliographie", "Bibliography");
		styleNames.method_17("En-tête de table des matières", "TOC Heading");
		styleNames.method_17("Tableau simple\u00A01", "Plain Table 1");
		styleNames.method_17("Tableau simple\u00A02", "Plain Table 2");
		styleNames.method_17("Tableau simple\u00A03", "Plain Table 3");
		styleNames.method_17("Tableau simple\u00A04", "Plain Table 4");
		styleNames.method_17("Tableau simple\u00A05", "Plain Table 5");
		// This French key has no number and uses only ordinary spaces. It pairs with "Table Grid
		// Light", which is distinct from "Grid Table 1 Light" on the next line.
		styleNames.method_17("Grille de tableau claire", "Table Grid Light");
		// In the grid table family the French word order is "Tableau Grille N" followed by an
		// optional "Clair", "Foncé" or "Couleur". The English is "Grid Table N" followed by
		// "Light", "Dark" or "Colorful". Variant 1 is light, 5 is dark, and 6 and 7 are colorful.
		// Variants 2 to 4 carry no adjective.
		styleNames.method_17("Tableau Grille\u00A01 Clair", "Grid Table 1 Light");
		styleNames.method_17("Tableau Grille\u00A02", "Grid Table 2");
		styleNames.method_17("Tableau Grille\u00A03", "Grid Table 3");
		styleNames.method_17("Tableau Grille\u00A04", "Grid Table 4");
		styleNames.method_17("Tableau Grille\u00A05 Foncé", "Grid Table 5 Dark");
		styleNames.method_17("Tableau Grille\u00A06 Couleur", "Grid Table 6 Colorful");
		styleNames.method_17("Tableau Grille\u00A07 Couleur", "Grid Table 7 Colorful");
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A01", "Grid Table 1 Light - Accent 1");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A01", "Grid Table 2 - Accent 1");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A01", "Grid Table 3 - Accent 1");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A01", "Grid Table 4 - Accent 1");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A01", "Grid Table 5 Dark - Accent 1");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A01", "Grid Table 6 Colorful - Accent 1");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A01", "Grid Table 7 Colorful - Accent 1");
		// Each of accents 2 to 6 repeats the seven grid variants in order 1 to 7. Together with
		// the seven unaccented names above, this gives 49 grid table pairs, 7 variants times 7
		// rows.
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A02", "Grid Table 1 Light - Accent 2");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A02", "Grid Table 2 - Accent 2");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A02", "Grid Table 3 - Accent 2");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A02", "Grid Table 4 - Accent 2");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A02", "Grid Table 5 Dark - Accent 2");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A02", "Grid Table 6 Colorful - Accent 2");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A02", "Grid Table 7 Colorful - Accent 2");
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A03", "Grid Table 1 Light - Accent 3");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A03", "Grid Table 2 - Accent 3");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A03", "Grid Table 3 - Accent 3");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A03", "Grid Table 4 - Accent 3");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A03", "Grid Table 5 Dark - Accent 3");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A03", "Grid Table 6 Colorful - Accent 3");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A03", "Grid Table 7 Colorful - Accent 3");
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A04", "Grid Table 1 Light - Accent 4");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A04", "Grid Table 2 - Accent 4");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A04", "Grid Table 3 - Accent 4");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A04", "Grid Table 4 - Accent 4");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A04", "Grid Table 5 Dark - Accent 4");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A04", "Grid Table 6 Colorful - Accent 4");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A04", "Grid Table 7 Colorful - Accent 4");
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A05", "Grid Table 1 Light - Accent 5");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A05", "Grid Table 2 - Accent 5");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A05", "Grid Table 3 - Accent 5");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A05", "Grid Table 4 - Accent 5");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A05", "Grid Table 5 Dark - Accent 5");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A05", "Grid Table 6 Colorful - Accent 5");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A05", "Grid Table 7 Colorful - Accent 5");
		// This is the last grid table row, for Accent 6. It is followed directly by the list table
		// family.
		styleNames.method_17("Tableau Grille\u00A01 Clair - Accentuation\u00A06", "Grid Table 1 Light - Accent 6");
		styleNames.method_17("Tableau Grille\u00A02 - Accentuation\u00A06", "Grid Table 2 - Accent 6");
		styleNames.method_17("Tableau Grille\u00A03 - Accentuation\u00A06", "Grid Table 3 - Accent 6");
		styleNames.method_17("Tableau Grille\u00A04 - Accentuation\u00A06", "Grid Table 4 - Accent 6");
		styleNames.method_17("Tableau Grille\u00A05 Foncé - Accentuation\u00A06", "Grid Table 5 Dark - Accent 6");
		styleNames.method_17("Tableau Grille\u00A06 Couleur - Accentuation\u00A06", "Grid Table 6 Colorful - Accent 6");
		styleNames.method_17("Tableau Grille\u00A07 Couleur - Accentuation\u00A06", "Grid Table 7 Colorful - Accent 6");
		// The list table family mirrors the grid table family exactly, with "Liste" in place of
		// "Grille" and "List Table" in place of "Grid Table". The adjectives, the non-breaking
		// space positions and the seven-by-seven layout of 49 pairs are the same.
		styleNames.method_17("Tableau Liste\u00A01 Clair", "List Table 1 Light");
		styleNames.method_17("Tableau Liste\u00A02", "List Table 2");
		styleNames.method_17("Tableau Liste\u00A03", "List Table 3");
		styleNames.method_17("Tableau Liste\u00A04", "List Table 4");
		styleNames.method_17("Tableau Liste\u00A05 Foncé", "List Table 5 Dark");
		styleNames.method_17("Tableau Liste\u00A06 Couleur", "List Table 6 Colorful");
		styleNames.method_17("Tableau Liste\u00A07 Couleur", "List Table 7 Colorful");
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A01", "List Table 1 Light - Accent 1");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A01", "List Table 2 - Accent 1");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A01", "List Table 3 - Accent 1");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A01", "List Table 4 - Accent 1");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A01", "List Table 5 Dark - Accent 1");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A01", "List Table 6 Colorful - Accent 1");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A01", "List Table 7 Colorful - Accent 1");
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A02", "List Table 1 Light - Accent 2");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A02", "List Table 2 - Accent 2");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A02", "List Table 3 - Accent 2");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A02", "List Table 4 - Accent 2");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A02", "List Table 5 Dark - Accent 2");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A02", "List Table 6 Colorful - Accent 2");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A02", "List Table 7 Colorful - Accent 2");
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A03", "List Table 1 Light - Accent 3");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A03", "List Table 2 - Accent 3");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A03", "List Table 3 - Accent 3");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A03", "List Table 4 - Accent 3");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A03", "List Table 5 Dark - Accent 3");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A03", "List Table 6 Colorful - Accent 3");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A03", "List Table 7 Colorful - Accent 3");
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A04", "List Table 1 Light - Accent 4");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A04", "List Table 2 - Accent 4");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A04", "List Table 3 - Accent 4");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A04", "List Table 4 - Accent 4");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A04", "List Table 5 Dark - Accent 4");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A04", "List Table 6 Colorful - Accent 4");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A04", "List Table 7 Colorful - Accent 4");
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A05", "List Table 1 Light - Accent 5");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A05", "List Table 2 - Accent 5");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A05", "List Table 3 - Accent 5");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A05", "List Table 4 - Accent 5");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A05", "List Table 5 Dark - Accent 5");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A05", "List Table 6 Colorful - Accent 5");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A05", "List Table 7 Colorful - Accent 5");
		// The Accent 6 list table row closes the method. After the call below for variant 7, no
		// further pairs are registered.
		styleNames.method_17("Tableau Liste\u00A01 Clair - Accentuation\u00A06", "List Table 1 Light - Accent 6");
		styleNames.method_17("Tableau Liste\u00A02 - Accentuation\u00A06", "List Table 2 - Accent 6");
		styleNames.method_17("Tableau Liste\u00A03 - Accentuation\u00A06", "List Table 3 - Accent 6");
		styleNames.method_17("Tableau Liste\u00A04 - Accentuation\u00A06", "List Table 4 - Accent 6");
		styleNames.method_17("Tableau Liste\u00A05 Foncé - Accentuation\u00A06", "List Table 5 Dark - Accent 6");
		styleNames.method_17("Tableau Liste\u00A06 Couleur - Accentuation\u00A06", "List Table 6 Colorful - Accent 6");
		styleNames.method_17("Tableau Liste\u00A07 Couleur - Accentuation\u00A06", "List Table 7 Colorful - Accent 6");
	}
}
