/// <summary>
/// Writes one named content part for the document: Write registers four value pairs, opens a root
/// element, fills it with a view section and then a configuration section, closes it and finishes
/// with jih. The view section reads the document's zoom type and zoom percent, and the
/// configuration section reads the LayoutSettings from zka. Every entry goes through WriteItem, so
/// each one has the same element shape.
/// </summary>
internal class DocumentWriter2 {
	private readonly ContentWriter2 writer;
	private readonly DocumentContext3 context;
	/// <summary>
	/// The content writer is obtained from the context once, and every later method writes through
	/// this same instance.
	/// </summary>
	internal DocumentWriter2(DocumentContext3 A_0) {
		context = A_0;
		writer = A_0.zst(spr9612.b("蛄耈讲谐", 1811232860));
	}

	internal void Write() {
		// The four pairs go to the object returned by writer.jie() before wub and before the root
		// element opens.
		writer.jie().aezq(spr9612.b("通謺", -1176444899), spr9612.b("蜌趌诎诳诳诚诣诎谷诪诣諓本諳記", 1997616884));
		writer.jie().aezq(spr9612.b("通謺", -1176444899), spr9612.b("蜓諱欐詥誖諌調訍謐請詇誜请詑詞诱诎", 2098298657));
		writer.jie().aezq(spr9612.b("通謺", -1176444899), spr9612.b("蜓諱欤諁壠", -138899808));
		writer.jie().aezq(spr9612.b("通謺", -1176444899), spr9612.b("蜓諱欤說欙記壖铸", -1737993039));
		writer.wub();
		// The root element opened here is closed at the end with the same name, so both sections
		// nest inside it, view first.
		writer.jii(spr9612.b("蜊誎諲誤誒誸誣課", 1960715398));
		WriteViewSettings();
		WriteConfigurationSettings();
		writer.jik(spr9612.b("蜊誎諲誤誒誸誣課", 1960715398));
		// jih runs only after the root element has closed.
		writer.jih();
	}

	private void WriteViewSettings() {
		WelriTec.Document document = context.zsy();
		writer.jii(spr9612.b("蛔诲谵诰誤課誐諐課", -669740273));
		// pwl attaches a name/value pair to the element opened just above.
		writer.pwl(spr9612.b("蛲諧諁誤誒詉評諙謥誒謐詯", 231008375), spr9612.b("词诸谶诳謐請誂調誐課", 378383608));
		// This item is written only when zjy() is true; otherwise it is left out entirely.
		if (document.Settings.zjy())
			WriteItem(spr9612.b("蜒诱説译诱諉諉請課", 1828054698), spr9612.b("蜎調訍謐誒謐詯诙詑詞", 1013506325), spr9612.b("蜍調訍謐謯詳記", 1438948539));
		// Three elements are open from here on (this one, the one above and the next), and the
		// three jik calls at the end close them innermost first.
		writer.jii(WelriTec.BookmarkStart.b("", 9));
		writer.pwl(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		writer.jii(WelriTec.BookmarkStart.b("", 9));
		WriteItem(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		WriteItem(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		WriteItem(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		WriteItem(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
		// The zoom type enum is cast to its int value before NumberParser.adfq turns it into text.
		WriteItem(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), NumberParser.adfq((int)document.ViewSetup.ZoomType));
		string zoomName = WelriTec.BookmarkStart.b("", 9);
		string zoomType = WelriTec.BookmarkStart.b("", 9);
		int zoomPercent = document.ViewSetup.ZoomPercent;
		WriteItem(zoomName, zoomType, zoomPercent.ToString());
		writer.jik(WelriTec.BookmarkStart.b("", 9));
		writer.jik(WelriTec.BookmarkStart.b("", 9));
		writer.jik(WelriTec.BookmarkStart.b("", 9));
	}

	private void WriteConfigurationSettings() {
		LayoutSettings settings = context.zsy().Settings.zka();
		// This element stays open for every item below and is closed by the last line of the
		// method.
		writer.jii(spr9612.b("蜔讴诶課", 533241243));
		writer.pwl(spr9612.b("蜞诤誖調課", 747629322), spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396));
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("通謺", -1176444899), WelriTec.BookmarkStart.b("", 7));
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("蜚課記誒詞诨訌詀誐诽誤詑詞", 1277648344), WelriTec.BookmarkStart.b("", 7));
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("蜾諉詈課記論課課訒", 2068170064), WelriTec.BookmarkStart.b("", 7));
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("蛐訊詂訤仼课讲誒詎", 1629883851), WelriTec.BookmarkStart.b("", 7));
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("蜲誖調调詃課記叞", -1260668104), WelriTec.BookmarkStart.b("", 7));
		// The value passed is the negation of zls(), so a true result from zls() is written as
		// false.
		WriteItem(spr9612.b("蜌詩誐調訍訍评諙諁調諐誂課", 1988294396), spr9612.b("蛚話評誤謔課", -2125278820), NumberParser.adfk(!settings.zls()));
		WriteItem(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
		WriteItem(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
		// This item is added only when the context's zur() returns true.
		if (context.zur())
			WriteItem(spr9612.b("蜌謐詰谴诶謐課", 1343472156), spr9612.b("蛱詏諉諕謕残诳誜評課", 345321993), WelriTec.BookmarkStart.b("", 7));
		string itemName = WelriTec.BookmarkStart.b("", 7);
		string itemType = WelriTec.BookmarkStart.b("", 7);
		string itemValue;
		if (!settings.zmv())
			itemValue = WelriTec.BookmarkStart.b("", 7);
		else
			itemValue = WelriTec.BookmarkStart.b("", 7);
		WriteItem(itemName, itemType, itemValue);
		// This item is written only when zmk() is false.
		if (!settings.zmk())
			WriteItem(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
		writer.jik(spr9612.b("蜔讲调誒誆", 542912618));
	}

	/// <summary>
	/// Each item opens and closes its own element, so consecutive items become siblings inside
	/// whatever element is currently open; the two pairs come before the text value.
	/// </summary>
	private void WriteItem(string name, string type, string value) {
		writer.jii(spr9612.b("蜓谳诱谳調訍訍評訉謐请誒諆詇課", 997530876));
		writer.pwl(spr9612.b("蜌諦諶話诱調课诹諌詇", 933629423), name);
		writer.pwl(spr9612.b("蜌諦諶話诱調课诹諌詇", 933629423), type);
		writer.jip(value);
		writer.jik(spr9612.b("蜓谳诱谳調訍訍評訉謐请誒諆詇課", 997530876));
	}
}
