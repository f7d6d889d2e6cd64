/*
 * Base renderer whose Render ignores the parser and returns an empty string.
 */
using System.Text;

	abstract internal class TextRenderer
	{
    public string Render(TokenParser parser)
    {
      StringBuilder builder = new StringBuilder();

      return builder.ToString();
    }
	}
