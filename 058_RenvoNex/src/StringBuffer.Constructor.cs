using System.Text;

// The (text, capacity) constructor StringBuffer(string) chains to: the builder starts with the text and room for capacity.
internal sealed partial class StringBuffer
{
	public StringBuffer(string text, int capacity)
	{
		this.m_Text = new StringBuilder(text, capacity);
	}
}
