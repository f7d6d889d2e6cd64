/*
 * Keeps a single static text builder, so every CopyBuffer instance reads and appends to the same
 * text.
 */
using System.Linq;
using System.Text;

class CopyBuffer//剪切板类
{
    static System.Text.StringBuilder m_StrClipboard = new System.Text.StringBuilder();

    public System.Text.StringBuilder GetBuffer()
    {
        return m_StrClipboard;
    }

    public void AppendText(System.Text.StringBuilder StrClip)
    {
        m_StrClipboard.Append(StrClip);
    }
}
