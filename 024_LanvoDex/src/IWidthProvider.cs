using System.Web;
using System.Web.SessionState;

/// <summary>
/// An interface that reports a signed 16-bit width for a given DOM node.
/// </summary>
internal interface IWidthProvider
{
	short GetWidth(DomNode node);
}
