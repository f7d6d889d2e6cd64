/*
 * Writes a set of document properties through a PackageWriter as one fixed sequence of calls:
 * eight string values and three dates. The first date is passed straight to the writer, while the
 * other two go through a helper that can skip them. The class keeps no state, so each call writes
 * the whole set independently.
 */
using System;

internal class DocumentPropertiesWriter
{
	/// <summary>
	/// The private constructor prevents instances, so the class is used only through its static
	/// methods.
	/// </summary>
	private DocumentPropertiesWriter()
	{
	}

	public static void WriteProperties(PackageWriter writer, string value1, string value2, string value3, string value4, string value5, string value6, string value7, DateTime date1, DateTime date2, DateTime date3, string value8)
	{
		int @int = 11;
		writer.ᜈ(WelriTec.BookmarkStart.b("", @int));
		writer.ᜇ(WelriTec.BookmarkStart.b("", @int), WelriTec.BookmarkStart.b("", @int));
		writer.ᜇ(WelriTec.BookmarkStart.b("", @int), WelriTec.BookmarkStart.b("", @int));
		writer.ᜇ(WelriTec.BookmarkStart.b("", @int), WelriTec.BookmarkStart.b("", @int));
		writer.ᜇ(WelriTec.BookmarkStart.b("", @int), WelriTec.BookmarkStart.b("", @int));
		writer.ᜇ(WelriTec.BookmarkStart.b("", @int), WelriTec.BookmarkStart.b("", @int));
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value1);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value2);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value3);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value4);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value5);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value6);
		writer.ᜈ(WelriTec.BookmarkStart.b("", @int), value7);
		writer.ᜀ(WelriTec.BookmarkStart.b("", @int), date1);
		WriteDateElement(writer, WelriTec.BookmarkStart.b("", @int), date2);
		WriteDateElement(writer, WelriTec.BookmarkStart.b("", @int), date3);
		writer.ᜉ(WelriTec.BookmarkStart.b("", @int), value8);
		writer.ᜎ();
	}

	private static void WriteDateElement(PackageWriter writer, string elementName, DateTime date)
	{
		int num = 4;
		// Dates in year 1 or earlier, such as default(DateTime), are skipped entirely, so no
		// element is written for them. date1 in WriteProperties gets no such check.
		if (date.Year <= 1)
		{
			return;
		}
		// The element name is appended to a fixed prefix before it is passed to the writer.
		writer.ᜊ(WelriTec.BookmarkStart.b("", num) + elementName);
		writer.ᜇ(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num));
		writer.ᜅ(sprẬ.FormatDateTimeCompact(date));
		writer.ᜐ();
	}
}
