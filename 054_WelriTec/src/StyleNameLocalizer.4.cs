/*
 * Fills the class's shared static styleNames collection with pairs that map Portuguese style names
 * to English ones, one Add call per pair with the Portuguese text first and the English text
 * second. RegisterStyleNames4 takes no input, returns nothing and has no branches or loops, so its
 * only effect is the 371 Add calls it makes on that collection, in source order, each time it
 * runs. Whole names are mapped as units rather than word by word, because the same Portuguese word
 * maps to different English words depending on the name it sits in.
 */
using System;

internal static partial class StyleNameLocalizer
{
	/// <summary>
	/// Runs 371 Add calls straight through, from the Normal entry to the last List Table accent
	/// entry. Its effect on styleNames depends on what that collection does with each pair and with
	/// keys it already holds. Each key below is written exactly once in this method, including
	/// accents, abbreviations and letter case.
	/// </summary>
	private static void RegisterStyleNames4()
	{
		// Some pairs have identical text on both sides, as here and for Hyperlink and Normal
		// (Web). They are still added explicitly, so a lookup of these names finds an entry like
		// every other name rather than needing a separate fallback.
		styleNames.Add("Normal", "Normal");
		// The nine heading entries keep the trailing digit in place, so "Título 3" maps to
		// "Heading 3". Bare "Título" without a digit is a separate key further down that maps to
		// "Title", not to a heading.
		styleNames.Add("Título 1", "Heading 1");
		styleNames.Add("Título 2", "Heading 2");
		styleNames.Add("Título 3", "Heading 3");
		styleNames.Add("Título 4", "Heading 4");
		styleNames.Add("Título 5", "Heading 5");
		styleNames.Add("Título 6", "Heading 6");
		styleNames.Add("Título 7", "Heading 7");
		styleNames.Add("Título 8", "Heading 8");
		styleNames.Add("Título 9", "Heading 9");
		// "Remissivo N" maps to "Index N" for N from 1 to 9. The same English word "Index" appears
		// only here and in the Index Heading entry, while other names containing "Índice" map to
		// Table of Figures or Table of Authorities.
		styleNames.Add("Remissivo 1", "Index 1");
		styleNames.Add("Remissivo 2", "Index 2");
		styleNames.Add("Remissivo 3", "Index 3");
		styleNames.Add("Remissivo 4", "Index 4");
		styleNames.Add("Remissivo 5", "Index 5");
		styleNames.Add("Remissivo 6", "Index 6");
		styleNames.Add("Remissivo 7", "Index 7");
		styleNames.Add("Remissivo 8", "Index 8");
		styleNames.Add("Remissivo 9", "Index 9");
		// "Sumário N" maps to "TOC N" for N from 1 to 9. The English side uses the abbreviation,
		// so "Sumário 4" becomes "TOC 4", not a spelled-out form.
		styleNames.Add("Sumário 1", "TOC 1");
		styleNames.Add("Sumário 2", "TOC 2");
		styleNames.Add("Sumário 3", "TOC 3");
		styleNames.Add("Sumário 4", "TOC 4");
		styleNames.Add("Sumário 5", "TOC 5");
		styleNames.Add("Sumário 6", "TOC 6");
		styleNames.Add("Sumário 7", "TOC 7");
		styleNames.Add("Sumário 8", "TOC 8");
		styleNames.Add("Sumário 9", "TOC 9");
		styleNames.Add("Recuo normal", "Normal Indent");
		// Portuguese names of the form "Texto de X" come out as "X Text" in English, the noun
		// order flipped. Here "Texto de nota de rodapé" gives "Footnote Text".
		styleNames.Add("Texto de nota de rodapé", "Footnote Text");
		styleNames.Add("Texto de comentário", "Comment Text");
		// "Cabeçalho" alone maps to "Header". Longer keys that begin with it map to other English
		// names, such as Message Header and TOC Heading, which is why each full string has its own
		// entry.
		styleNames.Add("Cabeçalho", "Header");
		styleNames.Add("Rodapé", "Footer");
		// The Portuguese word "índice" sits inside three different keys here and nearby, mapping
		// to Index Heading, Table of Figures and Table of Authorities. Only the full key decides
		// the English result.
		styleNames.Add("Título de índice remissivo", "Index Heading");
		styleNames.Add("Legenda", "Caption");
		styleNames.Add("Índice de ilustrações", "Table of Figures");
		styleNames.Add("Destinatário", "Envelope Address");
		styleNames.Add("Remetente", "Envelope Return");
		// The Portuguese side keeps the abbreviation "Ref." with its period, while the English
		// side spells out "Reference". A lookup with "Referência" spelled out would not match this
		// key.
		styleNames.Add("Ref. de nota de rodapé", "Footnote Reference");
		styleNames.Add("Ref. de comentário", "Comment Reference");
		styleNames.Add("Número de linha", "Line Number");
		styleNames.Add("Número de página", "Page Number");
		styleNames.Add("Ref. de nota de fim", "Endnote Reference");
		styleNames.Add("Texto de nota de fim", "Endnote Text");
		styleNames.Add("Índice de autoridades", "Table of Authorities");
		styleNames.Add("Texto de macro", "Macro Text");
		styleNames.Add("Título de índice de autoridades", "TOA Heading");
		// "Lista" alone maps to "List". The bullet and numbered list keys that follow leave out
		// the word "Lista" entirely, yet map to English names that start with "List".
		styleNames.Add("Lista", "List");
		styleNames.Add("Com marcadores", "List Bullet");
		styleNames.Add("Numerada", "List Number");
		styleNames.Add("Lista 2", "List 2");
		styleNames.Add("Lista 3", "List 3");
		styleNames.Add("Lista 4", "List 4");
		styleNames.Add("Lista 5", "List 5");
		// The numbered variants 2 to 5 of the bullet and numbered lists append the digit on both
		// sides, so "Com marcadores 3" gives "List Bullet 3" and "Numerada 5" gives "List Number
		// 5".
		styleNames.Add("Com marcadores 2", "List Bullet 2");
		styleNames.Add("Com marcadores 3", "List Bullet 3");
		styleNames.Add("Com marcadores 4", "List Bullet 4");
		styleNames.Add("Com marcadores 5", "List Bullet 5");
		styleNames.Add("Numerada 2", "List Number 2");
		styleNames.Add("Numerada 3", "List Number 3");
		styleNames.Add("Numerada 4", "List Number 4");
		styleNames.Add("Numerada 5", "List Number 5");
		// Plain "Título" maps to "Title", while "Título 1" to "Título 9" above map to headings. So
		// the presence of a trailing digit changes the English name.
		styleNames.Add("Título", "Title");
		styleNames.Add("Encerramento", "Closing");
		styleNames.Add("Assinatura", "Signature");
		// The key keeps the abbreviated form "parág." with its period. It must be matched exactly,
		// because nothing here expands or normalizes abbreviations.
		styleNames.Add("Fonte parág. padrão", "Default Paragraph Font");
		styleNames.Add("Corpo de texto", "Body Text");
		styleNames.Add("Recuo de corpo de texto", "Body Text Indent");
		// "Lista de continuação" and its numbered forms 2 to 5 map to the List Continue family.
		// The digit stays at the end on both sides.
		styleNames.Add("Lista de continuação", "List Continue");
		styleNames.Add("Lista de continuação 2", "List Continue 2");
		styleNames.Add("Lista de continuação 3", "List Continue 3");
		styleNames.Add("Lista de continuação 4", "List Continue 4");
		styleNames.Add("Lista de continuação 5", "List Continue 5");
		// This key begins with the same word as the Header entry but maps to "Message Header".
		// Each is a distinct key, so neither shadows the other.
		styleNames.Add("Cabeçalho da mensagem", "Message Header");
		styleNames.Add("Subtítulo", "Subtitle");
		styleNames.Add("Saudação", "Salutation");
		styleNames.Add("Data", "Date");
		// The "first indent" name reverses the word order: "Primeiro recuo de corpo de texto"
		// gives "Body Text First Indent". Its numbered form adds " 2" on both sides.
		styleNames.Add("Primeiro recuo de corpo de texto", "Body Text First Indent");
		styleNames.Add("Primeiro recuo de corpo de texto 2", "Body Text First Indent 2");
		styleNames.Add("Título da nota", "Note Heading");
		styleNames.Add("Corpo de texto 2", "Body Text 2");
		styleNames.Add("Corpo de texto 3", "Body Text 3");
		styleNames.Add("Recuo de corpo de texto 2", "Body Text Indent 2");
		styleNames.Add("Recuo de corpo de texto 3", "Body Text Indent 3");
		styleNames.Add("Texto em bloco", "Block Text");
		styleNames.Add("Hyperlink", "Hyperlink");
		// The Portuguese key is written as one word with no space, "HiperlinkVisitado", and the
		// English side likewise has no space. Either would fail to match if spaces were added.
		styleNames.Add("HiperlinkVisitado", "FollowedHyperlink");
		styleNames.Add("Forte", "Strong");
		// On its own, "Ênfase" maps to "Emphasis". The same word inside the later " - Ênfase N"
		// suffixes maps to "Accent N" instead, which is one reason a word-by-word translation
		// would give wrong results.
		styleNames.Add("Ênfase", "Emphasis");
		styleNames.Add("Mapa do Documento", "Document Map");
		styleNames.Add("Texto sem Formatação", "Plain Text");
		// The English side spells "E-mail" with a hyphen, while the Portuguese key has "Email"
		// without one.
		styleNames.Add("Assinatura de Email", "E-mail Signature");
		// The top-of-form key carries "-z" after "superior", while the bottom-of-form key below
		// has no "z" at all. The English values both begin with "z-". Each string must be kept
		// exactly as written for lookups to match.
		styleNames.Add("Parte superior-z do formulário", "z-Top of Form");
		styleNames.Add("Parte inferior do formulário", "z-Bottom of Form");
		styleNames.Add("Normal (Web)", "Normal (Web)");
		// The HTML names put "HTML" last in Portuguese and first in English. For example, "Código
		// HTML" maps to "HTML Code". The ten entries from here through "Variável HTML" follow that
		// pattern.
		styleNames.Add("Acrônimo HTML", "HTML Acronym");
		styleNames.Add("Endereço HTML", "HTML Address");
		styleNames.Add("Citação HTML", "HTML Cite");
		styleNames.Add("Código HTML", "HTML Code");
		styleNames.Add("Definição HTML", "HTML Definition");
		styleNames.Add("Teclado HTML", "HTML Keyboard");
		styleNames.Add("Pré-formatação HTML", "HTML Preformatted");
		styleNames.Add("Exemplo HTML", "HTML Sample");
		styleNames.Add("Máquina de escrever HTML", "HTML Typewriter");
		styleNames.Add("Variável HTML", "HTML Variable");
		styleNames.Add("Tabela normal", "Table Normal");
		styleNames.Add("Assunto do comentário", "Comment Subject");
		styleNames.Add("Sem lista", "No List");
		// These keys are list-numbering patterns made of digits, letters, slashes and dots rather
		// than words. They map to themselves, while "Artigo / seção" below translates its words
		// but keeps the " / " separator.
		styleNames.Add("1 / a / i", "1 / a / i");
		styleNames.Add("1 / 1.1 / 1.1.1", "1 / 1.1 / 1.1.1");
		styleNames.Add("Artigo / seção", "Article / Section");
		// These lowercase "Tabela simples N" keys map to "Table Simple N". The capitalized "Tabela
		// Simples N" keys further down map to "Plain Table N" instead, so the two sets differ only
		// in the letter case of "simples".
		styleNames.Add("Tabela simples 1", "Table Simple 1");
		styleNames.Add("Tabela simples 2", "Table Simple 2");
		styleNames.Add("Tabela simples 3", "Table Simple 3");
		// The older table families each use a fixed count of numbered variants: classic 1 to 4,
		// colorful 1 to 3, columns 1 to 5, grid 1 to 8 and list 1 to 8. The digit is copied
		// unchanged to the English name.
		styleNames.Add("Tabela clássica 1", "Table Classic 1");
		styleNames.Add("Tabela clássica 2", "Table Classic 2");
		styleNames.Add("Tabela clássica 3", "Table Classic 3");
		styleNames.Add("Tabela clássica 4", "Table Classic 4");
		styleNames.Add("Tabela colorida 1", "Table Colorful 1");
		styleNames.Add("Tabela colorida 2", "Table Colorful 2");
		styleNames.Add("Tabela colorida 3", "Table Colorful 3");
		styleNames.Add("Tabela em colunas 1", "Table Columns 1");
		styleNames.Add("Tabela em colunas 2", "Table Columns 2");
		styleNames.Add("Tabela em colunas 3", "Table Columns 3");
		styleNames.Add("Tabela em colunas 4", "Table Columns 4");
		styleNames.Add("Tabela em colunas 5", "Table Columns 5");
		styleNames.Add("Tabela com grade 1", "Table Grid 1");
		styleNames.Add("Tabela com grade 2", "Table Grid 2");
		styleNames.Add("Tabela com grade 3", "Table Grid 3");
		styleNames.Add("Tabela com grade 4", "Table Grid 4");
		styleNames.Add("Tabela com grade 5", "Table Grid 5");
		styleNames.Add("Tabela com grade 6", "Table Grid 6");
		styleNames.Add("Tabela com grade 7", "Table Grid 7");
		styleNames.Add("Tabela com grade 8", "Table Grid 8");
		styleNames.Add("Tabela em lista 1", "Table List 1");
		styleNames.Add("Tabela em lista 2", "Table List 2");
		styleNames.Add("Tabela em lista 3", "Table List 3");
		styleNames.Add("Tabela em lista 4", "Table List 4");
		styleNames.Add("Tabela em lista 5", "Table List 5");
		styleNames.Add("Tabela em lista 6", "Table List 6");
		styleNames.Add("Tabela em lista 7", "Table List 7");
		styleNames.Add("Tabela em lista 8", "Table List 8");
		// The 3D table keys end in a variant number, so "Tabela com efeitos 3D 2" gives "Table 3D
		// effects 2". The English side keeps lowercase "effects".
		styleNames.Add("Tabela com efeitos 3D 1", "Table 3D effects 1");
		styleNames.Add("Tabela com efeitos 3D 2", "Table 3D effects 2");
		styleNames.Add("Tabela com efeitos 3D 3", "Table 3D effects 3");
		styleNames.Add("Tabela contemporânea", "Table Contemporary");
		styleNames.Add("Tabela elegante", "Table Elegant");
		styleNames.Add("Tabela profissional", "Table Professional");
		styleNames.Add("Tabela sutil 1", "Table Subtle 1");
		styleNames.Add("Tabela sutil 2", "Table Subtle 2");
		styleNames.Add("Tabela da Web 1", "Table Web 1");
		styleNames.Add("Tabela da Web 2", "Table Web 2");
		styleNames.Add("Tabela da Web 3", "Table Web 3");
		styleNames.Add("Texto de balão", "Balloon Text");
		// "Tabela com grade" without a digit maps to "Table Grid", separate from the numbered
		// "Tabela com grade N" entries above and from "Tabela de Grade Clara" below, which maps to
		// "Table Grid Light".
		styleNames.Add("Tabela com grade", "Table Grid");
		styleNames.Add("Tabela com tema", "Table Theme");
		styleNames.Add("Texto do Espaço Reservado", "Placeholder Text");
		styleNames.Add("Sem Espaçamento", "No Spacing");
		// These fourteen unaccented names are the base set for the accent entries that follow:
		// Light Shading, List and Grid; Medium Shading 1 and 2; Medium List 1 and 2; Medium Grid 1
		// to 3; Dark List; and Colorful Shading, List and Grid.
		styleNames.Add("Sombreamento Claro", "Light Shading");
		styleNames.Add("Lista Clara", "Light List");
		styleNames.Add("Grade Clara", "Light Grid");
		styleNames.Add("Sombreamento Médio 1", "Medium Shading 1");
		styleNames.Add("Sombreamento Médio 2", "Medium Shading 2");
		styleNames.Add("Lista Média 1", "Medium List 1");
		styleNames.Add("Lista Média 2", "Medium List 2");
		styleNames.Add("Grade Média 1", "Medium Grid 1");
		styleNames.Add("Grade Média 2", "Medium Grid 2");
		styleNames.Add("Grade Média 3", "Medium Grid 3");
		styleNames.Add("Lista Escura", "Dark List");
		styleNames.Add("Sombreamento Colorido", "Colorful Shading");
		styleNames.Add("Lista Colorida", "Colorful List");
		styleNames.Add("Grade Colorida", "Colorful Grid");
		// Each of the accents 1 to 6 repeats the fourteen base names with a " - Ênfase N" suffix
		// that becomes " - Accent N", giving 84 accent entries. For accent 1, those fourteen are
		// split by the four unrelated entries that follow.
		styleNames.Add("Sombreamento Claro - Ênfase 1", "Light Shading - Accent 1");
		styleNames.Add("Lista Clara - Ênfase 1", "Light List - Accent 1");
		styleNames.Add("Grade Clara - Ênfase 1", "Light Grid - Accent 1");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 1", "Medium Shading 1 - Accent 1");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 1", "Medium Shading 2 - Accent 1");
		styleNames.Add("Lista Média 1 - Ênfase 1", "Medium List 1 - Accent 1");
		// These four entries sit between the accent 1 pairs only because of their place in the
		// source. Each call is independent, so their position only affects the order in which
		// pairs are added.
		styleNames.Add("Revisão", "Revision");
		styleNames.Add("Parágrafo da Lista", "List Paragraph");
		styleNames.Add("Citação", "Quote");
		styleNames.Add("Citação Intensa", "Intense Quote");
		styleNames.Add("Lista Média 2 - Ênfase 1", "Medium List 2 - Accent 1");
		styleNames.Add("Grade Média 1 - Ênfase 1", "Medium Grid 1 - Accent 1");
		styleNames.Add("Grade Média 2 - Ênfase 1", "Medium Grid 2 - Accent 1");
		styleNames.Add("Grade Média 3 - Ênfase 1", "Medium Grid 3 - Accent 1");
		styleNames.Add("Lista Escura - Ênfase 1", "Dark List - Accent 1");
		styleNames.Add("Sombreamento Escuro - Ênfase 1", "Colorful Shading - Accent 1");
		styleNames.Add("Lista Colorida - Ênfase 1", "Colorful List - Accent 1");
		styleNames.Add("Grade Colorida - Ênfase 1", "Colorful Grid - Accent 1");
		// Accent 2 lists all fourteen base names in one unbroken run, in the same order as the
		// base set. For example, "Grade Média 3 - Ênfase 2" gives "Medium Grid 3 - Accent 2".
		styleNames.Add("Sombreamento Claro - Ênfase 2", "Light Shading - Accent 2");
		styleNames.Add("Lista Clara - Ênfase 2", "Light List - Accent 2");
		styleNames.Add("Grade Clara - Ênfase 2", "Light Grid - Accent 2");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 2", "Medium Shading 1 - Accent 2");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 2", "Medium Shading 2 - Accent 2");
		styleNames.Add("Lista Média 1 - Ênfase 2", "Medium List 1 - Accent 2");
		styleNames.Add("Lista Média 2 - Ênfase 2", "Medium List 2 - Accent 2");
		styleNames.Add("Grade Média 1 - Ênfase 2", "Medium Grid 1 - Accent 2");
		styleNames.Add("Grade Média 2 - Ênfase 2", "Medium Grid 2 - Accent 2");
		styleNames.Add("Grade Média 3 - Ênfase 2", "Medium Grid 3 - Accent 2");
		styleNames.Add("Lista Escura - Ênfase 2", "Dark List - Accent 2");
		styleNames.Add("Sombreamento Colorido - Ênfase 2", "Colorful Shading - Accent 2");
		styleNames.Add("Lista Colorida - Ênfase 2", "Colorful List - Accent 2");
		styleNames.Add("Grade Colorida - Ênfase 2", "Colorful Grid - Accent 2");
		// Accent 3 follows the same fourteen-name pattern as accent 2. Only the digit after
		// "Ênfase" and "Accent" changes.
		styleNames.Add("Sombreamento Claro - Ênfase 3", "Light Shading - Accent 3");
		styleNames.Add("Lista Clara - Ênfase 3", "Light List - Accent 3");
		styleNames.Add("Grade Clara - Ênfase 3", "Light Grid - Accent 3");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 3", "Medium Shading 1 - Accent 3");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 3", "Medium Shading 2 - Accent 3");
		styleNames.Add("Lista Média 1 - Ênfase 3", "Medium List 1 - Accent 3");
		styleNames.Add("Lista Média 2 - Ênfase 3", "Medium List 2 - Accent 3");
		styleNames.Add("Grade Média 1 - Ênfase 3", "Medium Grid 1 - Accent 3");
		styleNames.Add("Grade Média 2 - Ênfase 3", "Medium Grid 2 - Accent 3");
		styleNames.Add("Grade Média 3 - Ênfase 3", "Medium Grid 3 - Accent 3");
		styleNames.Add("Lista Escura - Ênfase 3", "Dark List - Accent 3");
		styleNames.Add("Sombreamento Colorido - Ênfase 3", "Colorful Shading - Accent 3");
		styleNames.Add("Lista Colorida - Ênfase 3", "Colorful List - Accent 3");
		styleNames.Add("Grade Colorida - Ênfase 3", "Colorful Grid - Accent 3");
		// Accent 4 repeats the fourteen-name pattern with the digit 4 on both sides.
		styleNames.Add("Sombreamento Claro - Ênfase 4", "Light Shading - Accent 4");
		styleNames.Add("Lista Clara - Ênfase 4", "Light List - Accent 4");
		styleNames.Add("Grade Clara - Ênfase 4", "Light Grid - Accent 4");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 4", "Medium Shading 1 - Accent 4");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 4", "Medium Shading 2 - Accent 4");
		styleNames.Add("Lista Média 1 - Ênfase 4", "Medium List 1 - Accent 4");
		styleNames.Add("Lista Média 2 - Ênfase 4", "Medium List 2 - Accent 4");
		styleNames.Add("Grade Média 1 - Ênfase 4", "Medium Grid 1 - Accent 4");
		styleNames.Add("Grade Média 2 - Ênfase 4", "Medium Grid 2 - Accent 4");
		styleNames.Add("Grade Média 3 - Ênfase 4", "Medium Grid 3 - Accent 4");
		styleNames.Add("Lista Escura - Ênfase 4", "Dark List - Accent 4");
		styleNames.Add("Sombreamento Colorido - Ênfase 4", "Colorful Shading - Accent 4");
		styleNames.Add("Lista Colorida - Ênfase 4", "Colorful List - Accent 4");
		styleNames.Add("Grade Colorida - Ênfase 4", "Colorful Grid - Accent 4");
		// Accent 5 repeats the fourteen-name pattern with the digit 5 on both sides.
		styleNames.Add("Sombreamento Claro - Ênfase 5", "Light Shading - Accent 5");
		styleNames.Add("Lista Clara - Ênfase 5", "Light List - Accent 5");
		styleNames.Add("Grade Clara - Ênfase 5", "Light Grid - Accent 5");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 5", "Medium Shading 1 - Accent 5");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 5", "Medium Shading 2 - Accent 5");
		styleNames.Add("Lista Média 1 - Ênfase 5", "Medium List 1 - Accent 5");
		styleNames.Add("Lista Média 2 - Ênfase 5", "Medium List 2 - Accent 5");
		styleNames.Add("Grade Média 1 - Ênfase 5", "Medium Grid 1 - Accent 5");
		styleNames.Add("Grade Média 2 - Ênfase 5", "Medium Grid 2 - Accent 5");
		styleNames.Add("Grade Média 3 - Ênfase 5", "Medium Grid 3 - Accent 5");
		styleNames.Add("Lista Escura - Ênfase 5", "Dark List - Accent 5");
		styleNames.Add("Sombreamento Colorido - Ênfase 5", "Colorful Shading - Accent 5");
		styleNames.Add("Lista Colorida - Ênfase 5", "Colorful List - Accent 5");
		styleNames.Add("Grade Colorida - Ênfase 5", "Colorful Grid - Accent 5");
		// Accent 6 is the last of the six accent runs and ends the 84 accent entries.
		styleNames.Add("Sombreamento Claro - Ênfase 6", "Light Shading - Accent 6");
		styleNames.Add("Lista Clara - Ênfase 6", "Light List - Accent 6");
		styleNames.Add("Grade Clara - Ênfase 6", "Light Grid - Accent 6");
		styleNames.Add("Sombreamento Médio 1 - Ênfase 6", "Medium Shading 1 - Accent 6");
		styleNames.Add("Sombreamento Médio 2 - Ênfase 6", "Medium Shading 2 - Accent 6");
		styleNames.Add("Lista Média 1 - Ênfase 6", "Medium List 1 - Accent 6");
		styleNames.Add("Lista Média 2 - Ênfase 6", "Medium List 2 - Accent 6");
		styleNames.Add("Grade Média 1 - Ênfase 6", "Medium Grid 1 - Accent 6");
		styleNames.Add("Grade Média 2 - Ênfase 6", "Medium Grid 2 - Accent 6");
		styleNames.Add("Grade Média 3 - Ênfase 6", "Medium Grid 3 - Accent 6");
		styleNames.Add("Lista Escura - Ênfase 6", "Dark List - Accent 6");
		styleNames.Add("Sombreamento Colorido - Ênfase 6", "Colorful Shading - Accent 6");
		styleNames.Add("Lista Colorida - Ênfase 6", "Colorful List - Accent 6");
		styleNames.Add("Grade Colorida - Ênfase 6", "Colorful Grid - Accent 6");
		// In these four names, "Ênfase" again means "Emphasis" and the adjective moves in front in
		// English. For example, "Ênfase Sutil" gives "Subtle Emphasis".
		styleNames.Add("Ênfase Sutil", "Subtle Emphasis");
		styleNames.Add("Ênfase Intensa", "Intense Emphasis");
		styleNames.Add("Referência Sutil", "Subtle Reference");
		styleNames.Add("Referência Intensa", "Intense Reference");
		styleNames.Add("Título do Livro", "Book Title");
		styleNames.Add("Bibliografia", "Bibliography");
		// This key starts like the Header entry but maps to "TOC Heading". It is matched as a
		// whole string, not by its first word.
		styleNames.Add("Cabeçalho do Sumário", "TOC Heading");
		// These capitalized "Tabela Simples N" keys, 1 to 5, map to "Plain Table N". They are
		// distinct from the lowercase "Tabela simples N" keys only by the capital S.
		styleNames.Add("Tabela Simples 1", "Plain Table 1");
		styleNames.Add("Tabela Simples 2", "Plain Table 2");
		styleNames.Add("Tabela Simples 3", "Plain Table 3");
		styleNames.Add("Tabela Simples 4", "Plain Table 4");
		styleNames.Add("Tabela Simples 5", "Plain Table 5");
		styleNames.Add("Tabela de Grade Clara", "Table Grid Light");
		// In the grid table family the Portuguese puts the number before the adjective, and the
		// English does the same. "Clara", "Escura" and "Colorida" become "Light", "Dark" and
		// "Colorful" only on styles 1, 5, 6 and 7, while 2 to 4 have no adjective.
		styleNames.Add("Tabela de Grade 1 Clara", "Grid Table 1 Light");
		styleNames.Add("Tabela de Grade 2", "Grid Table 2");
		styleNames.Add("Tabela de Grade 3", "Grid Table 3");
		styleNames.Add("Tabela de Grade 4", "Grid Table 4");
		styleNames.Add("Tabela de Grade 5 Escura", "Grid Table 5 Dark");
		styleNames.Add("Tabela de Grade 6 Colorida", "Grid Table 6 Colorful");
		styleNames.Add("Tabela de Grade 7 Colorida", "Grid Table 7 Colorful");
		// Each of the accents 1 to 6 repeats grid tables 1 to 7 with the " - Ênfase N" suffix,
		// giving 42 entries. For example, "Tabela de Grade 5 Escura - Ênfase 3" gives "Grid Table
		// 5 Dark - Accent 3".
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 1", "Grid Table 1 Light - Accent 1");
		styleNames.Add("Tabela de Grade 2 - Ênfase 1", "Grid Table 2 - Accent 1");
		styleNames.Add("Tabela de Grade 3 - Ênfase 1", "Grid Table 3 - Accent 1");
		styleNames.Add("Tabela de Grade 4 - Ênfase 1", "Grid Table 4 - Accent 1");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 1", "Grid Table 5 Dark - Accent 1");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 1", "Grid Table 6 Colorful - Accent 1");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 1", "Grid Table 7 Colorful - Accent 1");
		// This is accent 2 of the grid tables: seven entries, in the same order of table numbers
		// as accent 1.
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 2", "Grid Table 1 Light - Accent 2");
		styleNames.Add("Tabela de Grade 2 - Ênfase 2", "Grid Table 2 - Accent 2");
		styleNames.Add("Tabela de Grade 3 - Ênfase 2", "Grid Table 3 - Accent 2");
		styleNames.Add("Tabela de Grade 4 - Ênfase 2", "Grid Table 4 - Accent 2");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 2", "Grid Table 5 Dark - Accent 2");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 2", "Grid Table 6 Colorful - Accent 2");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 2", "Grid Table 7 Colorful - Accent 2");
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 3", "Grid Table 1 Light - Accent 3");
		styleNames.Add("Tabela de Grade 2 - Ênfase 3", "Grid Table 2 - Accent 3");
		styleNames.Add("Tabela de Grade 3 - Ênfase 3", "Grid Table 3 - Accent 3");
		styleNames.Add("Tabela de Grade 4 - Ênfase 3", "Grid Table 4 - Accent 3");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 3", "Grid Table 5 Dark - Accent 3");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 3", "Grid Table 6 Colorful - Accent 3");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 3", "Grid Table 7 Colorful - Accent 3");
		// Accent 4 of the grid tables keeps the adjective of each base style before the accent
		// suffix on both sides.
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 4", "Grid Table 1 Light - Accent 4");
		styleNames.Add("Tabela de Grade 2 - Ênfase 4", "Grid Table 2 - Accent 4");
		styleNames.Add("Tabela de Grade 3 - Ênfase 4", "Grid Table 3 - Accent 4");
		styleNames.Add("Tabela de Grade 4 - Ênfase 4", "Grid Table 4 - Accent 4");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 4", "Grid Table 5 Dark - Accent 4");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 4", "Grid Table 6 Colorful - Accent 4");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 4", "Grid Table 7 Colorful - Accent 4");
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 5", "Grid Table 1 Light - Accent 5");
		styleNames.Add("Tabela de Grade 2 - Ênfase 5", "Grid Table 2 - Accent 5");
		styleNames.Add("Tabela de Grade 3 - Ênfase 5", "Grid Table 3 - Accent 5");
		styleNames.Add("Tabela de Grade 4 - Ênfase 5", "Grid Table 4 - Accent 5");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 5", "Grid Table 5 Dark - Accent 5");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 5", "Grid Table 6 Colorful - Accent 5");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 5", "Grid Table 7 Colorful - Accent 5");
		// Accent 6 closes the grid table accents, leaving 7 base and 42 accent grid table entries
		// in all.
		styleNames.Add("Tabela de Grade 1 Clara - Ênfase 6", "Grid Table 1 Light - Accent 6");
		styleNames.Add("Tabela de Grade 2 - Ênfase 6", "Grid Table 2 - Accent 6");
		styleNames.Add("Tabela de Grade 3 - Ênfase 6", "Grid Table 3 - Accent 6");
		styleNames.Add("Tabela de Grade 4 - Ênfase 6", "Grid Table 4 - Accent 6");
		styleNames.Add("Tabela de Grade 5 Escura - Ênfase 6", "Grid Table 5 Dark - Accent 6");
		styleNames.Add("Tabela de Grade 6 Colorida - Ênfase 6", "Grid Table 6 Colorful - Accent 6");
		styleNames.Add("Tabela de Grade 7 Colorida - Ênfase 6", "Grid Table 7 Colorful - Accent 6");
		// The list table family mirrors the grid tables: seven base styles with the same
		// adjectives on styles 1, 5, 6 and 7, then six accent runs of seven each.
		styleNames.Add("Tabela de Lista 1 Clara", "List Table 1 Light");
		styleNames.Add("Tabela de Lista 2", "List Table 2");
		styleNames.Add("Tabela de Lista 3", "List Table 3");
		styleNames.Add("Tabela de Lista 4", "List Table 4");
		styleNames.Add("Tabela de Lista 5 Escura", "List Table 5 Dark");
		styleNames.Add("Tabela de Lista 6 Colorida", "List Table 6 Colorful");
		styleNames.Add("Tabela de Lista 7 Colorida", "List Table 7 Colorful");
		// List table accents run from 1 to 6, seven entries each. For example, "Tabela de Lista 6
		// Colorida - Ênfase 1" gives "List Table 6 Colorful - Accent 1".
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 1", "List Table 1 Light - Accent 1");
		styleNames.Add("Tabela de Lista 2 - Ênfase 1", "List Table 2 - Accent 1");
		styleNames.Add("Tabela de Lista 3 - Ênfase 1", "List Table 3 - Accent 1");
		styleNames.Add("Tabela de Lista 4 - Ênfase 1", "List Table 4 - Accent 1");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 1", "List Table 5 Dark - Accent 1");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 1", "List Table 6 Colorful - Accent 1");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 1", "List Table 7 Colorful - Accent 1");
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 2", "List Table 1 Light - Accent 2");
		styleNames.Add("Tabela de Lista 2 - Ênfase 2", "List Table 2 - Accent 2");
		styleNames.Add("Tabela de Lista 3 - Ênfase 2", "List Table 3 - Accent 2");
		styleNames.Add("Tabela de Lista 4 - Ênfase 2", "List Table 4 - Accent 2");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 2", "List Table 5 Dark - Accent 2");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 2", "List Table 6 Colorful - Accent 2");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 2", "List Table 7 Colorful - Accent 2");
		// Accent 3 of the list tables follows the same seven-entry order as accents 1 and 2.
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 3", "List Table 1 Light - Accent 3");
		styleNames.Add("Tabela de Lista 2 - Ênfase 3", "List Table 2 - Accent 3");
		styleNames.Add("Tabela de Lista 3 - Ênfase 3", "List Table 3 - Accent 3");
		styleNames.Add("Tabela de Lista 4 - Ênfase 3", "List Table 4 - Accent 3");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 3", "List Table 5 Dark - Accent 3");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 3", "List Table 6 Colorful - Accent 3");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 3", "List Table 7 Colorful - Accent 3");
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 4", "List Table 1 Light - Accent 4");
		styleNames.Add("Tabela de Lista 2 - Ênfase 4", "List Table 2 - Accent 4");
		styleNames.Add("Tabela de Lista 3 - Ênfase 4", "List Table 3 - Accent 4");
		styleNames.Add("Tabela de Lista 4 - Ênfase 4", "List Table 4 - Accent 4");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 4", "List Table 5 Dark - Accent 4");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 4", "List Table 6 Colorful - Accent 4");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 4", "List Table 7 Colorful - Accent 4");
		// Accent 5 of the list tables keeps the digit after "Ênfase" equal to the digit after
		// "Accent".
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 5", "List Table 1 Light - Accent 5");
		styleNames.Add("Tabela de Lista 2 - Ênfase 5", "List Table 2 - Accent 5");
		styleNames.Add("Tabela de Lista 3 - Ênfase 5", "List Table 3 - Accent 5");
		styleNames.Add("Tabela de Lista 4 - Ênfase 5", "List Table 4 - Accent 5");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 5", "List Table 5 Dark - Accent 5");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 5", "List Table 6 Colorful - Accent 5");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 5", "List Table 7 Colorful - Accent 5");
		// Accent 6 of the list tables is the final run. Its last entry is the 371st and final Add
		// call in this method.
		styleNames.Add("Tabela de Lista 1 Clara - Ênfase 6", "List Table 1 Light - Accent 6");
		styleNames.Add("Tabela de Lista 2 - Ênfase 6", "List Table 2 - Accent 6");
		styleNames.Add("Tabela de Lista 3 - Ênfase 6", "List Table 3 - Accent 6");
		styleNames.Add("Tabela de Lista 4 - Ênfase 6", "List Table 4 - Accent 6");
		styleNames.Add("Tabela de Lista 5 Escura - Ênfase 6", "List Table 5 Dark - Accent 6");
		styleNames.Add("Tabela de Lista 6 Colorida - Ênfase 6", "List Table 6 Colorful - Accent 6");
		styleNames.Add("Tabela de Lista 7 Colorida - Ênfase 6", "List Table 7 Colorful - Accent 6");
	}
}
