/*
 * An interface that holds a PDF object reference and tests whether it is linked to another item.
 */
using System.Web;
using System.Web.SessionState;

internal interface ILinkedItem
{
	bool IsLinkedTo(ILinkedItem other);

	PdfObject GetObject();

	void SetObject(PdfObject value);
}
