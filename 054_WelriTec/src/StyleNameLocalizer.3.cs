/*
 * Fills the shared styleNames collection with pairs whose first string is a Traditional Chinese
 * style name and whose second is the English style name it stands for. The single method makes one
 * Add call per pair and returns nothing, so the collection it writes to must already exist before
 * the call. Keys are written as exact strings, including spaces, digits, hyphens and parentheses,
 * and many names differ only in those characters. The English side keeps its own spelling and
 * casing exactly as written, such as one name with no spaces and one lowercase word.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal static partial class StyleNameLocalizer
{
	/// <summary>
	/// Adds the whole table in one straight pass with no branching, so its only effect is the
	/// sequence of Add calls on styleNames. Each call passes the localized name first and the
	/// English name second. A new pair is added the same way, by one more line in the body.
	/// </summary>
	private static void RegisterStyleNames3()
	{
		// The base paragraph name comes first. Its key is also the start of the indented and Web
		// keys further down, which are separate entries and are not built from this one.
		styleNames.Add("內文", "Normal");
		// Headings 1 to 9 share one key stem followed by a space and a single digit. The bare stem
		// with no number is a different key further down that maps to Title, so a lookup that
		// drops the space or digit reaches the wrong style or none.
		styleNames.Add("標題 1", "Heading 1");
		styleNames.Add("標題 2", "Heading 2");
		styleNames.Add("標題 3", "Heading 3");
		styleNames.Add("標題 4", "Heading 4");
		styleNames.Add("標題 5", "Heading 5");
		styleNames.Add("標題 6", "Heading 6");
		styleNames.Add("標題 7", "Heading 7");
		styleNames.Add("標題 8", "Heading 8");
		styleNames.Add("標題 9", "Heading 9");
		// Index levels follow the same stem, space and digit pattern as the headings. Levels 1 to
		// 9 are each listed explicitly rather than generated.
		styleNames.Add("索引 1", "Index 1");
		styleNames.Add("索引 2", "Index 2");
		styleNames.Add("索引 3", "Index 3");
		styleNames.Add("索引 4", "Index 4");
		styleNames.Add("索引 5", "Index 5");
		styleNames.Add("索引 6", "Index 6");
		styleNames.Add("索引 7", "Index 7");
		styleNames.Add("索引 8", "Index 8");
		styleNames.Add("索引 9", "Index 9");
		// Table-of-contents levels 1 to 9. The stem alone is not listed, while the stem followed
		// by the heading stem forms a separate key near the end that maps to TOC Heading.
		styleNames.Add("目錄 1", "TOC 1");
		styleNames.Add("目錄 2", "TOC 2");
		styleNames.Add("目錄 3", "TOC 3");
		styleNames.Add("目錄 4", "TOC 4");
		styleNames.Add("目錄 5", "TOC 5");
		styleNames.Add("目錄 6", "TOC 6");
		styleNames.Add("目錄 7", "TOC 7");
		styleNames.Add("目錄 8", "TOC 8");
		styleNames.Add("目錄 9", "TOC 9");
		// The indent variant is a distinct key that begins with the base paragraph name, so a
		// prefix match against these keys would also hit the entry above.
		styleNames.Add("內文縮排", "Normal Indent");
		// The footnote text and comment text keys differ in a single character yet map to
		// unrelated English names, so edits here need care to keep each pair intact.
		styleNames.Add("註腳文字", "Footnote Text");
		styleNames.Add("註解文字", "Comment Text");
		styleNames.Add("頁首", "Header");
		styleNames.Add("頁尾", "Footer");
		styleNames.Add("索引標題", "Index Heading");
		styleNames.Add("標號", "Caption");
		styleNames.Add("圖表目錄", "Table of Figures");
		styleNames.Add("收件人地址", "Envelope Address");
		styleNames.Add("寄件人地址", "Envelope Return");
		styleNames.Add("註腳參照", "Footnote Reference");
		styleNames.Add("註解參照", "Comment Reference");
		styleNames.Add("行號", "Line Number");
		styleNames.Add("頁碼", "Page Number");
		// Endnote reference and endnote text share a four-character stem and differ only in the
		// last two characters, which select Reference or Text.
		styleNames.Add("章節附註參照", "Endnote Reference");
		styleNames.Add("章節附註文字", "Endnote Text");
		// The Table of Authorities key is also the prefix of the TOA Heading key two lines down.
		styleNames.Add("法律文件索引", "Table of Authorities");
		styleNames.Add("巨集文字", "Macro Text");
		styleNames.Add("法律文件索引標題", "TOA Heading");
		// The bare list key maps to List. The bullet family below uses a different stem that does
		// not contain this one, while the numbered family extends this key with an extra word.
		styleNames.Add("清單", "List");
		styleNames.Add("項目符號", "List Bullet");
		styleNames.Add("清單號碼", "List Number");
		// Levels 2 to 5 add a space and a digit to the stem. Level 1 has no digit in either
		// language, which holds for List, List Bullet, List Number and List Continue alike.
		styleNames.Add("清單 2", "List 2");
		styleNames.Add("清單 3", "List 3");
		styleNames.Add("清單 4", "List 4");
		styleNames.Add("清單 5", "List 5");
		styleNames.Add("項目符號 2", "List Bullet 2");
		styleNames.Add("項目符號 3", "List Bullet 3");
		styleNames.Add("項目符號 4", "List Bullet 4");
		styleNames.Add("項目符號 5", "List Bullet 5");
		styleNames.Add("清單號碼 2", "List Number 2");
		styleNames.Add("清單號碼 3", "List Number 3");
		styleNames.Add("清單號碼 4", "List Number 4");
		styleNames.Add("清單號碼 5", "List Number 5");
		// This key is the heading stem with no number, so it is separate from the Heading 1 to 9
		// entries and pairs with Title instead.
		styleNames.Add("標題", "Title");
		styleNames.Add("結語", "Closing");
		styleNames.Add("簽名", "Signature");
		styleNames.Add("預設段落字型", "Default Paragraph Font");
		styleNames.Add("本文", "Body Text");
		styleNames.Add("本文縮排", "Body Text Indent");
		// The List Continue family uses its own stem, which does not include the list stem, so the
		// English names cannot be produced by swapping words key by key.
		styleNames.Add("接續", "List Continue");
		styleNames.Add("接續 2", "List Continue 2");
		styleNames.Add("接續 3", "List Continue 3");
		styleNames.Add("接續 4", "List Continue 4");
		styleNames.Add("接續 5", "List Continue 5");
		styleNames.Add("訊息欄位名稱", "Message Header");
		styleNames.Add("副標題", "Subtitle");
		styleNames.Add("問候", "Salutation");
		styleNames.Add("日期", "Date");
		// The second-level key is the first-indent key plus a space and 2, matching the numbering
		// rule of the other families.
		styleNames.Add("本文第一層縮排", "Body Text First Indent");
		styleNames.Add("本文第一層縮排 2", "Body Text First Indent 2");
		styleNames.Add("註釋標題", "Note Heading");
		styleNames.Add("本文 2", "Body Text 2");
		styleNames.Add("本文 3", "Body Text 3");
		styleNames.Add("本文縮排 2", "Body Text Indent 2");
		styleNames.Add("本文縮排 3", "Body Text Indent 3");
		styleNames.Add("區塊文字", "Block Text");
		styleNames.Add("超連結", "Hyperlink");
		// The English value here is one word with no space, unlike its neighbours, and is stored
		// exactly so.
		styleNames.Add("已查閱的超連結", "FollowedHyperlink");
		styleNames.Add("強調粗體", "Strong");
		styleNames.Add("強調斜體", "Emphasis");
		styleNames.Add("文件引導模式", "Document Map");
		styleNames.Add("純文字", "Plain Text");
		styleNames.Add("電子郵件簽名", "E-mail Signature");
		// The form boundary names keep the Latin "z-" prefix in the key as well as in the value,
		// so only the text after the prefix is localized.
		styleNames.Add("z-表單的頂端", "z-Top of Form");
		styleNames.Add("z-表單的底部", "z-Bottom of Form");
		// The Web variant keeps "(Web)" unchanged on both sides, with a space before the
		// parenthesis.
		styleNames.Add("內文 (Web)", "Normal (Web)");
		// Every key in this run keeps the Latin "HTML" and a space at its start, so only the
		// trailing word is localized.
		styleNames.Add("HTML 縮寫", "HTML Acronym");
		styleNames.Add("HTML 位址", "HTML Address");
		styleNames.Add("HTML 引用", "HTML Cite");
		styleNames.Add("HTML 程式碼", "HTML Code");
		styleNames.Add("HTML 定義", "HTML Definition");
		styleNames.Add("HTML 鍵盤", "HTML Keyboard");
		styleNames.Add("HTML 預設格式", "HTML Preformatted");
		styleNames.Add("HTML 範例", "HTML Sample");
		styleNames.Add("HTML 打字機", "HTML Typewriter");
		styleNames.Add("HTML 變數", "HTML Variable");
		// Table Normal uses a joined key with no space, while the numbered table names below put a
		// space between the table stem and the descriptor.
		styleNames.Add("表格內文", "Table Normal");
		styleNames.Add("註解主旨", "Comment Subject");
		styleNames.Add("無清單", "No List");
		// These two entries pair a name with an identical string, so a lookup returns its input.
		// They are listed so these names are found like any other.
		styleNames.Add("1 / a / i", "1 / a / i");
		styleNames.Add("1 / 1.1 / 1.1.1", "1 / 1.1 / 1.1.1");
		// Article / Section keeps the slash-separated layout of the two entries above but
		// translates both words.
		styleNames.Add("文章 / 章節", "Article / Section");
		// The numbered table families follow "table stem, space, descriptor, space, digit",
		// matching the English word order. The counts differ by family: Simple and Colorful 1 to
		// 3, Classic 1 to 4, Columns 1 to 5, and Grid and List 1 to 8.
		styleNames.Add("表格 簡單 1", "Table Simple 1");
		styleNames.Add("表格 簡單 2", "Table Simple 2");
		styleNames.Add("表格 簡單 3", "Table Simple 3");
		styleNames.Add("表格 古典 1", "Table Classic 1");
		styleNames.Add("表格 古典 2", "Table Classic 2");
		styleNames.Add("表格 古典 3", "Table Classic 3");
		styleNames.Add("表格 古典 4", "Table Classic 4");
		styleNames.Add("表格 色彩 1", "Table Colorful 1");
		styleNames.Add("表格 色彩 2", "Table Colorful 2");
		styleNames.Add("表格 色彩 3", "Table Colorful 3");
		styleNames.Add("表格 欄 1", "Table Columns 1");
		styleNames.Add("表格 欄 2", "Table Columns 2");
		styleNames.Add("表格 欄 3", "Table Columns 3");
		styleNames.Add("表格 欄 4", "Table Columns 4");
		styleNames.Add("表格 欄 5", "Table Columns 5");
		styleNames.Add("表格 格線 1", "Table Grid 1");
		styleNames.Add("表格 格線 2", "Table Grid 2");
		styleNames.Add("表格 格線 3", "Table Grid 3");
		styleNames.Add("表格 格線 4", "Table Grid 4");
		styleNames.Add("表格 格線 5", "Table Grid 5");
		styleNames.Add("表格 格線 6", "Table Grid 6");
		styleNames.Add("表格 格線 7", "Table Grid 7");
		styleNames.Add("表格 格線 8", "Table Grid 8");
		styleNames.Add("表格 清單 1", "Table List 1");
		styleNames.Add("表格 清單 2", "Table List 2");
		styleNames.Add("表格 清單 3", "Table List 3");
		styleNames.Add("表格 清單 4", "Table List 4");
		styleNames.Add("表格 清單 5", "Table List 5");
		styleNames.Add("表格 清單 6", "Table List 6");
		styleNames.Add("表格 清單 7", "Table List 7");
		styleNames.Add("表格 清單 8", "Table List 8");
		// The 3D entries keep the Latin "3D" inside the key, and the English values use a
		// lowercase "effects", stored exactly as written.
		styleNames.Add("表格 3D 效果 1", "Table 3D effects 1");
		styleNames.Add("表格 3D 效果 2", "Table 3D effects 2");
		styleNames.Add("表格 3D 效果 3", "Table 3D effects 3");
		// Contemporary, Elegant and Professional carry no number on either side.
		styleNames.Add("表格 現代", "Table Contemporary");
		styleNames.Add("表格 典雅", "Table Elegant");
		styleNames.Add("表格 專業", "Table Professional");
		styleNames.Add("表格 區別 1", "Table Subtle 1");
		styleNames.Add("表格 區別 2", "Table Subtle 2");
		styleNames.Add("表格 Web 1", "Table Web 1");
		styleNames.Add("表格 Web 2", "Table Web 2");
		styleNames.Add("表格 Web 3", "Table Web 3");
		styleNames.Add("註解方塊文字", "Balloon Text");
		// Table Grid with no number is the joined key without a space. The spaced key plus a digit
		// above gives Table Grid 1 to 8, so the space alone separates these two families.
		styleNames.Add("表格格線", "Table Grid");
		styleNames.Add("表格佈景主題", "Table Theme");
		styleNames.Add("預留位置文字", "Placeholder Text");
		styleNames.Add("無間距", "No Spacing");
		// The unnumbered light, medium, dark and colorful families start here. Medium is keyed
		// with 暗色 and Dark with 深色, two different stems, so the two must not be swapped when
		// entries are added.
		styleNames.Add("淺色網底", "Light Shading");
		styleNames.Add("淺色清單", "Light List");
		styleNames.Add("淺色格線", "Light Grid");
		// Medium Shading and Medium List carry 1 to 2 after the stem, and Medium Grid carries 1 to
		// 3, while Light, Dark and Colorful have no number.
		styleNames.Add("暗色網底 1", "Medium Shading 1");
		styleNames.Add("暗色網底 2", "Medium Shading 2");
		styleNames.Add("暗色清單 1", "Medium List 1");
		styleNames.Add("暗色清單 2", "Medium List 2");
		styleNames.Add("暗色格線 1", "Medium Grid 1");
		styleNames.Add("暗色格線 2", "Medium Grid 2");
		styleNames.Add("暗色格線 3", "Medium Grid 3");
		styleNames.Add("深色清單", "Dark List");
		styleNames.Add("彩色網底", "Colorful Shading");
		styleNames.Add("彩色清單", "Colorful List");
		styleNames.Add("彩色格線", "Colorful Grid");
		// Accent variants append " - 輔色 " and a digit to the base key, mirroring " - Accent " and
		// the same digit in the value. Accents 1 to 6 are listed, each with the same fourteen
		// styles, for example Light Shading plus " - Accent 1".
		styleNames.Add("淺色網底 - 輔色 1", "Light Shading - Accent 1");
		styleNames.Add("淺色清單 - 輔色 1", "Light List - Accent 1");
		styleNames.Add("淺色格線 - 輔色 1", "Light Grid - Accent 1");
		styleNames.Add("暗色網底 1 - 輔色 1", "Medium Shading 1 - Accent 1");
		styleNames.Add("暗色網底 2 - 輔色 1", "Medium Shading 2 - Accent 1");
		styleNames.Add("暗色清單 1 - 輔色 1", "Medium List 1 - Accent 1");
		// These four paragraph and quote names sit inside the Accent 1 run. The Accent 1 set
		// resumes below with Medium List 2.
		styleNames.Add("修訂", "Revision");
		styleNames.Add("清單段落", "List Paragraph");
		styleNames.Add("引文", "Quote");
		styleNames.Add("鮮明引文", "Intense Quote");
		styleNames.Add("暗色清單 2 - 輔色 1", "Medium List 2 - Accent 1");
		styleNames.Add("暗色格線 1 - 輔色 1", "Medium Grid 1 - Accent 1");
		styleNames.Add("暗色格線 2 - 輔色 1", "Medium Grid 2 - Accent 1");
		styleNames.Add("暗色格線 3 - 輔色 1", "Medium Grid 3 - Accent 1");
		styleNames.Add("深色清單 - 輔色 1", "Dark List - Accent 1");
		styleNames.Add("彩色網底 - 輔色 1", "Colorful Shading - Accent 1");
		styleNames.Add("彩色清單 - 輔色 1", "Colorful List - Accent 1");
		styleNames.Add("彩色格線 - 輔色 1", "Colorful Grid - Accent 1");
		// From Accent 2 on, each block of fourteen is contiguous and in the same order: Light
		// first, then Medium, Dark and Colorful.
		styleNames.Add("淺色網底 - 輔色 2", "Light Shading - Accent 2");
		styleNames.Add("淺色清單 - 輔色 2", "Light List - Accent 2");
		styleNames.Add("淺色格線 - 輔色 2", "Light Grid - Accent 2");
		styleNames.Add("暗色網底 1 - 輔色 2", "Medium Shading 1 - Accent 2");
		styleNames.Add("暗色網底 2 - 輔色 2", "Medium Shading 2 - Accent 2");
		styleNames.Add("暗色清單 1 - 輔色 2", "Medium List 1 - Accent 2");
		styleNames.Add("暗色清單 2 - 輔色 2", "Medium List 2 - Accent 2");
		styleNames.Add("暗色格線 1 - 輔色 2", "Medium Grid 1 - Accent 2");
		styleNames.Add("暗色格線 2 - 輔色 2", "Medium Grid 2 - Accent 2");
		styleNames.Add("暗色格線 3 - 輔色 2", "Medium Grid 3 - Accent 2");
		styleNames.Add("深色清單 - 輔色 2", "Dark List - Accent 2");
		styleNames.Add("彩色網底 - 輔色 2", "Colorful Shading - Accent 2");
		styleNames.Add("彩色清單 - 輔色 2", "Colorful List - Accent 2");
		styleNames.Add("彩色格線 - 輔色 2", "Colorful Grid - Accent 2");
		styleNames.Add("淺色網底 - 輔色 3", "Light Shading - Accent 3");
		styleNames.Add("淺色清單 - 輔色 3", "Light List - Accent 3");
		styleNames.Add("淺色格線 - 輔色 3", "Light Grid - Accent 3");
		styleNames.Add("暗色網底 1 - 輔色 3", "Medium Shading 1 - Accent 3");
		styleNames.Add("暗色網底 2 - 輔色 3", "Medium Shading 2 - Accent 3");
		styleNames.Add("暗色清單 1 - 輔色 3", "Medium List 1 - Accent 3");
		styleNames.Add("暗色清單 2 - 輔色 3", "Medium List 2 - Accent 3");
		styleNames.Add("暗色格線 1 - 輔色 3", "Medium Grid 1 - Accent 3");
		styleNames.Add("暗色格線 2 - 輔色 3", "Medium Grid 2 - Accent 3");
		styleNames.Add("暗色格線 3 - 輔色 3", "Medium Grid 3 - Accent 3");
		styleNames.Add("深色清單 - 輔色 3", "Dark List - Accent 3");
		styleNames.Add("彩色網底 - 輔色 3", "Colorful Shading - Accent 3");
		styleNames.Add("彩色清單 - 輔色 3", "Colorful List - Accent 3");
		styleNames.Add("彩色格線 - 輔色 3", "Colorful Grid - Accent 3");
		styleNames.Add("淺色網底 - 輔色 4", "Light Shading - Accent 4");
		styleNames.Add("淺色清單 - 輔色 4", "Light List - Accent 4");
		styleNames.Add("淺色格線 - 輔色 4", "Light Grid - Accent 4");
		styleNames.Add("暗色網底 1 - 輔色 4", "Medium Shading 1 - Accent 4");
		styleNames.Add("暗色網底 2 - 輔色 4", "Medium Shading 2 - Accent 4");
		styleNames.Add("暗色清單 1 - 輔色 4", "Medium List 1 - Accent 4");
		styleNames.Add("暗色清單 2 - 輔色 4", "Medium List 2 - Accent 4");
		styleNames.Add("暗色格線 1 - 輔色 4", "Medium Grid 1 - Accent 4");
		styleNames.Add("暗色格線 2 - 輔色 4", "Medium Grid 2 - Accent 4");
		styleNames.Add("暗色格線 3 - 輔色 4", "Medium Grid 3 - Accent 4");
		styleNames.Add("深色清單 - 輔色 4", "Dark List - Accent 4");
		styleNames.Add("彩色網底 - 輔色 4", "Colorful Shading - Accent 4");
		styleNames.Add("彩色清單 - 輔色 4", "Colorful List - Accent 4");
		styleNames.Add("彩色格線 - 輔色 4", "Colorful Grid - Accent 4");
		styleNames.Add("淺色網底 - 輔色 5", "Light Shading - Accent 5");
		styleNames.Add("淺色清單 - 輔色 5", "Light List - Accent 5");
		styleNames.Add("淺色格線 - 輔色 5", "Light Grid - Accent 5");
		styleNames.Add("暗色網底 1 - 輔色 5", "Medium Shading 1 - Accent 5");
		styleNames.Add("暗色網底 2 - 輔色 5", "Medium Shading 2 - Accent 5");
		styleNames.Add("暗色清單 1 - 輔色 5", "Medium List 1 - Accent 5");
		styleNames.Add("暗色清單 2 - 輔色 5", "Medium List 2 - Accent 5");
		styleNames.Add("暗色格線 1 - 輔色 5", "Medium Grid 1 - Accent 5");
		styleNames.Add("暗色格線 2 - 輔色 5", "Medium Grid 2 - Accent 5");
		styleNames.Add("暗色格線 3 - 輔色 5", "Medium Grid 3 - Accent 5");
		styleNames.Add("深色清單 - 輔色 5", "Dark List - Accent 5");
		styleNames.Add("彩色網底 - 輔色 5", "Colorful Shading - Accent 5");
		styleNames.Add("彩色清單 - 輔色 5", "Colorful List - Accent 5");
		styleNames.Add("彩色格線 - 輔色 5", "Colorful Grid - Accent 5");
		styleNames.Add("淺色網底 - 輔色 6", "Light Shading - Accent 6");
		styleNames.Add("淺色清單 - 輔色 6", "Light List - Accent 6");
		styleNames.Add("淺色格線 - 輔色 6", "Light Grid - Accent 6");
		styleNames.Add("暗色網底 1 - 輔色 6", "Medium Shading 1 - Accent 6");
		styleNames.Add("暗色網底 2 - 輔色 6", "Medium Shading 2 - Accent 6");
		styleNames.Add("暗色清單 1 - 輔色 6", "Medium List 1 - Accent 6");
		styleNames.Add("暗色清單 2 - 輔色 6", "Medium List 2 - Accent 6");
		styleNames.Add("暗色格線 1 - 輔色 6", "Medium Grid 1 - Accent 6");
		styleNames.Add("暗色格線 2 - 輔色 6", "Medium Grid 2 - Accent 6");
		styleNames.Add("暗色格線 3 - 輔色 6", "Medium Grid 3 - Accent 6");
		styleNames.Add("深色清單 - 輔色 6", "Dark List - Accent 6");
		styleNames.Add("彩色網底 - 輔色 6", "Colorful Shading - Accent 6");
		styleNames.Add("彩色清單 - 輔色 6", "Colorful List - Accent 6");
		styleNames.Add("彩色格線 - 輔色 6", "Colorful Grid - Accent 6");
		// These four keys differ by their first two characters, which select Subtle or Intense,
		// while the last two characters choose Emphasis or Reference.
		styleNames.Add("區別強調", "Subtle Emphasis");
		styleNames.Add("鮮明強調", "Intense Emphasis");
		styleNames.Add("區別參考", "Subtle Reference");
		styleNames.Add("鮮明參考", "Intense Reference");
		// The Book Title and Bibliography keys share their first character and differ only in the
		// second.
		styleNames.Add("書名", "Book Title");
		styleNames.Add("書目", "Bibliography");
		styleNames.Add("目錄標題", "TOC Heading");
		// Plain Table 1 to 5 have no accent variants in this table.
		styleNames.Add("純表格 1", "Plain Table 1");
		styleNames.Add("純表格 2", "Plain Table 2");
		styleNames.Add("純表格 3", "Plain Table 3");
		styleNames.Add("純表格 4", "Plain Table 4");
		styleNames.Add("純表格 5", "Plain Table 5");
		// The parenthesized light marker in the key becomes a plain trailing word in the value, so
		// the two sides do not use the same punctuation.
		styleNames.Add("表格格線 (淺色)", "Table Grid Light");
		// Grid Table levels 1, 5, 6 and 7 carry a descriptor after the digit (Light, Dark or
		// Colorful), while levels 2 to 4 have none. The descriptor follows the number in both
		// languages.
		styleNames.Add("格線表格 1 淺色", "Grid Table 1 Light");
		styleNames.Add("格線表格 2", "Grid Table 2");
		styleNames.Add("格線表格 3", "Grid Table 3");
		styleNames.Add("格線表格 4", "Grid Table 4");
		styleNames.Add("格線表格 5 深色", "Grid Table 5 Dark");
		styleNames.Add("格線表格 6 彩色", "Grid Table 6 Colorful");
		styleNames.Add("格線表格 7 彩色", "Grid Table 7 Colorful");
		// Each accent block is the seven Grid Table keys with " - 輔色 N" appended, for N from 1 to
		// 6, giving forty-two entries in all.
		styleNames.Add("格線表格 1 淺色 - 輔色 1", "Grid Table 1 Light - Accent 1");
		styleNames.Add("格線表格 2 - 輔色 1", "Grid Table 2 - Accent 1");
		styleNames.Add("格線表格 3 - 輔色 1", "Grid Table 3 - Accent 1");
		styleNames.Add("格線表格 4 - 輔色 1", "Grid Table 4 - Accent 1");
		styleNames.Add("格線表格 5 深色 - 輔色 1", "Grid Table 5 Dark - Accent 1");
		styleNames.Add("格線表格 6 彩色 - 輔色 1", "Grid Table 6 Colorful - Accent 1");
		styleNames.Add("格線表格 7 彩色 - 輔色 1", "Grid Table 7 Colorful - Accent 1");
		styleNames.Add("格線表格 1 淺色 - 輔色 2", "Grid Table 1 Light - Accent 2");
		styleNames.Add("格線表格 2 - 輔色 2", "Grid Table 2 - Accent 2");
		styleNames.Add("格線表格 3 - 輔色 2", "Grid Table 3 - Accent 2");
		styleNames.Add("格線表格 4 - 輔色 2", "Grid Table 4 - Accent 2");
		styleNames.Add("格線表格 5 深色 - 輔色 2", "Grid Table 5 Dark - Accent 2");
		styleNames.Add("格線表格 6 彩色 - 輔色 2", "Grid Table 6 Colorful - Accent 2");
		styleNames.Add("格線表格 7 彩色 - 輔色 2", "Grid Table 7 Colorful - Accent 2");
		styleNames.Add("格線表格 1 淺色 - 輔色 3", "Grid Table 1 Light - Accent 3");
		styleNames.Add("格線表格 2 - 輔色 3", "Grid Table 2 - Accent 3");
		styleNames.Add("格線表格 3 - 輔色 3", "Grid Table 3 - Accent 3");
		styleNames.Add("格線表格 4 - 輔色 3", "Grid Table 4 - Accent 3");
		styleNames.Add("格線表格 5 深色 - 輔色 3", "Grid Table 5 Dark - Accent 3");
		styleNames.Add("格線表格 6 彩色 - 輔色 3", "Grid Table 6 Colorful - Accent 3");
		styleNames.Add("格線表格 7 彩色 - 輔色 3", "Grid Table 7 Colorful - Accent 3");
		styleNames.Add("格線表格 1 淺色 - 輔色 4", "Grid Table 1 Light - Accent 4");
		styleNames.Add("格線表格 2 - 輔色 4", "Grid Table 2 - Accent 4");
		styleNames.Add("格線表格 3 - 輔色 4", "Grid Table 3 - Accent 4");
		styleNames.Add("格線表格 4 - 輔色 4", "Grid Table 4 - Accent 4");
		styleNames.Add("格線表格 5 深色 - 輔色 4", "Grid Table 5 Dark - Accent 4");
		styleNames.Add("格線表格 6 彩色 - 輔色 4", "Grid Table 6 Colorful - Accent 4");
		styleNames.Add("格線表格 7 彩色 - 輔色 4", "Grid Table 7 Colorful - Accent 4");
		styleNames.Add("格線表格 1 淺色 - 輔色 5", "Grid Table 1 Light - Accent 5");
		styleNames.Add("格線表格 2 - 輔色 5", "Grid Table 2 - Accent 5");
		styleNames.Add("格線表格 3 - 輔色 5", "Grid Table 3 - Accent 5");
		styleNames.Add("格線表格 4 - 輔色 5", "Grid Table 4 - Accent 5");
		styleNames.Add("格線表格 5 深色 - 輔色 5", "Grid Table 5 Dark - Accent 5");
		styleNames.Add("格線表格 6 彩色 - 輔色 5", "Grid Table 6 Colorful - Accent 5");
		styleNames.Add("格線表格 7 彩色 - 輔色 5", "Grid Table 7 Colorful - Accent 5");
		styleNames.Add("格線表格 1 淺色 - 輔色 6", "Grid Table 1 Light - Accent 6");
		styleNames.Add("格線表格 2 - 輔色 6", "Grid Table 2 - Accent 6");
		styleNames.Add("格線表格 3 - 輔色 6", "Grid Table 3 - Accent 6");
		styleNames.Add("格線表格 4 - 輔色 6", "Grid Table 4 - Accent 6");
		styleNames.Add("格線表格 5 深色 - 輔色 6", "Grid Table 5 Dark - Accent 6");
		styleNames.Add("格線表格 6 彩色 - 輔色 6", "Grid Table 6 Colorful - Accent 6");
		styleNames.Add("格線表格 7 彩色 - 輔色 6", "Grid Table 7 Colorful - Accent 6");
		// List Tables follow the Grid Table layout exactly: the same descriptors on levels 1, 5, 6
		// and 7, and the same seven-entry accent blocks after the plain set.
		styleNames.Add("清單表格 1 淺色", "List Table 1 Light");
		styleNames.Add("清單表格 2", "List Table 2");
		styleNames.Add("清單表格 3", "List Table 3");
		styleNames.Add("清單表格 4", "List Table 4");
		styleNames.Add("清單表格 5 深色", "List Table 5 Dark");
		styleNames.Add("清單表格 6 彩色", "List Table 6 Colorful");
		styleNames.Add("清單表格 7 彩色", "List Table 7 Colorful");
		// The accent blocks for List Tables run from Accent 1 to Accent 6, seven entries each, and
		// close out the method.
		styleNames.Add("清單表格 1 淺色 - 輔色 1", "List Table 1 Light - Accent 1");
		styleNames.Add("清單表格 2 - 輔色 1", "List Table 2 - Accent 1");
		styleNames.Add("清單表格 3 - 輔色 1", "List Table 3 - Accent 1");
		styleNames.Add("清單表格 4 - 輔色 1", "List Table 4 - Accent 1");
		styleNames.Add("清單表格 5 深色 - 輔色 1", "List Table 5 Dark - Accent 1");
		styleNames.Add("清單表格 6 彩色 - 輔色 1", "List Table 6 Colorful - Accent 1");
		styleNames.Add("清單表格 7 彩色 - 輔色 1", "List Table 7 Colorful - Accent 1");
		styleNames.Add("清單表格 1 淺色 - 輔色 2", "List Table 1 Light - Accent 2");
		styleNames.Add("清單表格 2 - 輔色 2", "List Table 2 - Accent 2");
		styleNames.Add("清單表格 3 - 輔色 2", "List Table 3 - Accent 2");
		styleNames.Add("清單表格 4 - 輔色 2", "List Table 4 - Accent 2");
		styleNames.Add("清單表格 5 深色 - 輔色 2", "List Table 5 Dark - Accent 2");
		styleNames.Add("清單表格 6 彩色 - 輔色 2", "List Table 6 Colorful - Accent 2");
		styleNames.Add("清單表格 7 彩色 - 輔色 2", "List Table 7 Colorful - Accent 2");
		styleNames.Add("清單表格 1 淺色 - 輔色 3", "List Table 1 Light - Accent 3");
		styleNames.Add("清單表格 2 - 輔色 3", "List Table 2 - Accent 3");
		styleNames.Add("清單表格 3 - 輔色 3", "List Table 3 - Accent 3");
		styleNames.Add("清單表格 4 - 輔色 3", "List Table 4 - Accent 3");
		styleNames.Add("清單表格 5 深色 - 輔色 3", "List Table 5 Dark - Accent 3");
		styleNames.Add("清單表格 6 彩色 - 輔色 3", "List Table 6 Colorful - Accent 3");
		styleNames.Add("清單表格 7 彩色 - 輔色 3", "List Table 7 Colorful - Accent 3");
		styleNames.Add("清單表格 1 淺色 - 輔色 4", "List Table 1 Light - Accent 4");
		styleNames.Add("清單表格 2 - 輔色 4", "List Table 2 - Accent 4");
		styleNames.Add("清單表格 3 - 輔色 4", "List Table 3 - Accent 4");
		styleNames.Add("清單表格 4 - 輔色 4", "List Table 4 - Accent 4");
		styleNames.Add("清單表格 5 深色 - 輔色 4", "List Table 5 Dark - Accent 4");
		styleNames.Add("清單表格 6 彩色 - 輔色 4", "List Table 6 Colorful - Accent 4");
		styleNames.Add("清單表格 7 彩色 - 輔色 4", "List Table 7 Colorful - Accent 4");
		styleNames.Add("清單表格 1 淺色 - 輔色 5", "List Table 1 Light - Accent 5");
		styleNames.Add("清單表格 2 - 輔色 5", "List Table 2 - Accent 5");
		styleNames.Add("清單表格 3 - 輔色 5", "List Table 3 - Accent 5");
		styleNames.Add("清單表格 4 - 輔色 5", "List Table 4 - Accent 5");
		styleNames.Add("清單表格 5 深色 - 輔色 5", "List Table 5 Dark - Accent 5");
		styleNames.Add("清單表格 6 彩色 - 輔色 5", "List Table 6 Colorful - Accent 5");
		styleNames.Add("清單表格 7 彩色 - 輔色 5", "List Table 7 Colorful - Accent 5");
		styleNames.Add("清單表格 1 淺色 - 輔色 6", "List Table 1 Light - Accent 6");
		styleNames.Add("清單表格 2 - 輔色 6", "List Table 2 - Accent 6");
		styleNames.Add("清單表格 3 - 輔色 6", "List Table 3 - Accent 6");
		styleNames.Add("清單表格 4 - 輔色 6", "List Table 4 - Accent 6");
		styleNames.Add("清單表格 5 深色 - 輔色 6", "List Table 5 Dark - Accent 6");
		styleNames.Add("清單表格 6 彩色 - 輔色 6", "List Table 6 Colorful - Accent 6");
		// The final pair adds the Accent 6 Colorful level 7 list table. After it the method
		// returns, having made no other call.
		styleNames.Add("清單表格 7 彩色 - 輔色 6", "List Table 7 Colorful - Accent 6");
	}
}
