// DocDocumentViewer.FindCharInElements, held by no folder, written from its caller FindChar: the walk over the child blocks of
// a laid-out page's body (WelriTec's RenderedElement); every block that lays out text is searched by FindCharInText (its
// bounds, its text; FindCharInText's matchCase is the opposite of FindChar's IgnoreCase), and its own child blocks after it.
using System.Collections.Generic;
using WelriTec;

namespace Spire.DorveLioer.Wpf
{
    public partial class DocDocumentViewer
    {
        private void FindCharInElements(List<RenderedElement> elements, string findStr, bool IgnoreCase)
        {
            foreach (RenderedElement element in elements)
            {
                string text = element.GetText();
                if (text != null)
                {
                    FindCharInText(element.GetBounds(), findStr, text, !IgnoreCase);
                }
                List<RenderedElement> children = element.GetChildElements();
                if (children.Count > 0)
                {
                    FindCharInElements(children, findStr, IgnoreCase);
                }
            }
        }
    }
}
