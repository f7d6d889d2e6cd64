// The document's standard font names per script (ascii, far east, non-far-east, bidi) as the readers set them: Document.Standard*Font.
namespace WelriTec
{
	internal class DefaultFontNameTable
	{
		private readonly Document m_doc;

		internal DefaultFontNameTable(Document doc)
		{
			m_doc = doc;
		}

		internal void SetAsciiFont(string name)
		{
			m_doc.StandardAsciiFont = name;
		}

		internal void SetFarEastFont(string name)
		{
			m_doc.StandardFarEastFont = name;
		}

		internal void SetNonFarEastFont(string name)
		{
			m_doc.StandardNonFarEastFont = name;
		}

		internal void SetBidiFont(string name)
		{
			m_doc.StandardBidiFont = name;
		}

		// The names FontInfoImporter and SubdocumentWriters call them by (each beside the matching DefCharFormat font).
		internal void loh(string name) { SetAsciiFont(name); }

		internal void loi(string name) { SetFarEastFont(name); }

		internal void log(string name) { SetNonFarEastFont(name); }

		internal void loj(string name) { SetBidiFont(name); }

		internal void lxr(string name) { SetAsciiFont(name); }

		internal void lxs(string name) { SetFarEastFont(name); }

		internal void lxt(string name) { SetBidiFont(name); }

		internal void lxq(string name) { SetNonFarEastFont(name); }
	}
}
