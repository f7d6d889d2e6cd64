/*
 * Registers built-in style names as pairs through styleNames.method_17, with a German label as the
 * first argument and the matching English name as the second on every line. RegisterStyleNames
 * holds no logic of its own. It makes one call per line, in the written order, and returns
 * nothing. The pairs cover headings, indexes, tables of contents, note, envelope and letter
 * styles, the list and body-text families, HTML styles, and the older and newer table style sets.
 * Several of the newer table sets repeat once for each accent number from 1 to 6.
 */
using System;
using System.Collections.Generic;
namespace WelriTec.Documents
{
	internal static partial class StyleNameLocalizer
	{
		/// <summary>
		/// Takes no arguments, and its only effect is the run of method_17 calls below. The
		/// argument order never changes: the German text comes first and the English text second,
		/// so swapping them on any line would hand method_17 a reversed pair. Every literal is
		/// passed exactly as written. Umlauts, ß, dashes, slashes, parentheses, inner spaces and
		/// letter case are all part of the strings.
		/// </summary>
		private static void RegisterStyleNames()
		{
			styleNames.method_17("Standard", "Normal");
			// Heading levels 1 to 9 carry the level number unchanged from "Überschrift n" to
			// "Heading n". For example, "Überschrift 3" is sent together with "Heading 3". The Ü
			// belongs to the literal and must stay intact when the file is edited or re-encoded.
			styleNames.method_17("Überschrift 1", "Heading 1");
			styleNames.method_17("Überschrift 2", "Heading 2");
			styleNames.method_17("Überschrift 3", "Heading 3");
			styleNames.method_17("Überschrift 4", "Heading 4");
			styleNames.method_17("Überschrift 5", "Heading 5");
			styleNames.method_17("Überschrift 6", "Heading 6");
			styleNames.method_17("Überschrift 7", "Heading 7");
			styleNames.method_17("Überschrift 8", "Heading 8");
			styleNames.method_17("Überschrift 9", "Heading 9");
			// Index levels 1 to 9 pass the same string on both sides, so the German and English
			// text of these nine pairs is identical. They are still registered one call per level,
			// like the others.
			styleNames.method_17("Index 1", "Index 1");
			styleNames.method_17("Index 2", "Index 2");
			styleNames.method_17("Index 3", "Index 3");
			styleNames.method_17("Index 4", "Index 4");
			styleNames.method_17("Index 5", "Index 5");
			styleNames.method_17("Index 6", "Index 6");
			styleNames.method_17("Index 7", "Index 7");
			styleNames.method_17("Index 8", "Index 8");
			styleNames.method_17("Index 9", "Index 9");
			styleNames.method_17("Verzeichnis 1", "TOC 1");
			styleNames.method_17("Verzeichnis 2", "TOC 2");
			styleNames.method_17("Verzeichnis 3", "TOC 3");
			styleNames.method_17("Verzeichnis 4", "TOC 4");
			styleNames.method_17("Verzeichnis 5", "TOC 5");
			styleNames.method_17("Verzeichnis 6", "TOC 6");
			styleNames.method_17("Verzeichnis 7", "TOC 7");
			styleNames.method_17("Verzeichnis 8", "TOC 8");
			styleNames.method_17("Verzeichnis 9", "TOC 9");
			styleNames.method_17("Standardeinzug", "Normal Indent");
			styleNames.method_17("Fußnotentext", "Footnote Text");
			styleNames.method_17("Kommentartext", "Comment Text");
			styleNames.method_17("Kopfzeile", "Header");
			styleNames.method_17("Fußzeile", "Footer");
			styleNames.method_17("Indexüberschrift", "Index Heading");
			styleNames.method_17("Beschriftung", "Caption");
			styleNames.method_17("Abbildungsverzeichnis", "Table of Figures");
			styleNames.method_17("Umschlagadresse", "Envelope Address");
			// "Umschlagabsenderadresse" maps to "Envelope Return", which is not a literal
			// rendering. Both sides are fixed strings chosen per pair rather than derived from
			// each other.
			styleNames.method_17("Umschlagabsenderadresse", "Envelope Return");
			styleNames.method_17("Fußnotenzeichen", "Footnote Reference");
			styleNames.method_17("Kommentarzeichen", "Comment Reference");
			styleNames.method_17("Zeilennummer", "Line Number");
			styleNames.method_17("Seitenzahl", "Page Number");
			styleNames.method_17("Endnotenzeichen", "Endnote Reference");
			styleNames.method_17("Endnotentext", "Endnote Text");
			// "Rechtsgrundlagenverzeichnis" maps to "Table of Authorities". Its heading two lines
			// down uses abbreviated forms on both sides, "RGV-Überschrift" and "TOA Heading", so
			// the heading text does not contain the spelled-out table name.
			styleNames.method_17("Rechtsgrundlagenverzeichnis", "Table of Authorities");
			styleNames.method_17("Makrotext", "Macro Text");
			styleNames.method_17("RGV-Überschrift", "TOA Heading");
			styleNames.method_17("Liste", "List");
			styleNames.method_17("Aufzählungszeichen", "List Bullet");
			styleNames.method_17("Listennummer", "List Number");
			styleNames.method_17("Liste 2", "List 2");
			styleNames.method_17("Liste 3", "List 3");
			styleNames.method_17("Liste 4", "List 4");
			styleNames.method_17("Liste 5", "List 5");
			styleNames.method_17("Aufzählungszeichen 2", "List Bullet 2");
			styleNames.method_17("Aufzählungszeichen 3", "List Bullet 3");
			styleNames.method_17("Aufzählungszeichen 4", "List Bullet 4");
			styleNames.method_17("Aufzählungszeichen 5", "List Bullet 5");
			styleNames.method_17("Listennummer 2", "List Number 2");
			styleNames.method_17("Listennummer 3", "List Number 3");
			styleNames.method_17("Listennummer 4", "List Number 4");
			styleNames.method_17("Listennummer 5", "List Number 5");
			// Title and letter-part names map to single English words, for example "Grußformel" to
			// "Closing" and "Unterschrift" to "Signature".
			styleNames.method_17("Titel", "Title");
			styleNames.method_17("Grußformel", "Closing");
			styleNames.method_17("Unterschrift", "Signature");
			// The hyphenated German compound "Absatz-Standardschriftart" maps to the three-word
			// English name "Default Paragraph Font".
			styleNames.method_17("Absatz-Standardschriftart", "Default Paragraph Font");
			styleNames.method_17("Textkörper", "Body Text");
			styleNames.method_17("Textkörper-Zeileneinzug", "Body Text Indent");
			// "Listenfortsetzung" continues the list family with levels 1 to 5. As with the other
			// list names, level 1 has no number on either side.
			styleNames.method_17("Listenfortsetzung", "List Continue");
			styleNames.method_17("Listenfortsetzung 2", "List Continue 2");
			styleNames.method_17("Listenfortsetzung 3", "List Continue 3");
			styleNames.method_17("Listenfortsetzung 4", "List Continue 4");
			styleNames.method_17("Listenfortsetzung 5", "List Continue 5");
			// Message header, subtitle, salutation and date are single German words mapped to
			// English names of one or two words.
			styleNames.method_17("Nachrichtenkopf", "Message Header");
			styleNames.method_17("Untertitel", "Subtitle");
			styleNames.method_17("Anrede", "Salutation");
			styleNames.method_17("Datum", "Date");
			// The first-line indent names use "Erstzeileneinzug" as their stem, with level 2
			// marked only by the trailing " 2" on both sides.
			styleNames.method_17("Textkörper-Erstzeileneinzug", "Body Text First Indent");
			styleNames.method_17("Textkörper-Erstzeileneinzug 2", "Body Text First Indent 2");
			// The German literal contains both a slash and a hyphen inside one word,
			// "Fuß/-Endnotenüberschrift". The English side is only "Note Heading".
			styleNames.method_17("Fuß/-Endnotenüberschrift", "Note Heading");
			styleNames.method_17("Textkörper 2", "Body Text 2");
			styleNames.method_17("Textkörper 3", "Body Text 3");
			styleNames.method_17("Textkörper-Einzug 2", "Body Text Indent 2");
			styleNames.method_17("Textkörper-Einzug 3", "Body Text Indent 3");
			styleNames.method_17("Blocktext", "Block Text");
			// "Hyperlink" is the same on both sides. Its visited form is written without a space
			// on both sides, "BesuchterHyperlink" and "FollowedHyperlink", unlike most English
			// names in this method.
			styleNames.method_17("Hyperlink", "Hyperlink");
			styleNames.method_17("BesuchterHyperlink", "FollowedHyperlink");
			styleNames.method_17("Fett", "Strong");
			styleNames.method_17("Hervorhebung", "Emphasis");
			styleNames.method_17("Dokumentstruktur", "Document Map");
			styleNames.method_17("Nur Text", "Plain Text");
			// Letter case is kept as written. "E-Mail-Signatur" maps to "E-mail Signature" with a
			// lowercase m, and the two form-boundary names below start with a lowercase "z-" on
			// both sides.
			styleNames.method_17("E-Mail-Signatur", "E-mail Signature");
			styleNames.method_17("z-Formularbeginn", "z-Top of Form");
			styleNames.method_17("z-Formularende", "z-Bottom of Form");
			styleNames.method_17("Standard (Web)", "Normal (Web)");
			styleNames.method_17("HTML Akronym", "HTML Acronym");
			styleNames.method_17("HTML Adresse", "HTML Address");
			styleNames.method_17("HTML Zitat", "HTML Cite");
			styleNames.method_17("HTML Code", "HTML Code");
			styleNames.method_17("HTML Definition", "HTML Definition");
			styleNames.method_17("HTML Tastatur", "HTML Keyboard");
			styleNames.method_17("HTML Vorformatiert", "HTML Preformatted");
			styleNames.method_17("HTML Beispiel", "HTML Sample");
			styleNames.method_17("HTML Schreibmaschine", "HTML Typewriter");
			styleNames.method_17("HTML Variable", "HTML Variable");
			// Word order flips here: "Normale Tabelle" becomes "Table Normal", with the adjective
			// moving from first to last.
			styleNames.method_17("Normale Tabelle", "Table Normal");
			styleNames.method_17("Kommentarthema", "Comment Subject");
			// The list-outline names that follow are made partly of symbols. "1 / a / i" and "1 /
			// 1.1 / 1.1.1" are identical on both sides, spaces around each slash included, while
			// "Artikel / Abschnitt" maps to "Article / Section".
			styleNames.method_17("Keine Liste", "No List");
			styleNames.method_17("1 / a / i", "1 / a / i");
			styleNames.method_17("1 / 1.1 / 1.1.1", "1 / 1.1 / 1.1.1");
			styleNames.method_17("Artikel / Abschnitt", "Article / Section");
			styleNames.method_17("Tabelle Einfach 1", "Table Simple 1");
			styleNames.method_17("Tabelle Einfach 2", "Table Simple 2");
			styleNames.method_17("Tabelle Einfach 3", "Table Simple 3");
			styleNames.method_17("Tabelle Klassisch 1", "Table Classic 1");
			styleNames.method_17("Tabelle Klassisch 2", "Table Classic 2");
			styleNames.method_17("Tabelle Klassisch 3", "Table Classic 3");
			styleNames.method_17("Tabelle Klassisch 4", "Table Classic 4");
			styleNames.method_17("Tabelle Farbig 1", "Table Colorful 1");
			styleNames.method_17("Tabelle Farbig 2", "Table Colorful 2");
			styleNames.method_17("Tabelle Farbig 3", "Table Colorful 3");
			styleNames.method_17("Tabelle Spalten 1", "Table Columns 1");
			styleNames.method_17("Tabelle Spalten 2", "Table Columns 2");
			styleNames.method_17("Tabelle Spalten 3", "Table Columns 3");
			styleNames.method_17("Tabelle Spalten 4", "Table Columns 4");
			styleNames.method_17("Tabelle Spalten 5", "Table Columns 5");
			styleNames.method_17("Tabelle Raster 1", "Table Grid 1");
			styleNames.method_17("Tabelle Raster 2", "Table Grid 2");
			styleNames.method_17("Tabelle Raster 3", "Table Grid 3");
			styleNames.method_17("Tabelle Raster 4", "Table Grid 4");
			styleNames.method_17("Tabelle Raster 5", "Table Grid 5");
			styleNames.method_17("Tabelle Raster 6", "Table Grid 6");
			styleNames.method_17("Tabelle Raster 7", "Table Grid 7");
			styleNames.method_17("Tabelle Raster 8", "Table Grid 8");
			styleNames.method_17("Tabelle Liste 1", "Table List 1");
			styleNames.method_17("Tabelle Liste 2", "Table List 2");
			styleNames.method_17("Tabelle Liste 3", "Table List 3");
			styleNames.method_17("Tabelle Liste 4", "Table List 4");
			styleNames.method_17("Tabelle Liste 5", "Table List 5");
			styleNames.method_17("Tabelle Liste 6", "Table List 6");
			styleNames.method_17("Tabelle Liste 7", "Table List 7");
			styleNames.method_17("Tabelle Liste 8", "Table List 8");
			// "3D-Effekt" is singular and capitalized in German, while the English side is the
			// lowercase plural "3D effects".
			styleNames.method_17("Tabelle 3D-Effekt 1", "Table 3D effects 1");
			styleNames.method_17("Tabelle 3D-Effekt 2", "Table 3D effects 2");
			styleNames.method_17("Tabelle 3D-Effekt 3", "Table 3D effects 3");
			styleNames.method_17("Tabelle Aktuell", "Table Contemporary");
			styleNames.method_17("Tabelle Elegant", "Table Elegant");
			styleNames.method_17("Tabelle Professionell", "Table Professional");
			styleNames.method_17("Tabelle Spezial 1", "Table Subtle 1");
			styleNames.method_17("Tabelle Spezial 2", "Table Subtle 2");
			styleNames.method_17("Tabelle Web 1", "Table Web 1");
			styleNames.method_17("Tabelle Web 2", "Table Web 2");
			styleNames.method_17("Tabelle Web 3", "Table Web 3");
			styleNames.method_17("Sprechblasentext", "Balloon Text");
			styleNames.method_17("Tabellenraster", "Table Grid");
			styleNames.method_17("Tabellendesign", "Table Theme");
			styleNames.method_17("Platzhaltertext", "Placeholder Text");
			styleNames.method_17("Kein Leerraum", "No Spacing");
			styleNames.method_17("Helle Schattierung", "Light Shading");
			styleNames.method_17("Helle Liste", "Light List");
			styleNames.method_17("Helles Raster", "Light Grid");
			styleNames.method_17("Mittlere Schattierung 1", "Medium Shading 1");
			styleNames.method_17("Mittlere Schattierung 2", "Medium Shading 2");
			styleNames.method_17("Mittlere Liste 1", "Medium List 1");
			styleNames.method_17("Mittlere Liste 2", "Medium List 2");
			styleNames.method_17("Mittleres Raster 1", "Medium Grid 1");
			styleNames.method_17("Mittleres Raster 2", "Medium Grid 2");
			styleNames.method_17("Mittleres Raster 3", "Medium Grid 3");
			styleNames.method_17("Dunkle Liste", "Dark List");
			styleNames.method_17("Farbige Schattierung", "Colorful Shading");
			styleNames.method_17("Farbige Liste", "Colorful List");
			styleNames.method_17("Farbiges Raster", "Colorful Grid");
			// The accent 1 versions of those fourteen names start here. Each gets " - Akzent 1"
			// and " - Accent 1", with an ASCII hyphen and single spaces on both sides. For
			// example, "Helles Raster - Akzent 1" is sent with "Light Grid - Accent 1".
			styleNames.method_17("Helle Schattierung - Akzent 1", "Light Shading - Accent 1");
			styleNames.method_17("Helle Liste - Akzent 1", "Light List - Accent 1");
			styleNames.method_17("Helles Raster - Akzent 1", "Light Grid - Accent 1");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 1", "Medium Shading 1 - Accent 1");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 1", "Medium Shading 2 - Accent 1");
			styleNames.method_17("Mittlere Liste 1 - Akzent 1", "Medium List 1 - Accent 1");
			// Four names without an accent suffix, for revision, list paragraph, quote and intense
			// quote, sit between "Medium List 1 - Accent 1" and "Medium List 2 - Accent 1". The
			// accent 1 group is split around them.
			styleNames.method_17("Überarbeitung", "Revision");
			styleNames.method_17("Listenabsatz", "List Paragraph");
			styleNames.method_17("Zitat", "Quote");
			styleNames.method_17("Intensives Zitat", "Intense Quote");
			styleNames.method_17("Mittlere Liste 2 - Akzent 1", "Medium List 2 - Accent 1");
			styleNames.method_17("Mittleres Raster 1 - Akzent 1", "Medium Grid 1 - Accent 1");
			styleNames.method_17("Mittleres Raster 2 - Akzent 1", "Medium Grid 2 - Accent 1");
			styleNames.method_17("Mittleres Raster 3 - Akzent 1", "Medium Grid 3 - Accent 1");
			styleNames.method_17("Dunkle Liste - Akzent 1", "Dark List - Accent 1");
			styleNames.method_17("Farbige Schattierung - Akzent 1", "Colorful Shading - Accent 1");
			styleNames.method_17("Farbige Liste - Akzent 1", "Colorful List - Accent 1");
			styleNames.method_17("Farbiges Raster - Akzent 1", "Colorful Grid - Accent 1");
			styleNames.method_17("Helle Schattierung - Akzent 2", "Light Shading - Accent 2");
			styleNames.method_17("Helle Liste - Akzent 2", "Light List - Accent 2");
			styleNames.method_17("Helles Raster - Akzent 2", "Light Grid - Accent 2");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 2", "Medium Shading 1 - Accent 2");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 2", "Medium Shading 2 - Accent 2");
			styleNames.method_17("Mittlere Liste 1 - Akzent 2", "Medium List 1 - Accent 2");
			styleNames.method_17("Mittlere Liste 2 - Akzent 2", "Medium List 2 - Accent 2");
			styleNames.method_17("Mittleres Raster 1 - Akzent 2", "Medium Grid 1 - Accent 2");
			styleNames.method_17("Mittleres Raster 2 - Akzent 2", "Medium Grid 2 - Accent 2");
			styleNames.method_17("Mittleres Raster 3 - Akzent 2", "Medium Grid 3 - Accent 2");
			styleNames.method_17("Dunkle Liste - Akzent 2", "Dark List - Accent 2");
			styleNames.method_17("Farbige Schattierung - Akzent 2", "Colorful Shading - Accent 2");
			styleNames.method_17("Farbige Liste - Akzent 2", "Colorful List - Accent 2");
			styleNames.method_17("Farbiges Raster - Akzent 2", "Colorful Grid - Accent 2");
			styleNames.method_17("Helle Schattierung - Akzent 3", "Light Shading - Accent 3");
			styleNames.method_17("Helle Liste - Akzent 3", "Light List - Accent 3");
			styleNames.method_17("Helles Raster - Akzent 3", "Light Grid - Accent 3");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 3", "Medium Shading 1 - Accent 3");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 3", "Medium Shading 2 - Accent 3");
			styleNames.method_17("Mittlere Liste 1 - Akzent 3", "Medium List 1 - Accent 3");
			styleNames.method_17("Mittlere Liste 2 - Akzent 3", "Medium List 2 - Accent 3");
			styleNames.method_17("Mittleres Raster 1 - Akzent 3", "Medium Grid 1 - Accent 3");
			styleNames.method_17("Mittleres Raster 2 - Akzent 3", "Medium Grid 2 - Accent 3");
			styleNames.method_17("Mittleres Raster 3 - Akzent 3", "Medium Grid 3 - Accent 3");
			styleNames.method_17("Dunkle Liste - Akzent 3", "Dark List - Accent 3");
			styleNames.method_17("Farbige Schattierung - Akzent 3", "Colorful Shading - Accent 3");
			styleNames.method_17("Farbige Liste - Akzent 3", "Colorful List - Accent 3");
			styleNames.method_17("Farbiges Raster - Akzent 3", "Colorful Grid - Accent 3");
			styleNames.method_17("Helle Schattierung - Akzent 4", "Light Shading - Accent 4");
			styleNames.method_17("Helle Liste - Akzent 4", "Light List - Accent 4");
			styleNames.method_17("Helles Raster - Akzent 4", "Light Grid - Accent 4");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 4", "Medium Shading 1 - Accent 4");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 4", "Medium Shading 2 - Accent 4");
			styleNames.method_17("Mittlere Liste 1 - Akzent 4", "Medium List 1 - Accent 4");
			styleNames.method_17("Mittlere Liste 2 - Akzent 4", "Medium List 2 - Accent 4");
			styleNames.method_17("Mittleres Raster 1 - Akzent 4", "Medium Grid 1 - Accent 4");
			styleNames.method_17("Mittleres Raster 2 - Akzent 4", "Medium Grid 2 - Accent 4");
			styleNames.method_17("Mittleres Raster 3 - Akzent 4", "Medium Grid 3 - Accent 4");
			styleNames.method_17("Dunkle Liste - Akzent 4", "Dark List - Accent 4");
			styleNames.method_17("Farbige Schattierung - Akzent 4", "Colorful Shading - Accent 4");
			styleNames.method_17("Farbige Liste - Akzent 4", "Colorful List - Accent 4");
			styleNames.method_17("Farbiges Raster - Akzent 4", "Colorful Grid - Accent 4");
			styleNames.method_17("Helle Schattierung - Akzent 5", "Light Shading - Accent 5");
			styleNames.method_17("Helle Liste - Akzent 5", "Light List - Accent 5");
			styleNames.method_17("Helles Raster - Akzent 5", "Light Grid - Accent 5");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 5", "Medium Shading 1 - Accent 5");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 5", "Medium Shading 2 - Accent 5");
			styleNames.method_17("Mittlere Liste 1 - Akzent 5", "Medium List 1 - Accent 5");
			styleNames.method_17("Mittlere Liste 2 - Akzent 5", "Medium List 2 - Accent 5");
			styleNames.method_17("Mittleres Raster 1 - Akzent 5", "Medium Grid 1 - Accent 5");
			styleNames.method_17("Mittleres Raster 2 - Akzent 5", "Medium Grid 2 - Accent 5");
			styleNames.method_17("Mittleres Raster 3 - Akzent 5", "Medium Grid 3 - Accent 5");
			styleNames.method_17("Dunkle Liste - Akzent 5", "Dark List - Accent 5");
			styleNames.method_17("Farbige Schattierung - Akzent 5", "Colorful Shading - Accent 5");
			styleNames.method_17("Farbige Liste - Akzent 5", "Colorful List - Accent 5");
			styleNames.method_17("Farbiges Raster - Akzent 5", "Colorful Grid - Accent 5");
			styleNames.method_17("Helle Schattierung - Akzent 6", "Light Shading - Accent 6");
			styleNames.method_17("Helle Liste - Akzent 6", "Light List - Accent 6");
			styleNames.method_17("Helles Raster - Akzent 6", "Light Grid - Accent 6");
			styleNames.method_17("Mittlere Schattierung 1 - Akzent 6", "Medium Shading 1 - Accent 6");
			styleNames.method_17("Mittlere Schattierung 2 - Akzent 6", "Medium Shading 2 - Accent 6");
			styleNames.method_17("Mittlere Liste 1 - Akzent 6", "Medium List 1 - Accent 6");
			styleNames.method_17("Mittlere Liste 2 - Akzent 6", "Medium List 2 - Accent 6");
			styleNames.method_17("Mittleres Raster 1 - Akzent 6", "Medium Grid 1 - Accent 6");
			styleNames.method_17("Mittleres Raster 2 - Akzent 6", "Medium Grid 2 - Accent 6");
			styleNames.method_17("Mittleres Raster 3 - Akzent 6", "Medium Grid 3 - Accent 6");
			styleNames.method_17("Dunkle Liste - Akzent 6", "Dark List - Accent 6");
			styleNames.method_17("Farbige Schattierung - Akzent 6", "Colorful Shading - Accent 6");
			styleNames.method_17("Farbige Liste - Akzent 6", "Colorful List - Accent 6");
			styleNames.method_17("Farbiges Raster - Akzent 6", "Colorful Grid - Accent 6");
			// Paired emphasis and reference names use "Schwache/Schwacher" for "Subtle" and
			// "Intensive/Intensiver" for "Intense". The German ending again follows the noun.
			styleNames.method_17("Schwache Hervorhebung", "Subtle Emphasis");
			styleNames.method_17("Intensive Hervorhebung", "Intense Emphasis");
			styleNames.method_17("Schwacher Verweis", "Subtle Reference");
			styleNames.method_17("Intensiver Verweis", "Intense Reference");
			// Book title, bibliography and the table-of-contents heading follow as separate pairs,
			// and none of them takes a number or accent suffix.
			styleNames.method_17("Buchtitel", "Book Title");
			styleNames.method_17("Literaturverzeichnis", "Bibliography");
			styleNames.method_17("Inhaltsverzeichnisüberschrift", "TOC Heading");
			styleNames.method_17("Einfache Tabelle 1", "Plain Table 1");
			styleNames.method_17("Einfache Tabelle 2", "Plain Table 2");
			styleNames.method_17("Einfache Tabelle 3", "Plain Table 3");
			styleNames.method_17("Einfache Tabelle 4", "Plain Table 4");
			styleNames.method_17("Einfache Tabelle 5", "Plain Table 5");
			// This longer German phrase, "Tabelle mit hellem Gitternetz", maps to the three-word
			// "Table Grid Light".
			styleNames.method_17("Tabelle mit hellem Gitternetz", "Table Grid Light");
			// The newer grid tables run from 1 to 7. Only numbers 1, 5, 6 and 7 carry a
			// descriptive word: "hell", "dunkel" and "farbig" map to "Light", "Dark" and
			// "Colorful".
			styleNames.method_17("Gitternetztabelle 1 hell", "Grid Table 1 Light");
			styleNames.method_17("Gitternetztabelle 2", "Grid Table 2");
			styleNames.method_17("Gitternetztabelle 3", "Grid Table 3");
			styleNames.method_17("Gitternetztabelle 4", "Grid Table 4");
			styleNames.method_17("Gitternetztabelle 5 dunkel", "Grid Table 5 Dark");
			styleNames.method_17("Gitternetztabelle 6 farbig", "Grid Table 6 Colorful");
			styleNames.method_17("Gitternetztabelle 7 farbig", "Grid Table 7 Colorful");
			// In the grid table accent entries, the German side uses an en dash before "Akzent",
			// while the English side uses an ASCII hyphen. German entries containing "hell" or
			// "dunkel" have two spaces before the dash, and the others have one. Because the
			// literals are passed verbatim, typing a plain hyphen or a single space when editing
			// produces a different German string.
			styleNames.method_17("Gitternetztabelle 1 hell  – Akzent 1", "Grid Table 1 Light - Accent 1");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 1", "Grid Table 2 - Accent 1");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 1", "Grid Table 3 - Accent 1");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 1", "Grid Table 4 - Accent 1");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 1", "Grid Table 5 Dark - Accent 1");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 1", "Grid Table 6 Colorful - Accent 1");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 1", "Grid Table 7 Colorful - Accent 1");
			// This entry differs from the other "hell" accent entries in this block and in the
			// list-table block. It uses a single space and an ASCII hyphen, "hell - Akzent 2",
			// while its English side has the same form as its neighbours. Edit such rows one by
			// one rather than by pattern replacement.
			styleNames.method_17("Gitternetztabelle 1 hell - Akzent 2", "Grid Table 1 Light - Accent 2");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 2", "Grid Table 2 - Accent 2");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 2", "Grid Table 3 - Accent 2");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 2", "Grid Table 4 - Accent 2");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 2", "Grid Table 5 Dark - Accent 2");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 2", "Grid Table 6 Colorful - Accent 2");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 2", "Grid Table 7 Colorful - Accent 2");
			// Accents 3 to 6 follow in blocks of seven, each ordered from grid table 1 to 7 with
			// the same dash and spacing pattern described above.
			styleNames.method_17("Gitternetztabelle 1 hell  – Akzent 3", "Grid Table 1 Light - Accent 3");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 3", "Grid Table 2 - Accent 3");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 3", "Grid Table 3 - Accent 3");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 3", "Grid Table 4 - Accent 3");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 3", "Grid Table 5 Dark - Accent 3");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 3", "Grid Table 6 Colorful - Accent 3");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 3", "Grid Table 7 Colorful - Accent 3");
			styleNames.method_17("Gitternetztabelle 1 hell  – Akzent 4", "Grid Table 1 Light - Accent 4");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 4", "Grid Table 2 - Accent 4");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 4", "Grid Table 3 - Accent 4");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 4", "Grid Table 4 - Accent 4");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 4", "Grid Table 5 Dark - Accent 4");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 4", "Grid Table 6 Colorful - Accent 4");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 4", "Grid Table 7 Colorful - Accent 4");
			styleNames.method_17("Gitternetztabelle 1 hell  – Akzent 5", "Grid Table 1 Light - Accent 5");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 5", "Grid Table 2 - Accent 5");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 5", "Grid Table 3 - Accent 5");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 5", "Grid Table 4 - Accent 5");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 5", "Grid Table 5 Dark - Accent 5");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 5", "Grid Table 6 Colorful - Accent 5");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 5", "Grid Table 7 Colorful - Accent 5");
			styleNames.method_17("Gitternetztabelle 1 hell  – Akzent 6", "Grid Table 1 Light - Accent 6");
			styleNames.method_17("Gitternetztabelle 2 – Akzent 6", "Grid Table 2 - Accent 6");
			styleNames.method_17("Gitternetztabelle 3 – Akzent 6", "Grid Table 3 - Accent 6");
			styleNames.method_17("Gitternetztabelle 4 – Akzent 6", "Grid Table 4 - Accent 6");
			styleNames.method_17("Gitternetztabelle 5 dunkel  – Akzent 6", "Grid Table 5 Dark - Accent 6");
			styleNames.method_17("Gitternetztabelle 6 farbig – Akzent 6", "Grid Table 6 Colorful - Accent 6");
			styleNames.method_17("Gitternetztabelle 7 farbig – Akzent 6", "Grid Table 7 Colorful - Accent 6");
			// The list tables mirror the grid tables: "Listentabelle" maps to "List Table", with
			// the same numbers 1 to 7 and the same "hell", "dunkel" and "farbig" suffixes. Seven
			// unsuffixed entries come first.
			styleNames.method_17("Listentabelle 1 hell", "List Table 1 Light");
			styleNames.method_17("Listentabelle 2", "List Table 2");
			styleNames.method_17("Listentabelle 3", "List Table 3");
			styleNames.method_17("Listentabelle 4", "List Table 4");
			styleNames.method_17("Listentabelle 5 dunkel", "List Table 5 Dark");
			styleNames.method_17("Listentabelle 6 farbig", "List Table 6 Colorful");
			styleNames.method_17("Listentabelle 7 farbig", "List Table 7 Colorful");
			styleNames.method_17("Listentabelle 1 hell  – Akzent 1", "List Table 1 Light - Accent 1");
			styleNames.method_17("Listentabelle 2 – Akzent 1", "List Table 2 - Accent 1");
			styleNames.method_17("Listentabelle 3 – Akzent 1", "List Table 3 - Accent 1");
			styleNames.method_17("Listentabelle 4 – Akzent 1", "List Table 4 - Accent 1");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 1", "List Table 5 Dark - Accent 1");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 1", "List Table 6 Colorful - Accent 1");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 1", "List Table 7 Colorful - Accent 1");
			styleNames.method_17("Listentabelle 1 hell  – Akzent 2", "List Table 1 Light - Accent 2");
			styleNames.method_17("Listentabelle 2 – Akzent 2", "List Table 2 - Accent 2");
			styleNames.method_17("Listentabelle 3 – Akzent 2", "List Table 3 - Accent 2");
			styleNames.method_17("Listentabelle 4 – Akzent 2", "List Table 4 - Accent 2");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 2", "List Table 5 Dark - Accent 2");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 2", "List Table 6 Colorful - Accent 2");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 2", "List Table 7 Colorful - Accent 2");
			styleNames.method_17("Listentabelle 1 hell  – Akzent 3", "List Table 1 Light - Accent 3");
			styleNames.method_17("Listentabelle 2 – Akzent 3", "List Table 2 - Accent 3");
			styleNames.method_17("Listentabelle 3 – Akzent 3", "List Table 3 - Accent 3");
			styleNames.method_17("Listentabelle 4 – Akzent 3", "List Table 4 - Accent 3");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 3", "List Table 5 Dark - Accent 3");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 3", "List Table 6 Colorful - Accent 3");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 3", "List Table 7 Colorful - Accent 3");
			styleNames.method_17("Listentabelle 1 hell  – Akzent 4", "List Table 1 Light - Accent 4");
			styleNames.method_17("Listentabelle 2 – Akzent 4", "List Table 2 - Accent 4");
			styleNames.method_17("Listentabelle 3 – Akzent 4", "List Table 3 - Accent 4");
			styleNames.method_17("Listentabelle 4 – Akzent 4", "List Table 4 - Accent 4");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 4", "List Table 5 Dark - Accent 4");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 4", "List Table 6 Colorful - Accent 4");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 4", "List Table 7 Colorful - Accent 4");
			styleNames.method_17("Listentabelle 1 hell  – Akzent 5", "List Table 1 Light - Accent 5");
			styleNames.method_17("Listentabelle 2 – Akzent 5", "List Table 2 - Accent 5");
			styleNames.method_17("Listentabelle 3 – Akzent 5", "List Table 3 - Accent 5");
			styleNames.method_17("Listentabelle 4 – Akzent 5", "List Table 4 - Accent 5");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 5", "List Table 5 Dark - Accent 5");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 5", "List Table 6 Colorful - Accent 5");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 5", "List Table 7 Colorful - Accent 5");
			// The accent 6 block closes the method. Its last call pairs "Listentabelle 7 farbig –
			// Akzent 6" with "List Table 7 Colorful - Accent 6", and nothing runs after it.
			styleNames.method_17("Listentabelle 1 hell  – Akzent 6", "List Table 1 Light - Accent 6");
			styleNames.method_17("Listentabelle 2 – Akzent 6", "List Table 2 - Accent 6");
			styleNames.method_17("Listentabelle 3 – Akzent 6", "List Table 3 - Accent 6");
			styleNames.method_17("Listentabelle 4 – Akzent 6", "List Table 4 - Accent 6");
			styleNames.method_17("Listentabelle 5 dunkel  – Akzent 6", "List Table 5 Dark - Accent 6");
			styleNames.method_17("Listentabelle 6 farbig – Akzent 6", "List Table 6 Colorful - Accent 6");
			styleNames.method_17("Listentabelle 7 farbig – Akzent 6", "List Table 7 Colorful - Accent 6");
		}
	}
}
