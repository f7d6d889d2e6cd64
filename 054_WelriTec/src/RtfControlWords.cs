/// <summary>
/// Holds the spelling of RTF control words as string constants, plus shape property names and one
/// field keyword, so that RTF reading and writing code can name each token by a C# identifier
/// instead of repeating a literal. Most values are the text that follows the backslash, without the
/// backslash, the parameter digits or the delimiter; for \fs24, Fs matches and 24 is handled
/// separately. The constants come in rough groups: header and tables first, then document, section,
/// paragraph, table, character, field, picture, object and shape words. Being const, the values can
/// serve as switch case labels and are copied into each use at compile time. The class keeps no
/// state.
/// </summary>
internal sealed class RtfControlWords {
    /// <summary>
    /// This word opens an RTF stream, as in {\rtf1. Its parameter is the format version, so a
    /// reader compares the word with this value and takes the 1 from the digits.
    /// </summary>
    public const string Rtf = "rtf";
    /// <summary>
    /// Ansi, Mac, Pc and Pca name the character set of the document. Only one of them is expected,
    /// in the header.
    /// </summary>
    public const string Ansi = "ansi";
    public const string Mac = "mac";
    public const string Pc = "pc";
    public const string Pca = "pca";
    public const string Jcompress = "jcompress";
    public const string Jexpand = "jexpand";
    /// <summary>
    /// Destination holding a shape that paints the page background. It is not the same token as the
    /// fBackground shape property further down, which has a different prefix.
    /// </summary>
    public const string Background = "background";
    /// <summary>
    /// Takes a code page number as its parameter, for example \ansicpg1252. Text written as \'hh
    /// escapes is decoded with that code page.
    /// </summary>
    public const string Ansicpg = "ansicpg";
    /// <summary>
    /// Upr wraps two versions of the same text: an ANSI form, and a starred Ud group with the
    /// Unicode form. A reader that understands Ud can take that group and ignore the ANSI copy.
    /// </summary>
    public const string Upr = "upr";
    public const string Ud = "ud";
    public const string U = "u";
    public const string Uc = "uc";
    /// <summary>
    /// Font table destination. Each entry gives a font index through F, a family word such as Fnil,
    /// an optional Fcharset, and the font name, and ends with a semicolon.
    /// </summary>
    public const string Fonttbl = "fonttbl";
    public const string Fnil = "fnil";
    /// <summary>
    /// The character set of one font entry. It can decide how \'hh escapes are decoded for text in
    /// that font, in place of the document code page.
    /// </summary>
    public const string Fcharset = "fcharset";
    public const string Falt = "falt";
    /// <summary>
    /// The index of the default font, as in \deff0. It applies to text that selects no font with F.
    /// </summary>
    public const string Deff = "deff";
    public const string Filetbl = "filetbl";
    /// <summary>
    /// Color table. Each entry is a run of Red, Green and Blue ending in a semicolon, such as
    /// \red255\green0\blue0;. Entries are counted from 0, and Cf, Cb, Highlight and the pattern
    /// color words refer to a color by that position. An entry that is only a semicolon stands for
    /// the automatic color.
    /// </summary>
    public const string Colortbl = "colortbl";
    /// <summary>
    /// Red, Green and Blue each take a value from 0 to 255.
    /// </summary>
    public const string Red = "red";
    public const string Green = "green";
    public const string Blue = "blue";
    /// <summary>
    /// Style sheet destination. S numbers paragraph styles, Cs character styles and Ts table
    /// styles, and Sbasedon points a style at its parent by that number.
    /// </summary>
    public const string Stylesheet = "stylesheet";
    public const string Cs = "cs";
    public const string S = "s";
    public const string Ts = "ts";
    /// <summary>
    /// The Ts-prefixed words from here on are the table style forms of the row and cell words
    /// defined later with Tr and Cl prefixes.
    /// </summary>
    public const string Tsrowd = "tsrowd";
    public const string Sbasedon = "sbasedon";
    public const string Tscellwidth = "tscellwidth";
    /// <summary>
    /// Words ending in fts give the unit of their paired value: 0 none, 1 auto, 2 fiftieths of a
    /// percent, 3 twips.
    /// </summary>
    public const string Tscellwidthfts = "tscellwidthfts";
    public const string Tscellpaddt = "tscellpaddt";
    public const string Tscellpaddl = "tscellpaddl";
    public const string Tscellpaddr = "tscellpaddr";
    public const string Tscellpaddb = "tscellpaddb";
    public const string Tscellpaddft = "tscellpaddft";
    public const string Tscellpaddfl = "tscellpaddfl";
    public const string Tscellpaddfr = "tscellpaddfr";
    public const string Tscellpaddfb = "tscellpaddfb";
    public const string Tsvertalt = "tsvertalt";
    public const string Tsvertalc = "tsvertalc";
    public const string Tsvertalb = "tsvertalb";
    public const string Tsnowrap = "tsnowrap";
    public const string Tscellcfpat = "tscellcfpat";
    public const string Tscellcbpat = "tscellcbpat";
    public const string Tscellpct = "tscellpct";
    public const string Tsbgbdiag = "tsbgbdiag";
    public const string Tsbgfdiag = "tsbgfdiag";
    public const string Tsbgdkbdiag = "tsbgdkbdiag";
    public const string Tsbgdkfdiag = "tsbgdkfdiag";
    public const string Tsbgcross = "tsbgcross";
    public const string Tsbgdcross = "tsbgdcross";
    public const string Tsbgdkcross = "tsbgdkcross";
    public const string Tsbgdkdcross = "tsbgdkdcross";
    public const string Tsbghoriz = "tsbghoriz";
    public const string Tsbgvert = "tsbgvert";
    public const string Tsbgdkhor = "tsbgdkhor";
    public const string Tsbgdkvert = "tsbgdkvert";
    public const string Tsbrdrt = "tsbrdrt";
    public const string Tsbrdrb = "tsbrdrb";
    public const string Tsbrdrl = "tsbrdrl";
    public const string Tsbrdrr = "tsbrdrr";
    public const string Tsbrdrh = "tsbrdrh";
    public const string Tsbrdrv = "tsbrdrv";
    public const string Tsbrdrdgl = "tsbrdrdgl";
    public const string Tsbrdrdgr = "tsbrdrdgr";
    /// <summary>
    /// Band sizes for alternating row and column shading in a table style, counted in rows and
    /// columns.
    /// </summary>
    public const string Tscbandsh = "tscbandsh";
    public const string Tscbandsv = "tscbandsv";
    /// <summary>
    /// List table. Each List group inside it holds up to nine Listlevel groups and is identified by
    /// Listid. Paragraphs do not point at a list directly: their Ls selects an entry of the
    /// Listoverridetable, and that entry's Listid picks the list.
    /// </summary>
    public const string Listtable = "listtable";
    public const string Listoverride = "listoverride";
    public const string List = "list";
    public const string Listid = "listid";
    public const string Listtemplateid = "listtemplateid";
    public const string Listsimple = "listsimple";
    public const string Listhybrid = "listhybrid";
    public const string Listrestarthdn = "listrestarthdn";
    public const string Listname = "listname";
    public const string Liststyleid = "liststyleid";
    public const string Liststylename = "liststylename";
    /// <summary>
    /// Levels are stored in order, so the first Listlevel is level 0, which \ilvl0 selects, and the
    /// ninth is level 8.
    /// </summary>
    public const string Listlevel = "listlevel";
    /// <summary>
    /// The first number of the level; \levelstartat1 numbers 1, 2, 3.
    /// </summary>
    public const string Levelstartat = "levelstartat";
    /// <summary>
    /// Levelnfc and Levelnfcn both hold the number format of the level, and Leveljc and Leveljcn
    /// both hold its alignment.
    /// </summary>
    public const string Levelnfcn = "levelnfcn";
    public const string Levelnfc = "levelnfc";
    public const string Leveljc = "leveljc";
    public const string Leveljcn = "leveljcn";
    public const string Levelold = "levelold";
    public const string Levelprev = "levelprev";
    public const string Levelprevspace = "levelprevspace";
    public const string Levelindent = "levelindent";
    public const string Leveltemplateid = "leveltemplateid";
    public const string Levelspace = "levelspace";
    /// <summary>
    /// The number template of the level. Its first escaped byte is the template length, and the
    /// rest mixes literal characters with level placeholders whose positions Levelnumbers lists.
    /// </summary>
    public const string Leveltext = "leveltext";
    public const string Levelnumbers = "levelnumbers";
    /// <summary>
    /// What follows the number: 0 a tab, 1 a space, 2 nothing.
    /// </summary>
    public const string Levelfollow = "levelfollow";
    public const string Levellegal = "levellegal";
    public const string Levelnorestart = "levelnorestart";
    public const string Levelpicture = "levelpicture";
    public const string Listoverridetable = "listoverridetable";
    /// <summary>
    /// The count of Lfolevel groups in an override. With \listoverridecount0 the override only maps
    /// Ls to a Listid and changes no level.
    /// </summary>
    public const string Listoverridecount = "listoverridecount";
    public const string Listoverridestartat = "listoverridestartat";
    public const string Listoverrideformat = "listoverrideformat";
    public const string Lfolevel = "lfolevel";
    /// <summary>
    /// Table of revision authors. Revision marks elsewhere refer to its entries by position.
    /// </summary>
    public const string Revtbl = "revtbl";
    /// <summary>
    /// The Rsid words carry revision save identifiers: 32-bit numbers that tag the editing session
    /// in which text, paragraphs, sections or rows were changed. Rsidroot marks the first session
    /// of the document.
    /// </summary>
    public const string Rsid = "rsid";
    public const string Insrsid = "insrsid";
    public const string Rsidroot = "rsidroot";
    public const string Delrsid = "delrsid";
    public const string Charrsid = "charrsid";
    public const string Sectrsid = "sectrsid";
    public const string Pararsid = "pararsid";
    public const string Tblrsid = "tblrsid";
    public const string Docfmt = "docfmt";
    /// <summary>
    /// Information group. Title through Doccomm hold plain text for document properties.
    /// </summary>
    public const string Info = "info";
    public const string Title = "title";
    public const string Subject = "subject";
    public const string Author = "author";
    public const string Manager = "manager";
    public const string Company = "company";
    public const string Operator = "operator";
    public const string Category = "category";
    public const string Keywords = "keywords";
    public const string Comment = "comment";
    public const string Version = "version";
    public const string Doccomm = "doccomm";
    public const string Hlinkbase = "hlinkbase";
    /// <summary>
    /// Custom properties. Each is a Propname, a Proptype, and then a Staticval, or a Linkval for a
    /// value linked to a bookmark.
    /// </summary>
    public const string Userprops = "userprops";
    public const string Propname = "propname";
    public const string Staticval = "staticval";
    public const string Linkval = "linkval";
    public const string Proptype = "proptype";
    /// <summary>
    /// Viewscale takes a percentage, with \viewscale100 as actual size. Viewzk selects a zoom kind
    /// rather than a percentage.
    /// </summary>
    public const string Viewkind = "viewkind";
    public const string Viewscale = "viewscale";
    public const string Viewzk = "viewzk";
    public const string Private = "private";
    /// <summary>
    /// Paper size and margins are in twips, 1440 to the inch. So \paperw12240\paperh15840 is an 8.5
    /// by 11 inch page, and \margl1440 is a one-inch left margin.
    /// </summary>
    public const string Paperw = "paperw";
    public const string Paperh = "paperh";
    public const string Margl = "margl";
    public const string Margr = "margr";
    public const string Margb = "margb";
    public const string Margt = "margt";
    /// <summary>
    /// With facing pages, Headerl/Headerr and Footerl/Footerr give different headers and footers
    /// for left and right pages, and Gutter is added at the inside edge.
    /// </summary>
    public const string Facingp = "facingp";
    public const string Gutter = "gutter";
    public const string Linkstyles = "linkstyles";
    public const string Notabind = "notabind";
    /// <summary>
    /// From here to Nojkernpunct come document-wide layout and compatibility switches, mostly bare
    /// words that turn a behaviour on.
    /// </summary>
    public const string Wraptrsp = "wraptrsp";
    public const string Prcolbl = "prcolbl";
    public const string Noextrasprl = "noextrasprl";
    public const string Nocolbal = "nocolbal";
    public const string Cvmme = "cvmme";
    public const string Sprstsp = "sprstsp";
    public const string Sprsspbf = "sprsspbf";
    public const string Otblrul = "otblrul";
    public const string Transmf = "transmf";
    public const string Swpbdr = "swpbdr";
    public const string Brkfrm = "brkfrm";
    public const string Sprslnsp = "sprslnsp";
    public const string Subfontbysize = "subfontbysize";
    public const string Truncatefontheight = "truncatefontheight";
    public const string Truncex = "truncex";
    public const string Bdbfhdr = "bdbfhdr";
    public const string Dntblnsbdb = "dntblnsbdb";
    public const string Expshrtn = "expshrtn";
    public const string Lytexcttp = "lytexcttp";
    public const string Lytprtmet = "lytprtmet";
    public const string Msmcap = "msmcap";
    public const string Nolead = "nolead";
    public const string Nospaceforul = "nospaceforul";
    public const string Noultrlspc = "noultrlspc";
    public const string Noxlattoyen = "noxlattoyen";
    public const string Oldlinewrap = "oldlinewrap";
    public const string Sprsbsp = "sprsbsp";
    public const string Sprstsm = "sprstsm";
    public const string Wpjst = "wpjst";
    public const string Wpsp = "wpsp";
    public const string Wptab = "wptab";
    public const string Splytwnine = "splytwnine";
    public const string Ftnlytwnine = "ftnlytwnine";
    public const string Htmautsp = "htmautsp";
    public const string Useltbaln = "useltbaln";
    public const string Alntblind = "alntblind";
    public const string Lytcalctblwd = "lytcalctblwd";
    public const string Lyttblrtgr = "lyttblrtgr";
    public const string Oldas = "oldas";
    public const string Lnbrkrule = "lnbrkrule";
    public const string Bdrrlswsix = "bdrrlswsix";
    public const string Nolnhtadjtbl = "nolnhtadjtbl";
    /// <summary>
    /// Unlike its neighbours, this value is mixed case. RTF control words are case-sensitive, so it
    /// must stay spelled exactly as written.
    /// </summary>
    public const string ApplyBrkRules = "ApplyBrkRules";
    public const string Rempersonalinfo = "rempersonalinfo";
    public const string Snapgridtocell = "snapgridtocell";
    public const string Wrppunct = "wrppunct";
    public const string Asianbrkrule = "asianbrkrule";
    public const string Nobrkwrptbl = "nobrkwrptbl";
    public const string Toplinepunct = "toplinepunct";
    public const string Viewnobound = "viewnobound";
    public const string Donotshowmarkup = "donotshowmarkup";
    public const string Donotshowcomments = "donotshowcomments";
    public const string Donotshowinsdel = "donotshowinsdel";
    public const string Donotshowprops = "donotshowprops";
    public const string Allowfieldendsel = "allowfieldendsel";
    public const string Nocompatoptions = "nocompatoptions";
    public const string Notvatxbx = "notvatxbx";
    public const string Notcvasp = "notcvasp";
    public const string Notbrkcnstfrctbl = "notbrkcnstfrctbl";
    public const string Hwelev = "hwelev";
    public const string Noindnmbrts = "noindnmbrts";
    public const string Noafcnsttbl = "noafcnsttbl";
    public const string Indrlsweleven = "indrlsweleven";
    public const string Usenormstyforlist = "usenormstyforlist";
    public const string Newtblstyruls = "newtblstyruls";
    public const string Felnbrelev = "felnbrelev";
    public const string Afelev = "afelev";
    public const string Krnprsnet = "krnprsnet";
    public const string Cachedcolbal = "cachedcolbal";
    public const string Utinl = "utinl";
    public const string Nogrowautofit = "nogrowautofit";
    public const string Nocxsptable = "nocxsptable";
    public const string Spltpgpar = "spltpgpar";
    public const string Snaptogridincell = "snaptogridincell";
    public const string Nojkernpunct = "nojkernpunct";
    /// <summary>
    /// Protection words: Formprot allows only form fields to be edited, Revprot forces revision
    /// tracking, Annotprot allows only annotations, and Allprot protects the whole document.
    /// </summary>
    public const string Formprot = "formprot";
    public const string Allprot = "allprot";
    public const string Formshade = "formshade";
    public const string Formdisp = "formdisp";
    public const string Printdata = "printdata";
    public const string Revprot = "revprot";
    /// <summary>
    /// Turns revision tracking on. Revprop and Revbar choose how changed text and changed lines are
    /// shown.
    /// </summary>
    public const string Revisions = "revisions";
    public const string Revprop = "revprop";
    public const string Revbar = "revbar";
    public const string Tsd = "tsd";
    public const string Annotprot = "annotprot";
    /// <summary>
    /// Rtldoc and Ltrdoc set the default direction of the whole document. Rtlpar/Ltrpar,
    /// Rtlrow/Ltrrow and Rtlch/Ltrch do the same for paragraphs, rows and character runs.
    /// </summary>
    public const string Rtldoc = "rtldoc";
    public const string Ltrdoc = "ltrdoc";
    public const string Cts = "cts";
    /// <summary>
    /// Sect ends a section, while Sectd resets section formatting to defaults. Properties read
    /// before a Sectd are therefore wiped by it, which is why section words normally follow it.
    /// </summary>
    public const string Sect = "sect";
    public const string Sectd = "sectd";
    /// <summary>
    /// Section break kinds, one per section: none (continuous), new column, new page, next even
    /// page or next odd page.
    /// </summary>
    public const string Sbknone = "sbknone";
    public const string Sbkcol = "sbkcol";
    public const string Sbkpage = "sbkpage";
    public const string Sbkeven = "sbkeven";
    public const string Sbkodd = "sbkodd";
    /// <summary>
    /// Number of newspaper columns, with Colsx as the space between them in twips. When widths
    /// differ, Colno with Colw and Colsr describes columns one at a time, as in
    /// \colno1\colw4000\colsr360.
    /// </summary>
    public const string Cols = "cols";
    public const string Colsx = "colsx";
    public const string Colno = "colno";
    public const string Colsr = "colsr";
    public const string Colw = "colw";
    public const string Linebetcol = "linebetcol";
    /// <summary>
    /// Line numbering. Linemod N shows every Nth number, so \linemod5 prints 5, 10, 15. Linex is
    /// the distance from the text in twips, and Linestarts is the first number.
    /// </summary>
    public const string Linemod = "linemod";
    public const string Linex = "linex";
    public const string Linestarts = "linestarts";
    public const string Linerestart = "linerestart";
    public const string Lineppage = "lineppage";
    public const string Linecont = "linecont";
    /// <summary>
    /// Section-level page size and margins, in twips like Paperw. They override the document values
    /// for that section only.
    /// </summary>
    public const string Pgwsxn = "pgwsxn";
    public const string Pghsxn = "pghsxn";
    public const string Marglsxn = "marglsxn";
    public const string Margrsxn = "margrsxn";
    public const string Margtsxn = "margtsxn";
    public const string Margbsxn = "margbsxn";
    public const string Guttersxn = "guttersxn";
    public const string Lndscpsxn = "lndscpsxn";
    /// <summary>
    /// Gives the first page of the section its own header and footer, taken from Headerf and
    /// Footerf.
    /// </summary>
    public const string Titlepg = "titlepg";
    public const string Headery = "headery";
    public const string Footery = "footery";
    /// <summary>
    /// Pgnstarts is the first page number, and Pgnrestart restarts numbering at this section. The
    /// format words choose decimal, upper or lower roman, or upper or lower letters, so page 4
    /// shows as 4, IV, iv, D or d.
    /// </summary>
    public const string Pgnstarts = "pgnstarts";
    public const string Pgnrestart = "pgnrestart";
    public const string Pgndec = "pgndec";
    public const string Pgnucrm = "pgnucrm";
    public const string Pgnlcrm = "pgnlcrm";
    public const string Pgnucltr = "pgnucltr";
    public const string Pgnlcltr = "pgnlcltr";
    /// <summary>
    /// Vertical alignment of text on the page within the section: top, bottom, centre or justified.
    /// </summary>
    public const string Vertalt = "vertalt";
    public const string Vertalb = "vertalb";
    public const string Vertalc = "vertalc";
    public const string Vertalj = "vertalj";
    /// <summary>
    /// Pgbrdrt, Pgbrdrb, Pgbrdrl and Pgbrdrr each start one side of a page border. Each is followed
    /// by the same Brdr style, width and colour words that paragraph borders use.
    /// </summary>
    public const string Pgbrdrhead = "pgbrdrhead";
    public const string Pgbrdrfoot = "pgbrdrfoot";
    public const string Pgbrdrt = "pgbrdrt";
    public const string Pgbrdrb = "pgbrdrb";
    public const string Pgbrdrl = "pgbrdrl";
    public const string Pgbrdrr = "pgbrdrr";
    public const string Brdrart = "brdrart";
    public const string Pgbrdropt = "pgbrdropt";
    public const string Pgbrdrsnap = "pgbrdrsnap";
    public const string Sectexpand = "sectexpand";
    public const string Sectlinegrid = "sectlinegrid";
    public const string Sectdefaultcl = "sectdefaultcl";
    public const string Sectspecifycl = "sectspecifycl";
    public const string Sectspecifyl = "sectspecifyl";
    public const string SectspecifygenN = "sectspecifygenN";
    /// <summary>
    /// Header and footer destinations. The unsuffixed forms apply to all pages, while the l, r and
    /// f suffixes mean left page, right page and first page.
    /// </summary>
    public const string Header = "header";
    public const string Footer = "footer";
    public const string Headerl = "headerl";
    public const string Headerr = "headerr";
    public const string Headerf = "headerf";
    public const string Footerl = "footerl";
    public const string Footerr = "footerr";
    public const string Footerf = "footerf";
    /// <summary>
    /// Default tab spacing in twips; \deftab720 places default stops every half inch.
    /// </summary>
    public const string Deftab = "deftab";
    /// <summary>
    /// Ends the current paragraph. The paragraph formatting in effect at this point belongs to the
    /// paragraph just ended.
    /// </summary>
    public const string Par = "par";
    /// <summary>
    /// A line feed character, not a word. In RTF a backslash followed directly by a line break is a
    /// control symbol that acts like Par, and this value lets a tokenizer name that symbol.
    /// </summary>
    public const string Newline = "\n";
    /// <summary>
    /// Resets paragraph formatting to defaults, so properties from the previous paragraph do not
    /// carry over into the next.
    /// </summary>
    public const string Pard = "pard";
    /// <summary>
    /// Marks a paragraph as inside a table. Itap gives the nesting depth: \itap1 is a top-level
    /// table and \itap2 a table inside a cell.
    /// </summary>
    public const string Intbl = "intbl";
    public const string Itap = "itap";
    /// <summary>
    /// Keep holds the paragraph's lines on one page, and Keepn keeps the paragraph on the same page
    /// as the next one.
    /// </summary>
    public const string Keep = "keep";
    public const string Keepn = "keepn";
    public const string Level = "level";
    public const string Nowidctlpar = "nowidctlpar";
    public const string Widctlpar = "widctlpar";
    /// <summary>
    /// Outline level from 0 to 8, with level 0 at the top.
    /// </summary>
    public const string Outlinelevel = "outlinelevel";
    public const string Pagebb = "pagebb";
    public const string Contextualspace = "contextualspace";
    public const string Wraparound = "wraparound";
    /// <summary>
    /// Paragraph alignment: centre, justified, left, right and distributed. Left is the default
    /// when none is given.
    /// </summary>
    public const string Qc = "qc";
    public const string Qj = "qj";
    public const string Ql = "ql";
    public const string Qr = "qr";
    public const string Qd = "qd";
    public const string Qk = "qk";
    /// <summary>
    /// First-line indent relative to the left indent, in twips. A negative value makes a hanging
    /// indent: \fi-360\li720 starts the first line at 360 twips and wraps the rest at 720.
    /// </summary>
    public const string Fi = "fi";
    /// <summary>
    /// Cufi and Curi give indents in hundredths of a character unit instead of twips.
    /// </summary>
    public const string Cufi = "cufi";
    /// <summary>
    /// Li and Ri are the left and right indents. Lin and Rin measure from the leading and trailing
    /// edges, which swap sides in right-to-left paragraphs.
    /// </summary>
    public const string Li = "li";
    public const string Lin = "lin";
    public const string Ri = "ri";
    public const string Rin = "rin";
    public const string Curi = "curi";
    /// <summary>
    /// Space before and after the paragraph, in twips, so \sb240 adds 12 points above it. Sbauto
    /// and Saauto let automatic spacing replace these values.
    /// </summary>
    public const string Sb = "sb";
    public const string Sa = "sa";
    public const string Sbauto = "sbauto";
    public const string Saauto = "saauto";
    /// <summary>
    /// Line spacing. With \slmult1 the value counts 240ths of single spacing, so \sl360\slmult1 is
    /// 1.5 lines. With \slmult0 a negative value is exact twips and a positive one a minimum.
    /// </summary>
    public const string Sl = "sl";
    public const string Slmult = "slmult";
    public const string Rtlpar = "rtlpar";
    public const string Ltrpar = "ltrpar";
    /// <summary>
    /// Tab stop position in twips. Kind words such as Tqr, Tqc and Tqdec, and leader words such as
    /// Tldot, come before the Tx they modify, so \tqr\tldot\tx8640 is a dotted right tab at six
    /// inches. Tb sets a bar at a position instead of a stop.
    /// </summary>
    public const string Tx = "tx";
    public const string Tqr = "tqr";
    public const string Tqc = "tqc";
    public const string Tqdec = "tqdec";
    public const string Tb = "tb";
    public const string Tldot = "tldot";
    public const string Tlmdot = "tlmdot";
    public const string Tlhyph = "tlhyph";
    public const string Tlul = "tlul";
    public const string Tlth = "tlth";
    public const string Tleq = "tleq";
    /// <summary>
    /// Pntext carries the already-formatted number or bullet for older readers. Pn and the words
    /// after it describe that numbering in the older paragraph numbering scheme.
    /// </summary>
    public const string Pntext = "pntext";
    public const string Pn = "pn";
    /// <summary>
    /// Pnlvl takes a level from 1 to 9. Pnlvlblt, Pnlvlbody and Pnlvlcont mean a bullet, simple
    /// body numbering, and a continuation paragraph without a number.
    /// </summary>
    public const string Pnlvl = "pnlvl";
    public const string Pnlvlblt = "pnlvlblt";
    public const string Pnlvlbody = "pnlvlbody";
    public const string Pnlvlcont = "pnlvlcont";
    /// <summary>
    /// Number formats of the older scheme: Pndec gives 1, 2, 3; Pncard One, Two; Pnord 1st, 2nd;
    /// and Pnordt First, Second. The later words choose digit or letter systems for other scripts.
    /// </summary>
    public const string Pncard = "pncard";
    public const string Pndec = "pndec";
    public const string Pnucltr = "pnucltr";
    public const string Pnucrm = "pnucrm";
    public const string Pnlcltr = "pnlcltr";
    public const string Pnlcrm = "pnlcrm";
    public const string Pnord = "pnord";
    public const string Pnordt = "pnordt";
    public const string Pnbidia = "pnbidia";
    public const string Pnbidib = "pnbidib";
    public const string Pnaiu = "pnaiu";
    public const string Pnaiud = "pnaiud";
    public const string Pnaiueo = "pnaiueo";
    public const string Pnaiueod = "pnaiueod";
    public const string Pnchosung = "pnchosung";
    public const string Pncnum = "pncnum";
    public const string Pndbnum = "pndbnum";
    public const string Pndbnumd = "pndbnumd";
    public const string Pndbnumk = "pndbnumk";
    public const string Pndbnuml = "pndbnuml";
    public const string Pndbnumt = "pndbnumt";
    public const string Pndecd = "pndecd";
    public const string Pnganada = "pnganada";
    public const string Pngbnum = "pngbnum";
    public const string Pngbnumd = "pngbnumd";
    public const string Pngbnumk = "pngbnumk";
    public const string Pngbnuml = "pngbnuml";
    public const string Pniroha = "pniroha";
    public const string Pnirohad = "pnirohad";
    public const string Pnuldash = "pnuldash";
    public const string Pnuldashd = "pnuldashd";
    public const string Pnuldashdd = "pnuldashdd";
    public const string Pnulhair = "pnulhair";
    public const string Pnulth = "pnulth";
    public const string Pnulwave = "pnulwave";
    public const string Pnzodiac = "pnzodiac";
    public const string Pnzodiacd = "pnzodiacd";
    public const string Pnzodiacl = "pnzodiacl";
    /// <summary>
    /// Formatting of the number itself, following the B, I, Caps, Ul and F words used for ordinary
    /// text.
    /// </summary>
    public const string Pnb = "pnb";
    public const string Pni = "pni";
    public const string Pncaps = "pncaps";
    public const string Pnscaps = "pnscaps";
    public const string Pnul = "pnul";
    public const string Pnuld = "pnuld";
    public const string Pnuldb = "pnuldb";
    public const string Pnulnone = "pnulnone";
    public const string Pnulw = "pnulw";
    public const string Pnstrike = "pnstrike";
    public const string Pncf = "pncf";
    public const string Pnf = "pnf";
    public const string Pnfs = "pnfs";
    /// <summary>
    /// Pnindent is the distance from the left indent to the text, and Pnsp the gap after the
    /// number. Pnstart is the starting value. Pntxtb and Pntxta put text before and after the
    /// number, so ( and ) around 1 give (1).
    /// </summary>
    public const string Pnindent = "pnindent";
    public const string Pnsp = "pnsp";
    public const string Pnprev = "pnprev";
    public const string Pnqc = "pnqc";
    public const string Pnql = "pnql";
    public const string Pnqr = "pnqr";
    public const string Pnstart = "pnstart";
    public const string Pntxta = "pntxta";
    public const string Pntxtb = "pntxtb";
    /// <summary>
    /// Selects a list override by its number, linking the paragraph to the list tables. Ilvl
    /// chooses the level inside that list, from 0 to 8.
    /// </summary>
    public const string Ls = "ls";
    public const string Ilvl = "ilvl";
    /// <summary>
    /// Formatted list number text for readers that do not process Ls. A reader that builds numbers
    /// from the list table can skip this group, so the number does not appear twice.
    /// </summary>
    public const string Listtext = "listtext";
    /// <summary>
    /// Each of these starts the border of one side, and Box starts all four. One style word such as
    /// Brdrs or Brdrdb follows, then Brdrw and Brdrcf.
    /// </summary>
    public const string Brdrt = "brdrt";
    public const string Brdrb = "brdrb";
    public const string Brdrl = "brdrl";
    public const string Brdrr = "brdrr";
    public const string Box = "box";
    /// <summary>
    /// Border style words; one of them belongs to each side.
    /// </summary>
    public const string Brdrs = "brdrs";
    public const string Brdrth = "brdrth";
    public const string Brdrdb = "brdrdb";
    public const string Brdrdot = "brdrdot";
    public const string Brdrdash = "brdrdash";
    public const string Brdrdashsm = "brdrdashsm";
    public const string Brdrdashd = "brdrdashd";
    public const string Brdrdashdd = "brdrdashdd";
    public const string Brdrtnthsg = "brdrtnthsg";
    public const string Brdrthtnsg = "brdrthtnsg";
    public const string Brdrtnthtnsg = "brdrtnthtnsg";
    public const string Brdrtnthmg = "brdrtnthmg";
    public const string Brdrthtnmg = "brdrthtnmg";
    public const string Brdrtnthtnmg = "brdrtnthtnmg";
    public const string Brdrtnthlg = "brdrtnthlg";
    public const string Brdrthtnlg = "brdrthtnlg";
    public const string Brdremboss = "brdremboss";
    public const string Brdrengrave = "brdrengrave";
    public const string Brdrframe = "brdrframe";
    /// <summary>
    /// Border line width in twips; \brdrw15 is three quarters of a point. Brdrcf is a color table
    /// index, and Brsp is the space between border and text in twips.
    /// </summary>
    public const string Brdrw = "brdrw";
    public const string Brdrcf = "brdrcf";
    public const string Brsp = "brsp";
    public const string Brdrtbl = "brdrtbl";
    /// <summary>
    /// Shading percentage in hundredths, so \shading5000 is 50%. The Bg words choose a hatch
    /// pattern, and Cfpat and Cbpat give its foreground and background colours as color table
    /// indices.
    /// </summary>
    public const string Shading = "shading";
    public const string Bghoriz = "bghoriz";
    public const string Bgvert = "bgvert";
    public const string Bgfdiag = "bgfdiag";
    public const string Bgbdiag = "bgbdiag";
    public const string Bgcross = "bgcross";
    public const string Bgdcross = "bgdcross";
    public const string Bgdkhoriz = "bgdkhoriz";
    public const string Bgdkvert = "bgdkvert";
    public const string Bgdkfdiag = "bgdkfdiag";
    public const string Bgdkbdiag = "bgdkbdiag";
    public const string Bgdkcross = "bgdkcross";
    public const string Bgdkdcross = "bgdkdcross";
    public const string Cbpat = "cbpat";
    public const string Cfpat = "cfpat";
    /// <summary>
    /// Footnote destination. Chftn, in the text and inside the note, produces the automatic note
    /// number, and Ftnalt makes the note an endnote.
    /// </summary>
    public const string Footnote = "footnote";
    public const string Chftn = "chftn";
    public const string Ftnalt = "ftnalt";
    /// <summary>
    /// Frame size in twips. The Ph words choose the horizontal reference (margin, page or column),
    /// and the Pv words the vertical one (margin, page or paragraph).
    /// </summary>
    public const string Absw = "absw";
    public const string Absh = "absh";
    public const string Phmrg = "phmrg";
    public const string Phpg = "phpg";
    public const string Phcol = "phcol";
    /// <summary>
    /// Posx is an absolute offset in twips, and Posnegx allows a negative one. Posxc, Posxi, Posxo,
    /// Posxr and Posxl instead align the frame centre, inside, outside, right or left against the
    /// reference. The Posy words mirror this vertically.
    /// </summary>
    public const string Posx = "posx";
    public const string Posnegx = "posnegx";
    public const string Posxc = "posxc";
    public const string Posxi = "posxi";
    public const string Posxo = "posxo";
    public const string Posxr = "posxr";
    public const string Posxl = "posxl";
    public const string Pvmrg = "pvmrg";
    public const string Pvpg = "pvpg";
    public const string Pvpara = "pvpara";
    public const string Posy = "posy";
    public const string Posnegy = "posnegy";
    public const string Posyil = "posyil";
    public const string Posyt = "posyt";
    public const string Posyc = "posyc";
    public const string Posyb = "posyb";
    public const string Posyin = "posyin";
    public const string Posyout = "posyout";
    public const string Abslock = "abslock";
    public const string Nowrap = "nowrap";
    /// <summary>
    /// Distance between the frame and the surrounding text, in twips: Dxfrtext on all sides,
    /// Dfrmtxtx left and right only, and Dfrmtxty top and bottom only.
    /// </summary>
    public const string Dxfrtext = "dxfrtext";
    public const string Dfrmtxtx = "dfrmtxtx";
    public const string Dfrmtxty = "dfrmtxty";
    public const string Overlay = "overlay";
    /// <summary>
    /// Dropcapli is the number of lines a drop capital spans, and Dropcapt is its type.
    /// </summary>
    public const string Dropcapli = "dropcapli";
    public const string Dropcapt = "dropcapt";
    public const string Absnoovrlp = "absnoovrlp";
    /// <summary>
    /// Text flow in a frame: left-to-right then top-to-bottom, top-to-bottom then right-to-left,
    /// bottom-to-top then left-to-right, and vertical forms of the first two.
    /// </summary>
    public const string Frmtxlrtb = "frmtxlrtb";
    public const string Frmtxtbrl = "frmtxtbrl";
    public const string Frmtxbtlr = "frmtxbtlr";
    public const string Frmtxlrtbv = "frmtxlrtbv";
    public const string Frmtxtbrlv = "frmtxtbrlv";
    /// <summary>
    /// Starts a row definition and resets row properties. The row and cell words after it, up to
    /// the last Cellx, describe that row, and after its Cell marks a Row ends it. Each row carries
    /// its own full definition.
    /// </summary>
    public const string Trowd = "trowd";
    /// <summary>
    /// Irow is the zero-based row index, and Irowband the index that leaves out header rows.
    /// Lastrow marks the final row of the table.
    /// </summary>
    public const string Irow = "irow";
    public const string Irowband = "irowband";
    public const string Row = "row";
    public const string Lastrow = "lastrow";
    public const string Tcelld = "tcelld";
    /// <summary>
    /// Nested tables end cells and rows with Nestcell and Nestrow, and their row definitions sit in
    /// a Nesttableprops destination. Nonesttables holds a substitute for readers without nested
    /// table support.
    /// </summary>
    public const string Nestcell = "nestcell";
    public const string Nestrow = "nestrow";
    public const string Nesttableprops = "nesttableprops";
    public const string Nonesttables = "nonesttables";
    /// <summary>
    /// Half the space between the texts of adjacent cells, in twips; \trgaph108 leaves 216 twips
    /// between neighbouring cells.
    /// </summary>
    public const string Trgaph = "trgaph";
    /// <summary>
    /// The right edge of a cell, measured absolutely from the row origin rather than as a width. So
    /// \cellx2880\cellx5760 makes two cells, each 2880 twips (two inches) wide. Cell border and
    /// shading words come before the Cellx they belong to.
    /// </summary>
    public const string Cellx = "cellx";
    /// <summary>
    /// Ends the content of a cell. A row has one Cell for each of its Cellx words.
    /// </summary>
    public const string Cell = "cell";
    /// <summary>
    /// Clmgf marks the first cell of a horizontally merged range, and each following Clmrg cell
    /// joins it. Clvmgf and Clvmrg do the same across rows, so a cell spanning three rows appears
    /// as Clvmgf in the first row and Clvmrg in the next two.
    /// </summary>
    public const string Clmgf = "clmgf";
    public const string Clmrg = "clmrg";
    public const string Clvmgf = "clvmgf";
    public const string Clvmrg = "clvmrg";
    /// <summary>
    /// Tblind is the table indent, read in the unit that Tblindtype chooses; these are the same fts
    /// units the width words use.
    /// </summary>
    public const string Tblindtype = "tblindtype";
    public const string Tblind = "tblind";
    public const string Taprtl = "taprtl";
    /// <summary>
    /// \trautofit1 lets the row size its columns to their content. Trhdr repeats the row at the top
    /// of each page, and Trkeep keeps the row from splitting across pages.
    /// </summary>
    public const string Trautofit = "trautofit";
    public const string Trhdr = "trhdr";
    public const string Trkeep = "trkeep";
    public const string Trkeepfollow = "trkeepfollow";
    public const string Trleft = "trleft";
    public const string Trqc = "trqc";
    public const string Trql = "trql";
    public const string Trqr = "trqr";
    /// <summary>
    /// Row height in twips: a positive value is a minimum, a negative value is exact, and 0 is
    /// automatic.
    /// </summary>
    public const string Trrh = "trrh";
    /// <summary>
    /// Default cell padding for the row. Each value pairs with an f word giving its unit, where 3
    /// means twips, so \trpaddl108\trpaddfl3 is 108 twips of left padding.
    /// </summary>
    public const string Trpaddb = "trpaddb";
    public const string Trpaddl = "trpaddl";
    public const string Trpaddr = "trpaddr";
    public const string Trpaddt = "trpaddt";
    public const string Trpaddfb = "trpaddfb";
    public const string Trpaddfl = "trpaddfl";
    public const string Trpaddfr = "trpaddfr";
    public const string Trpaddft = "trpaddft";
    /// <summary>
    /// Cell spacing, using the same value-plus-unit pairing as the padding words.
    /// </summary>
    public const string Trspdl = "trspdl";
    public const string Trspdt = "trspdt";
    public const string Trspdb = "trspdb";
    public const string Trspdr = "trspdr";
    public const string Trspdfl = "trspdfl";
    public const string Trspdft = "trspdft";
    public const string Trspdfb = "trspdfb";
    public const string Trspdfr = "trspdfr";
    /// <summary>
    /// Preferred row width, with its unit in TrftsWidth. With unit 2 the value counts fiftieths of
    /// a percent, so \trftsWidth2\trwWidth5000 asks for 100% of the available width. The B and A
    /// forms size the empty space before and after the row's cells. These values are mixed case and
    /// must keep that exact spelling, since control words are case-sensitive.
    /// </summary>
    public const string TrwWidth = "trwWidth";
    public const string TrftsWidth = "trftsWidth";
    public const string TrwWidthB = "trwWidthB";
    public const string TrftsWidthB = "trftsWidthB";
    public const string TrwWidthA = "trwWidthA";
    public const string TrftsWidthA = "trftsWidthA";
    /// <summary>
    /// Row shading colours as color table indices. Trshdng is the percentage in hundredths, and the
    /// Trbg words give the hatch pattern.
    /// </summary>
    public const string Trcbpat = "trcbpat";
    public const string Trcfpat = "trcfpat";
    public const string Trpat = "trpat";
    public const string Trshdng = "trshdng";
    public const string Trbgbdiag = "trbgbdiag";
    public const string Trbgcross = "trbgcross";
    public const string Trbgdcross = "trbgdcross";
    public const string Trbgdkbdiag = "trbgdkbdiag";
    public const string Trbgdkcross = "trbgdkcross";
    public const string Trbgdkdcross = "trbgdkdcross";
    public const string Trbgdkfdiag = "trbgdkfdiag";
    public const string Trbgdkhor = "trbgdkhor";
    public const string Trbgdkvert = "trbgdkvert";
    public const string Trbgfdiag = "trbgfdiag";
    public const string Trbghoriz = "trbghoriz";
    public const string Trbgvert = "trbgvert";
    /// <summary>
    /// Like the row width words, these mixed-case cell words must match exactly. ClFitText squeezes
    /// text to fit the cell, and ClNoWrap stops wrapping.
    /// </summary>
    public const string ClFitText = "clFitText";
    public const string ClNoWrap = "clNoWrap";
    /// <summary>
    /// Per-cell padding that replaces the row's Trpadd values, again as a value plus an f unit
    /// word.
    /// </summary>
    public const string Clpadl = "clpadl";
    public const string Clpadt = "clpadt";
    public const string Clpadb = "clpadb";
    public const string Clpadr = "clpadr";
    public const string Clpadfl = "clpadfl";
    public const string Clpadft = "clpadft";
    public const string Clpadfb = "clpadfb";
    public const string Clpadfr = "clpadfr";
    /// <summary>
    /// Preferred cell width. Cellx still fixes the actual right edge of the cell.
    /// </summary>
    public const string ClwWidth = "clwWidth";
    public const string ClftsWidth = "clftsWidth";
    /// <summary>
    /// Distance between a positioned table and the surrounding text. The Tp and Tpos words that
    /// follow place the table the same way the Ph, Pv and Pos words place a frame.
    /// </summary>
    public const string TdfrmtxtLeft = "tdfrmtxtLeft";
    public const string TdfrmtxtRight = "tdfrmtxtRight";
    public const string TdfrmtxtTop = "tdfrmtxtTop";
    public const string TdfrmtxtBottom = "tdfrmtxtBottom";
    public const string Tabsnoovrlp = "tabsnoovrlp";
    public const string Tphcol = "tphcol";
    public const string Tphmrg = "tphmrg";
    public const string Tphpg = "tphpg";
    public const string Tposnegx = "tposnegx";
    public const string Tposnegy = "tposnegy";
    public const string Tposx = "tposx";
    public const string Tposxc = "tposxc";
    public const string Tposxi = "tposxi";
    public const string Tposxl = "tposxl";
    public const string Tposxo = "tposxo";
    public const string Tposxr = "tposxr";
    public const string Tposy = "tposy";
    public const string Tposyb = "tposyb";
    public const string Tposyc = "tposyc";
    public const string Tposyil = "tposyil";
    public const string Tposyin = "tposyin";
    public const string Tposyout = "tposyout";
    public const string Tposyt = "tposyt";
    public const string Tpvmrg = "tpvmrg";
    public const string Tpvpara = "tpvpara";
    public const string Tpvpg = "tpvpg";
    public const string Rtlrow = "rtlrow";
    public const string Ltrrow = "ltrrow";
    /// <summary>
    /// Row border words set the outer borders, and Trbrdrh and Trbrdrv the inside horizontal and
    /// vertical lines. Clbrdr words set the sides of one cell. All are followed by ordinary Brdr
    /// style words, and Brdrnil stands for no border.
    /// </summary>
    public const string Trbrdrt = "trbrdrt";
    public const string Trbrdrl = "trbrdrl";
    public const string Trbrdrb = "trbrdrb";
    public const string Trbrdrr = "trbrdrr";
    public const string Trbrdrh = "trbrdrh";
    public const string Trbrdrv = "trbrdrv";
    public const string Brdrnil = "brdrnil";
    public const string Clbrdrb = "clbrdrb";
    public const string Clbrdrt = "clbrdrt";
    public const string Clbrdrl = "clbrdrl";
    public const string Clbrdrr = "clbrdrr";
    /// <summary>
    /// Diagonal lines across a cell, starting from the upper left and from the lower left corner.
    /// </summary>
    public const string Cldglu = "cldglu";
    public const string Cldgll = "cldgll";
    public const string Clshdrawnil = "clshdrawnil";
    public const string Clshdng = "clshdng";
    public const string Clshdngraw = "clshdngraw";
    public const string Clbghoriz = "clbghoriz";
    public const string Rawclbghoriz = "rawclbghoriz";
    public const string Clbgvert = "clbgvert";
    public const string Rawclbgvert = "rawclbgvert";
    public const string Clbgfdiag = "clbgfdiag";
    public const string Rawclbgfdiag = "rawclbgfdiag";
    public const string Clbgbdiag = "clbgbdiag";
    public const string Rawclbgbdiag = "rawclbgbdiag";
    public const string Clbgcross = "clbgcross";
    public const string Rawclbgcross = "rawclbgcross";
    public const string Clbgdcross = "clbgdcross";
    public const string Rawclbgdcross = "rawclbgdcross";
    public const string Clbgdkhor = "clbgdkhor";
    public const string Rawclbgdkhor = "rawclbgdkhor";
    public const string Clbgdkvert = "clbgdkvert";
    public const string Rawclbgdkvert = "rawclbgdkvert";
    public const string Clbgdkfdiag = "clbgdkfdiag";
    public const string Rawclbgdkfdiag = "rawclbgdkfdiag";
    public const string Clbgdkbdiag = "clbgdkbdiag";
    public const string Rawclbgdkbdiag = "rawclbgdkbdiag";
    public const string Clbgdkcross = "clbgdkcross";
    public const string Rawclbgdkcross = "rawclbgdkcross";
    public const string Clbgdkdcross = "clbgdkdcross";
    public const string Rawclbgdkdcross = "rawclbgdkdcross";
    /// <summary>
    /// Foreground and background colours of the cell pattern, as color table indices.
    /// </summary>
    public const string Clcfpat = "clcfpat";
    public const string Clcfpatraw = "clcfpatraw";
    public const string Clcbpat = "clcbpat";
    public const string Clcbpatraw = "clcbpatraw";
    /// <summary>
    /// Vertical alignment inside the cell: top, centre or bottom.
    /// </summary>
    public const string Clvertalt = "clvertalt";
    public const string Clvertalc = "clvertalc";
    public const string Clvertalb = "clvertalb";
    /// <summary>
    /// Text flow inside a cell, the same set of directions as the frame flow words.
    /// </summary>
    public const string Cltxlrtb = "cltxlrtb";
    public const string Cltxtbrl = "cltxtbrl";
    public const string Cltxbtlr = "cltxbtlr";
    public const string Cltxlrtbv = "cltxlrtbv";
    public const string Cltxtbrlv = "cltxtbrlv";
    /// <summary>
    /// Resets character formatting to defaults, so a run starts from a known state before its own
    /// words apply.
    /// </summary>
    public const string Plain = "plain";
    /// <summary>
    /// Toggle words such as B, I, Caps, Scaps, Strike, Shad, V and Ul are on when bare and off with
    /// parameter 0, so \b turns bold on and \b0 turns it off. One-letter values such as b, f, i, s
    /// and v need the whole word matched.
    /// </summary>
    public const string B = "b";
    public const string Caps = "caps";
    /// <summary>
    /// Cf and Cb are color table indices for text and background; \cf0 picks the first entry.
    /// </summary>
    public const string Cb = "cb";
    public const string Cf = "cf";
    /// <summary>
    /// Horizontal character scale in percent; 100 is unscaled.
    /// </summary>
    public const string Charscalex = "charscalex";
    public const string Deleted = "deleted";
    public const string Dn = "dn";
    /// <summary>
    /// Expnd spaces characters in quarter points, and Expndtw in twips, so \expnd4 and \expndtw20
    /// each add one point.
    /// </summary>
    public const string Expnd = "expnd";
    public const string Expndtw = "expndtw";
    /// <summary>
    /// Font table index; \f0 picks the font numbered 0 in the font table.
    /// </summary>
    public const string F = "f";
    /// <summary>
    /// Font size in half-points, so \fs24 is 12 points and \fs21 is 10.5.
    /// </summary>
    public const string Fs = "fs";
    public const string I = "i";
    /// <summary>
    /// Language of the run, as a numeric identifier.
    /// </summary>
    public const string Lang = "lang";
    public const string Langnp = "langnp";
    public const string Ltrch = "ltrch";
    public const string Rtlch = "rtlch";
    public const string Nosupersub = "nosupersub";
    public const string Scaps = "scaps";
    public const string Shad = "shad";
    public const string Strike = "strike";
    public const string Sub = "sub";
    public const string Super = "super";
    public const string Ul = "ul";
    public const string Uld = "uld";
    public const string Uldash = "uldash";
    public const string Uldashd = "uldashd";
    public const string Uldashdd = "uldashdd";
    public const string Uldb = "uldb";
    public const string Ulhwave = "ulhwave";
    public const string Ulldash = "ulldash";
    public const string Ulnone = "ulnone";
    public const string Ulth = "ulth";
    public const string Ulthd = "ulthd";
    public const string Ulthdash = "ulthdash";
    public const string Ulthdashd = "ulthdashd";
    public const string Ulthdashdd = "ulthdashdd";
    public const string Ulthldash = "ulthldash";
    public const string Ululdbwave = "ululdbwave";
    public const string Ulw = "ulw";
    public const string Ulwave = "ulwave";
    public const string Up = "up";
    /// <summary>
    /// Hidden text; it toggles like B.
    /// </summary>
    public const string V = "v";
    /// <summary>
    /// A border around a character run, followed by Brdr words. Chcbpat is the run's shading
    /// background colour.
    /// </summary>
    public const string Chbrdr = "chbrdr";
    public const string Chcbpat = "chcbpat";
    public const string Revised = "revised";
    /// <summary>
    /// An associated font index, used next to F in runs that mix scripts.
    /// </summary>
    public const string Af = "af";
    /// <summary>
    /// Highlight colour as a color table index; \highlight0 means no highlight.
    /// </summary>
    public const string Highlight = "highlight";
    public const string Lbr = "lbr";
    /// <summary>
    /// Special character words. Each stands for one character and takes no parameter, so a reader
    /// emits the character directly: Endash and Emdash for dashes, Lquote and Rquote for curly
    /// quotes, and Emspace, Enspace and Qmspace for wide spaces. Tab inserts a tab, and Chpgn the
    /// current page number.
    /// </summary>
    public const string Bullet = "bullet";
    public const string Chpgn = "chpgn";
    public const string Tab = "tab";
    public const string Endash = "endash";
    public const string Emdash = "emdash";
    public const string Rquote = "rquote";
    public const string Lquote = "lquote";
    public const string Rdblquote = "rdblquote";
    public const string Ldblquote = "ldblquote";
    public const string Emspace = "emspace";
    public const string Enspace = "enspace";
    public const string Qmspace = "qmspace";
    /// <summary>
    /// Bookmark start and end destinations. Each holds the bookmark name as text, and a start and
    /// end with the same name enclose the bookmarked range.
    /// </summary>
    public const string Bkmkstart = "bkmkstart";
    public const string Bkmkend = "bkmkend";
    /// <summary>
    /// Generator holds, as text ending in a semicolon, the name of the program that wrote the file.
    /// </summary>
    public const string Generator = "generator";
    public const string Xmlns = "xmlns";
    /// <summary>
    /// Document-level landscape flag; the section-level form is Lndscpsxn.
    /// </summary>
    public const string Landscape = "landscape";
    public const string Gutterprl = "gutterprl";
    /// <summary>
    /// Page, Column and Line insert a page, column or line break inside a paragraph without ending
    /// it.
    /// </summary>
    public const string Page = "page";
    public const string Column = "column";
    public const string Line = "line";
    /// <summary>
    /// A field has the form {\field{\*\fldinst instruction}{\fldrslt result}}. Fldinst holds the
    /// instruction text, and Fldrslt the last computed result, which readers display. Flddirty asks
    /// for an update on open, Fldlock blocks updates, and Fldedit and Fldpriv mark edited or
    /// private results.
    /// </summary>
    public const string Field = "field";
    public const string Flddirty = "flddirty";
    public const string Fldedit = "fldedit";
    public const string Fldlock = "fldlock";
    public const string Fldpriv = "fldpriv";
    public const string Fldinst = "fldinst";
    public const string Fldrslt = "fldrslt";
    /// <summary>
    /// Binary data attached to a field, written in hex.
    /// </summary>
    public const string Datafield = "datafield";
    /// <summary>
    /// Form field data inside a field instruction. Fftype chooses a text box, checkbox or dropdown
    /// (0, 1 or 2), and Ffname is the field name. Ffdeftext or Ffdefres holds the default, Ffres
    /// the current result, and each Ffl one dropdown entry.
    /// </summary>
    public const string Formfield = "formfield";
    public const string Fftype = "fftype";
    public const string Ffownhelp = "ffownhelp";
    public const string Ffownstat = "ffownstat";
    public const string Ffprot = "ffprot";
    public const string Ffsize = "ffsize";
    public const string Fftypetxt = "fftypetxt";
    public const string Ffrecalc = "ffrecalc";
    public const string Ffhaslistbox = "ffhaslistbox";
    /// <summary>
    /// The maximum length of a text form field, with 0 meaning unlimited. Ffhps is the checkbox
    /// size in half-points.
    /// </summary>
    public const string Ffmaxlen = "ffmaxlen";
    public const string Ffhps = "ffhps";
    public const string Ffname = "ffname";
    public const string Ffdeftext = "ffdeftext";
    public const string Ffdefres = "ffdefres";
    public const string Ffformat = "ffformat";
    public const string Ffhelptext = "ffhelptext";
    public const string Ffstattext = "ffstattext";
    public const string Ffentrymcr = "ffentrymcr";
    public const string Ffexitmcr = "ffexitmcr";
    public const string Ffl = "ffl";
    public const string Ffres = "ffres";
    /// <summary>
    /// Picture destination. A format word such as Emfblip, Pngblip, Jpegblip, Wmetafile or Dibitmap
    /// says how to read the data, which follows as hex pairs, or as raw bytes after Bin. Shppict
    /// wraps a newer form and Nonshppict a substitute for older readers, so a reader that takes one
    /// should skip the other, or the picture shows twice.
    /// </summary>
    public const string Pict = "pict";
    public const string Emfblip = "emfblip";
    public const string Pngblip = "pngblip";
    public const string Jpegblip = "jpegblip";
    public const string Shppict = "shppict";
    public const string Nonshppict = "nonshppict";
    public const string Macpict = "macpict";
    public const string Pmmetafile = "pmmetafile";
    /// <summary>
    /// Wmetafile and Pmmetafile take a mapping or type parameter. Wbmbitspixel, Wbmplanes and
    /// Wbmwidthbytes describe a Wbitmap.
    /// </summary>
    public const string Wmetafile = "wmetafile";
    public const string Dibitmap = "dibitmap";
    public const string Wbitmap = "wbitmap";
    public const string Wbmbitspixel = "wbmbitspixel";
    public const string Wbmplanes = "wbmplanes";
    public const string Wbmwidthbytes = "wbmwidthbytes";
    /// <summary>
    /// Picw and Pich give the source size. Picwgoal and Pichgoal give the display size in twips,
    /// and Picscalex and Picscaley scale it in percent, so \picwgoal2880\picscalex50 shows 1440
    /// twips, one inch.
    /// </summary>
    public const string Picw = "picw";
    public const string Pich = "pich";
    public const string Picwgoal = "picwgoal";
    public const string Pichgoal = "pichgoal";
    public const string Picscalex = "picscalex";
    public const string Picscaley = "picscaley";
    public const string Picprop = "picprop";
    public const string Defshp = "defshp";
    /// <summary>
    /// Crop amounts in twips from each edge.
    /// </summary>
    public const string Piccropt = "piccropt";
    public const string Piccropb = "piccropb";
    public const string Piccropl = "piccropl";
    public const string Piccropr = "piccropr";
    public const string Picbmp = "picbmp";
    public const string Picbpp = "picbpp";
    /// <summary>
    /// \bin N is followed by exactly N bytes of raw data. These bytes must be read without
    /// tokenizing, since they may contain braces or backslashes, and normal parsing resumes after
    /// the last one.
    /// </summary>
    public const string Bin = "bin";
    /// <summary>
    /// Blipupi is units per inch, Blipuid a unique identifier, and Bliptag a tag that lets several
    /// pictures share one image.
    /// </summary>
    public const string Blipupi = "blipupi";
    public const string Blipuid = "blipuid";
    public const string Bliptag = "bliptag";
    /// <summary>
    /// Embedded or linked object. The kind words say how it is stored: embedded, linked,
    /// auto-linked, subscriber, publisher, icon, HTML or control. Objclass and Objname identify the
    /// object, and Objdata holds its data as hex. Result, with an Rslt word, holds a displayable
    /// substitute.
    /// </summary>
    public const string Object = "object";
    public const string Objemb = "objemb";
    public const string Objlink = "objlink";
    public const string Objautlink = "objautlink";
    public const string Objsub = "objsub";
    public const string Objpub = "objpub";
    public const string Objicemb = "objicemb";
    public const string Objhtml = "objhtml";
    public const string Objocx = "objocx";
    public const string Linkself = "linkself";
    public const string Objlock = "objlock";
    public const string Objupdate = "objupdate";
    public const string Objclass = "objclass";
    public const string Objname = "objname";
    public const string Objtime = "objtime";
    /// <summary>
    /// Object size in twips. The Objcrop words crop it, and Objscalex and Objscaley scale it in
    /// percent.
    /// </summary>
    public const string Objh = "objh";
    public const string Objw = "objw";
    public const string Objsetsize = "objsetsize";
    public const string Objalign = "objalign";
    public const string Objtransy = "objtransy";
    public const string Objcropt = "objcropt";
    public const string Objcropb = "objcropb";
    public const string Objcropl = "objcropl";
    public const string Objcropr = "objcropr";
    public const string Objscalex = "objscalex";
    public const string Objscaley = "objscaley";
    public const string Objdata = "objdata";
    public const string Objalias = "objalias";
    public const string Objsect = "objsect";
    public const string Rsltrtf = "rsltrtf";
    public const string Rsltpict = "rsltpict";
    public const string Rsltbmp = "rsltbmp";
    public const string Rslttxt = "rslttxt";
    public const string Rslthtml = "rslthtml";
    public const string Rsltmerge = "rsltmerge";
    public const string Result = "result";
    /// <summary>
    /// Shape group. Shpinst holds the shape properties and text, and Shprslt a picture substitute
    /// for readers that do not draw shapes, so a reader that handles both shows the shape twice.
    /// </summary>
    public const string Shp = "shp";
    public const string Shpinst = "shpinst";
    public const string Shprslt = "shprslt";
    /// <summary>
    /// Shape bounds in twips, relative to the reference that the Shpbx and Shpby words choose.
    /// Width is Shpright minus Shpleft, so \shpleft1000\shpright3880 gives 2880 twips.
    /// </summary>
    public const string Shpleft = "shpleft";
    public const string Shptop = "shptop";
    public const string Shpbottom = "shpbottom";
    public const string Shpright = "shpright";
    public const string Shplid = "shplid";
    /// <summary>
    /// Stacking order; shapes with higher values are drawn above those with lower ones.
    /// </summary>
    public const string Shpz = "shpz";
    public const string Shpbxpage = "shpbxpage";
    public const string Shpbxmargin = "shpbxmargin";
    public const string Shpbxcolumn = "shpbxcolumn";
    public const string Shpbxignore = "shpbxignore";
    public const string Shpbypage = "shpbypage";
    public const string Shpbymargin = "shpbymargin";
    public const string Shpbypara = "shpbypara";
    public const string Shpbyignore = "shpbyignore";
    /// <summary>
    /// How text wraps around the shape, with Shpwrk choosing the sides. \shpfblwtxt1 puts the shape
    /// behind the text.
    /// </summary>
    public const string Shpwr = "shpwr";
    public const string Shpwrk = "shpwrk";
    public const string Shpfblwtxt = "shpfblwtxt";
    public const string Shplockanchor = "shplockanchor";
    public const string Shptxt = "shptxt";
    public const string Shpgrp = "shpgrp";
    /// <summary>
    /// Each shape property is a group {\sp{\sn name}{\sv value}}, where Sn holds a name and Sv its
    /// value as text. So the names from here on are not control words but text found inside Sn
    /// groups, and each value must be parsed according to its property.
    /// </summary>
    public const string Sp = "sp";
    public const string Sn = "sn";
    public const string Sv = "sv";
    public const string Posh = "posh";
    public const string Posrelh = "posrelh";
    public const string Posv = "posv";
    public const string Posrelv = "posrelv";
    /// <summary>
    /// Properties whose names start with f are booleans, written in Sv as 1 or 0.
    /// </summary>
    public const string FLayoutInCell = "fLayoutInCell";
    public const string FAllowOverlap = "fAllowOverlap";
    public const string FIsBullet = "fIsBullet";
    public const string RotationProperty = "Rotation";
    /// <summary>
    /// Rotation is stored in 16.16 fixed-point degrees, so 90 degrees is 90 * 65536 = 5898240.
    /// </summary>
    public const string Rotation = "rotation";
    public const string FFlipV = "fFlipV";
    public const string FFlipH = "fFlipH";
    /// <summary>
    /// Shape type number that selects the preset geometry; like any other property, it arrives
    /// through Sn.
    /// </summary>
    public const string ShapeType = "ShapeType";
    public const string WzName = "wzName";
    /// <summary>
    /// Array-valued properties such as this one are written as a semicolon-separated list that
    /// starts with the element size and the count.
    /// </summary>
    public const string PWrapPolygonVertices = "pWrapPolygonVertices";
    /// <summary>
    /// Wrap distances are in EMUs, 914400 to the inch, so 114300 is one eighth of an inch.
    /// </summary>
    public const string DxWrapDistLeft = "dxWrapDistLeft";
    public const string DyWrapDistTop = "dyWrapDistTop";
    public const string DxWrapDistRight = "dxWrapDistRight";
    public const string DyWrapDistBottom = "dyWrapDistBottom";
    public const string FBehindDocument = "fBehindDocument";
    public const string FIsButton = "fIsButton";
    public const string FHidden = "fHidden";
    public const string PihlShape = "pihlShape";
    public const string FArrowheadsOK = "fArrowheadsOK";
    public const string FBackground = "fBackground";
    public const string FDeleteAttachedObject = "fDeleteAttachedObject";
    public const string FEditedWrap = "fEditedWrap";
    public const string FHitTestFill = "fHitTestFill";
    public const string FHitTestLine = "fHitTestLine";
    public const string FInitiator = "fInitiator";
    public const string FNoFillHitTest = "fNoFillHitTest";
    public const string FNoHitTestPicture = "fNoHitTestPicture";
    public const string FNoLineDrawDash = "fNoLineDrawDash";
    public const string FOleIcon = "fOleIcon";
    public const string FOnDblClickNotify = "fOnDblClickNotify";
    public const string FOneD = "fOneD";
    public const string FPreferRelativeResize = "fPreferRelativeResize";
    public const string FPrint = "fPrint";
    public const string HspMaster = "hspMaster";
    public const string HspNext = "hspNext";
    public const string XLimo = "xLimo";
    public const string YLimo = "yLimo";
    public const string FLockRotation = "fLockRotation";
    public const string FLockAspectRatio = "fLockAspectRatio";
    public const string FLockAgainstSelect = "fLockAgainstSelect";
    public const string FLockCropping = "fLockCropping";
    public const string FLockVerticies = "fLockVerticies";
    public const string FLockText = "fLockText";
    public const string FLockAdjustHandles = "fLockAdjustHandles";
    public const string FLockAgainstGrouping = "fLockAgainstGrouping";
    public const string FLockShapeType = "fLockShapeType";
    /// <summary>
    /// Internal text margins, also in EMUs; 91440 is a tenth of an inch.
    /// </summary>
    public const string DxTextLeft = "dxTextLeft";
    public const string DyTextTop = "dyTextTop";
    public const string DxTextRight = "dxTextRight";
    public const string DyTextBottom = "dyTextBottom";
    public const string WrapText = "WrapText";
    public const string AnchorText = "anchorText";
    public const string TxflTextFlow = "txflTextFlow";
    public const string CdirFont = "cdirFont";
    public const string FAutoTextMargin = "fAutoTextMargin";
    public const string ScaleText = "scaleText";
    public const string LTxid = "lTxid";
    public const string FRotateText = "fRotateText";
    public const string FSelectText = "fSelectText";
    public const string FFitShapeToText = "fFitShapeToText";
    public const string FFitTextToShape = "fFitTextToShape";
    /// <summary>
    /// The Gtext properties describe text art: the string, its alignment, size and font, and a run
    /// of boolean style flags.
    /// </summary>
    public const string GtextUNICODE = "gtextUNICODE";
    public const string GtextAlign = "gtextAlign";
    public const string GtextSize = "gtextSize";
    public const string GtextSpacing = "gtextSpacing";
    public const string GtextFont = "gtextFont";
    public const string FGtext = "fGtext";
    public const string GtextFVertical = "gtextFVertical";
    public const string GtextFKern = "gtextFKern";
    public const string GtextFTight = "gtextFTight";
    public const string GtextFStretch = "gtextFStretch";
    public const string GtextFShrinkFit = "gtextFShrinkFit";
    public const string GtextFBestFit = "gtextFBestFit";
    public const string GtextFNormalize = "gtextFNormalize";
    public const string GtextFDxMeasure = "gtextFDxMeasure";
    public const string GtextFBold = "gtextFBold";
    public const string GtextFItalic = "gtextFItalic";
    public const string GtextFUnderline = "gtextFUnderline";
    public const string GtextFShadow = "gtextFShadow";
    public const string GtextFSmallcaps = "gtextFSmallcaps";
    public const string GtextFStrikethrough = "gtextFStrikethrough";
    public const string FGtextOK = "fGtextOK";
    public const string GtextFReverseRows = "gtextFReverseRows";
    public const string GtextRTF = "gtextRTF";
    /// <summary>
    /// Picture crops are fractions in 16.16 fixed point, so 16384 removes a quarter (16384 / 65536)
    /// from that edge.
    /// </summary>
    public const string CropFromTop = "cropFromTop";
    public const string CropFromBottom = "cropFromBottom";
    public const string CropFromLeft = "cropFromLeft";
    public const string CropFromRight = "cropFromRight";
    /// <summary>
    /// Pib holds the image of a picture shape, and PibName and PibFlags name and describe it.
    /// </summary>
    public const string Pib = "pib";
    public const string PibName = "pibName";
    public const string PibFlags = "pibFlags";
    public const string PictureTransparent = "pictureTransparent";
    public const string PictureContrast = "pictureContrast";
    public const string PictureBrightness = "PictureBrightness";
    public const string PictureGamma = "pictureGamma";
    public const string PictureGray = "pictureGray";
    public const string PictureBiLevel = "pictureBiLevel";
    public const string PibPrint = "pibPrint";
    public const string PibPrintFlags = "pibPrintFlags";
    public const string PibPrintName = "pibPrintName";
    public const string PictureActive = "pictureActive";
    public const string PictureDblCrMod = "pictureDblCrMod";
    public const string PictureFillCrMod = "pictureFillCrMod";
    public const string PictureId = "pictureId";
    public const string PictureLineCrMod = "pictureLineCrMod";
    /// <summary>
    /// The coordinate space of a custom shape. PVerticies, PSegmentInfo and the arrays that follow
    /// are read in this space and then scaled to the shape bounds.
    /// </summary>
    public const string GeoLeft = "geoLeft";
    public const string GeoTop = "geoTop";
    public const string GeoRight = "geoRight";
    public const string GeoBottom = "geoBottom";
    public const string PVerticies = "pVerticies";
    public const string PSegmentInfo = "pSegmentInfo";
    public const string PFragments = "pFragments";
    public const string PGuides = "pGuides";
    public const string PInscribe = "pInscribe";
    public const string PAdjustHandles = "pAdjustHandles";
    /// <summary>
    /// Up to ten adjust values tune preset geometry, for instance a corner radius.
    /// </summary>
    public const string AdjustValue = "adjustValue";
    public const string Adjust2Value = "adjust2Value";
    public const string Adjust3Value = "adjust3Value";
    public const string Adjust4Value = "adjust4Value";
    public const string Adjust5Value = "adjust5Value";
    public const string Adjust6Value = "adjust6Value";
    public const string Adjust7Value = "adjust7Value";
    public const string Adjust8Value = "adjust8Value";
    public const string Adjust9Value = "adjust9Value";
    public const string Adjust10Value = "adjust10Value";
    public const string FRelChangePage = "fRelChangePage";
    public const string FRelFlipH = "fRelFlipH";
    public const string FRelFlipV = "fRelFlipV";
    /// <summary>
    /// The Group words give the coordinate space for a group's children, and the Rel words place a
    /// child inside it.
    /// </summary>
    public const string GroupBottom = "groupBottom";
    public const string GroupLeft = "groupLeft";
    public const string GroupRight = "groupRight";
    public const string GroupTop = "groupTop";
    public const string RelBottom = "relBottom";
    public const string RelLeft = "relLeft";
    public const string RelRight = "relRight";
    public const string RelRotation = "relRotation";
    public const string RelTop = "relTop";
    public const string LidRegroup = "lidRegroup";
    /// <summary>
    /// Fill colours are integers with red in the low byte, so pure red is 255 and pure blue is
    /// 16711680 (255 * 65536). Opacity is 16.16 fixed point, where 65536 is opaque and 32768 half
    /// transparent.
    /// </summary>
    public const string FillType = "fillType";
    public const string FillColor = "fillColor";
    public const string FillOpacity = "fillOpacity";
    public const string FillBackColor = "fillBackColor";
    public const string FillBackOpacity = "fillBackOpacity";
    public const string FillBlip = "fillBlip";
    public const string FillBlipName = "fillBlipName";
    public const string Fillblipflags = "fillblipflags";
    public const string FillWidth = "fillWidth";
    public const string FillHeight = "fillHeight";
    public const string FillAngle = "fillAngle";
    public const string FillFocus = "fillFocus";
    public const string FillToLeft = "fillToLeft";
    public const string FillToTop = "fillToTop";
    public const string FillToRight = "fillToRight";
    public const string FillToBottom = "fillToBottom";
    public const string FillShadeColors = "fillShadeColors";
    public const string FillOriginX = "fillOriginX";
    public const string FillOriginY = "fillOriginY";
    public const string FillShapeOriginX = "fillShapeOriginX";
    public const string FillShapeOriginY = "fillShapeOriginY";
    public const string FFilled = "fFilled";
    public const string FillCrMod = "fillCrMod";
    public const string FillDztype = "fillDztype";
    public const string FillRectBottom = "fillRectBottom";
    public const string FillRectLeft = "fillRectLeft";
    public const string FillRectRight = "fillRectRight";
    public const string FillRectTop = "fillRectTop";
    public const string FillShadePreset = "fillShadePreset";
    public const string FillShadeType = "fillShadeType";
    public const string FillShape = "fillShape";
    public const string FillUseRect = "fillUseRect";
    public const string FFillOK = "fFillOK";
    public const string FFillShadeShapeOK = "fFillShadeShapeOK";
    /// <summary>
    /// Line colours use the same encoding as fills. LineWidth is in EMUs at 12700 per point, so
    /// 9525 is three quarters of a point.
    /// </summary>
    public const string LineColor = "lineColor";
    public const string LineBackColor = "lineBackColor";
    public const string LineType = "lineType";
    public const string LineFillBlip = "lineFillBlip";
    public const string LineFillBlipFlags = "lineFillBlipFlags";
    public const string LineFillWidth = "lineFillWidth";
    public const string LineFillHeight = "lineFillHeight";
    public const string LineWidth = "lineWidth";
    public const string LineStyle = "lineStyle";
    public const string LineDashing = "lineDashing";
    public const string LineStartArrowhead = "lineStartArrowhead";
    public const string LineEndArrowhead = "lineEndArrowhead";
    public const string LineStartArrowWidth = "lineStartArrowWidth";
    public const string LineStartArrowLength = "lineStartArrowLength";
    public const string LineEndArrowWidth = "lineEndArrowWidth";
    public const string LineEndArrowLength = "lineEndArrowLength";
    public const string FLine = "fLine";
    public const string LineCrMod = "lineCrMod";
    public const string LineDashStyle = "lineDashStyle";
    public const string LineEndCapStyle = "lineEndCapStyle";
    public const string LineFillBlipName = "lineFillBlipName";
    public const string LineFillDztype = "lineFillDztype";
    public const string LineJoinStyle = "lineJoinStyle";
    public const string LineMiterLimit = "lineMiterLimit";
    public const string FLineOK = "fLineOK";
    /// <summary>
    /// Shadow offsets are in EMUs, and shadow opacity is 16.16 fixed point like fill opacity.
    /// </summary>
    public const string ShadowType = "shadowType";
    public const string ShadowColor = "shadowColor";
    public const string ShadowHighlight = "shadowHighlight";
    public const string ShadowOpacity = "shadowOpacity";
    public const string ShadowOffsetX = "shadowOffsetX";
    public const string ShadowOffsetY = "shadowOffsetY";
    public const string ShadowSecondOffsetX = "shadowSecondOffsetX";
    public const string ShadowSecondOffsetY = "shadowSecondOffsetY";
    public const string ShadowScaleXToX = "shadowScaleXToX";
    public const string ShadowScaleYToX = "shadowScaleYToX";
    public const string ShadowScaleXToY = "shadowScaleXToY";
    public const string ShadowScaleYToY = "shadowScaleYToY";
    public const string ShadowPerspectiveX = "shadowPerspectiveX";
    public const string ShadowPerspectiveY = "shadowPerspectiveY";
    public const string ShadowWeight = "shadowWeight";
    public const string ShadowOriginX = "shadowOriginX";
    public const string ShadowOriginYValue = "ShadowOriginY";
    public const string FShadow = "fShadow";
    public const string ShadowCrMod = "shadowCrMod";
    public const string FshadowObscured = "fshadowObscured";
    public const string FShadowOK = "fShadowOK";
    /// <summary>
    /// A style word that explicitly sets no border.
    /// </summary>
    public const string Brdrnone = "brdrnone";
    public const string Xmlopen = "xmlopen";
    /// <summary>
    /// Fchars and Lchars list characters that may not start or end a line, and work with the Asian
    /// line-breaking words above.
    /// </summary>
    public const string Fchars = "fchars";
    public const string Lchars = "lchars";
    /// <summary>
    /// A field instruction keyword, not a control word. It appears as text at the start of a
    /// Fldinst group, followed by the quoted link target, while the Fldrslt group holds the visible
    /// link text.
    /// </summary>
    public const string Hyperlink = "HYPERLINK";

    /// <summary>
    /// The private constructor stops code outside the class from creating an instance, so members
    /// are reached through the type name, as in RtfControlWords.Par.
    /// </summary>
    private RtfControlWords() {
    }
}
