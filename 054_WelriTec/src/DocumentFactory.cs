/*
 * Adds one new section to the context's document, reads its body lines through the context's field
 * reader, and then closes the body and the section.
 */
using WelriTec;
using WelriTec.Documents;

	internal class DocumentFactory
	{
		private DocumentFactory()
		{
		}

		internal static void BuildDocument(DocumentContext3 A_0)
		{
			Document doc = A_0.__n5feceb66ffc86f38d952786c();
			Section section = new Section(doc);
			A_0.nvj(section);
			A_0.nvg(section.Body);
			ReadBody(A_0);
			// Called for the body first and then the section, the reverse of the order in which
			// they were registered above.
			A_0.nvg(DocumentObjectType.Body);
			A_0.nvg(DocumentObjectType.Section);
		}

		private static void ReadBody(DocumentContext3 A_0)
		{
			DocFieldReader lineReader = A_0.__nb17ef6d19c7a5b1ee83b907c();
			lineReader.jgn();
			string str = lineReader.jgd();
			// The condition is checked against the first string read, and each pass reads one more
			// line.
			while (lineReader.jgl(str))
			{
				string line = lineReader.jgd();
				if (line != null && line == BookmarkStart.b("", 17))
				{
					Body body = (Body)A_0.__n785f3ec7eb32f30b90cd0fcf();
					ParagraphAttributeBinder.absp(A_0, body.ParentSection);
				}
				else
				{
					CommentBodyAppender.ply(A_0);
				}
			}
		}
	}
