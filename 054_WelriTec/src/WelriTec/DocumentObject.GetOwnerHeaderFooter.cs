// DocumentObject.GetOwnerHeaderFooter / ParagraphItemCollection.GetOwnerHeaderFooter: written from their callers (the
// docx writer's watermark and header pieces DocxPackageWriter.WriteParagraphItem/.WriteField/.LoadImageFromSource/.WriteParagraphFormat and the docx reader's
// header shapes DocxReader.ReadParagraph): the header or footer a node stands in, directly or through table cells, text boxes and
// content controls; null in the main body, notes and comments.
namespace WelriTec
{
	public abstract partial class DocumentObject
	{
		internal HeaderFooter GetOwnerHeaderFooter()
		{
			DocumentObject owner = this;
			while (owner != null)
			{
				if (owner is HeaderFooter)
				{
					return owner as HeaderFooter;
				}
				owner = owner.Owner;
			}
			return null;
		}
	}
}

namespace WelriTec.Collections
{
	public partial class ParagraphItemCollection
	{
		internal HeaderFooter GetOwnerHeaderFooter()
		{
			return Owner != null ? Owner.GetOwnerHeaderFooter() : null;
		}
	}
}
