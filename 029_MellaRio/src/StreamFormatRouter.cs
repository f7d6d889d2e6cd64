/// <summary>
/// Dispatches three reference-handling operations to one of two parsers, choosing on each call from
/// workbook.rdq().aczl(). When that is false the ReferenceParser2 method runs, otherwise the
/// ReferenceParser4 one. Arguments and the out result pass straight through.
/// </summary>
internal class StreamFormatRouter {
	internal static bool Route(Workbook2 workbook, byte[] data, int offset) {
		if (!workbook.rdq().aczl()) {
			return ReferenceParser2.IsValidTokenLength(data, offset);
		}
		return ReferenceParser4.HasMarkerAt(data, offset);
	}

	internal static byte[] Route(Workbook2 workbook, int index, string text, bool firstFlag, bool secondFlag, out bool result) {
		if (!workbook.rdq().aczl()) {
			return ReferenceParser2.EncodeReferenceTokens(workbook, index, text, firstFlag, secondFlag, out result);
		}
		return ReferenceParser4.BuildStringListBlob(workbook, index, text, firstFlag, secondFlag, out result);
	}

	internal static byte[] Route(Workbook2 workbook, int index, string text, bool firstFlag, bool secondFlag, bool thirdFlag, out bool result) {
		if (!workbook.rdq().aczl()) {
			return ReferenceParser2.pcn(workbook, index, text, firstFlag, secondFlag, thirdFlag, out result);
		}
		return ReferenceParser4.arfl(workbook, index, text, firstFlag, secondFlag, thirdFlag, out result);
	}
}
