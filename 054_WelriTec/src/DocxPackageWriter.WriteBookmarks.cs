/*
 * Writes two fixed XML elements to the package writer, each with three attributes and several
 * child elements. Every element name, attribute name, attribute value and namespace key comes from
 * BookmarkStart.DecodeString, called with the same key. Namespaces are looked up in namespaceMap
 * by a decoded key. Each start call is matched by one WriteEndElement, so the writer's nesting
 * depth on exit equals its depth on entry.
 */
using System;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable {
	private void
	WriteBookmarks() {
		// Every DecodeString call below uses this one key, so changing it changes every name and
		// value written.
		int ean = 13;
		// Opens the first outer element; its three attribute writes come before any child is
		// started.
		writer.StartFullElement(BookmarkStart.DecodeString("@", ean), BookmarkStart.DecodeString("A", ean), namespaceMap[BookmarkStart.DecodeString("B", ean)]);
		writer.WriteAttribute(BookmarkStart.DecodeString("C", ean), namespaceMap[BookmarkStart.DecodeString("D", ean)], BookmarkStart.DecodeString("E", ean));
		writer.WriteAttribute(BookmarkStart.DecodeString("F", ean), namespaceMap[BookmarkStart.DecodeString("G", ean)], BookmarkStart.DecodeString("H", ean));
		writer.WriteAttribute(BookmarkStart.DecodeString("I", ean), namespaceMap[BookmarkStart.DecodeString("J", ean)], BookmarkStart.DecodeString("K", ean));
		// The first child gets one attribute and is closed at once, while the next child is
		// written empty.
		writer.WriteStartElement(BookmarkStart.DecodeString("L", ean), namespaceMap[BookmarkStart.DecodeString("M", ean)]);
		writer.WriteAttribute(BookmarkStart.DecodeString("R", ean), namespaceMap[BookmarkStart.DecodeString("S", ean)], BookmarkStart.DecodeString("T", ean));
		writer.WriteEndElement();
		writer.WriteStartElement(BookmarkStart.DecodeString("O", ean), namespaceMap[BookmarkStart.DecodeString("P", ean)]);
		writer.WriteEndElement();
		// Closes the first outer element, balancing the StartFullElement above.
		writer.WriteEndElement();
		// The second outer element has the same pattern, but with two children that each carry one
		// attribute, followed by two empty children.
		writer.StartFullElement(BookmarkStart.DecodeString("Z", ean), BookmarkStart.DecodeString("a", ean), namespaceMap[BookmarkStart.DecodeString("b", ean)]);
		writer.WriteAttribute(BookmarkStart.DecodeString("c", ean), namespaceMap[BookmarkStart.DecodeString("d", ean)], BookmarkStart.DecodeString("e", ean));
		writer.WriteAttribute(BookmarkStart.DecodeString("f", ean), namespaceMap[BookmarkStart.DecodeString("g", ean)], BookmarkStart.DecodeString("h", ean));
		writer.WriteAttribute(BookmarkStart.DecodeString("i", ean), namespaceMap[BookmarkStart.DecodeString("j", ean)], BookmarkStart.DecodeString("k", ean));
		writer.WriteStartElement(BookmarkStart.DecodeString("l", ean), namespaceMap[BookmarkStart.DecodeString("m", ean)]);
		writer.WriteAttribute(BookmarkStart.DecodeString("n", ean), namespaceMap[BookmarkStart.DecodeString("o", ean)], BookmarkStart.DecodeString("p", ean));
		writer.WriteEndElement();
		writer.WriteStartElement(BookmarkStart.DecodeString("q", ean), namespaceMap[BookmarkStart.DecodeString("r", ean)]);
		writer.WriteAttribute(BookmarkStart.DecodeString("s", ean), namespaceMap[BookmarkStart.DecodeString("t", ean)], BookmarkStart.DecodeString("u", ean));
		writer.WriteEndElement();
		writer.WriteStartElement(BookmarkStart.DecodeString("", ean), namespaceMap[BookmarkStart.DecodeString("", ean)]);
		writer.WriteEndElement();
		writer.WriteStartElement(BookmarkStart.DecodeString("", ean), namespaceMap[BookmarkStart.DecodeString("", ean)]);
		writer.WriteEndElement();
		// Closes the second outer element, returning the writer to its depth on entry.
		writer.WriteEndElement();
	}
}
