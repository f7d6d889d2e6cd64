// BaseWriter: the element writer base of WelriTec.ContentWriter under another name; it is ArchiveStreamWriter (the same
// writer as 055 XmlContentWriter.cs: (Stream, Encoding, bool) constructor, start/end element, attribute, empty element).
global using BaseWriter = ArchiveStreamWriter;
