/// <summary>
/// Emits the opening and closing element around each header or footer during a traversal, but only
/// in Odt export mode. When ztb() is true, BeginHeaderFooter writes nothing and tells the caller to
/// skip the children. Both methods derive the element name from GetElementName, so the opening and
/// closing names match.
/// </summary>
internal class HeaderFooterWriter {
	private readonly DocumentContext3 context;
	internal HeaderFooterWriter(DocumentContext3 A_0) {
		context = A_0;
	}

	internal WriteResult BeginHeaderFooter(WelriTec.HeaderFooter A_0) {
		if (context.ztb())
			return WriteResult.SkipChildren;
		if (context.zte() == ExportMode.Odt)
			context.zta().jii(GetElementName(A_0));
		return WriteResult.Continue;
	}

	internal WriteResult EndHeaderFooter(WelriTec.HeaderFooter A_0) {
		if (context.zte() == ExportMode.Odt)
			context.zta().jik(GetElementName(A_0));
		return WriteResult.Continue;
	}

	private static string GetElementName(WelriTec.HeaderFooter A_0) {
		string name;
		if (A_0.IsHeader)
			name = spr9612.b("蜬诼記", 539728934);
		else
			name = WelriTec.BookmarkStart.b("", 7);
		// For HeaderEven or FooterEven, the base name is inserted into a format string, so even
		// pages get a distinct element name.
		if (A_0.Type == WelriTec.Documents.HeaderFooterType.HeaderEven || A_0.Type == WelriTec.Documents.HeaderFooterType.FooterEven)
			name = string.Format(spr9612.b("蛩通讶诰課通調", -1502147367), (object)name);
		return name;
	}
}
