/*
 * Collects text in a StringBuilder and wraps each value in markers. Append("a") adds %_a_%, while
 * WriteLine("a") adds %_a__% with a doubled trailing underscore. Both flags are always true.
 */
using System.Text;

internal class TextAppender : IFlagSource
{
	#region Properties

	public string Text
	{
		get
		{
			return stringBuilder.ToString();
		}
	}

	public bool IsEnabled
	{
		get
		{
			return true;
		}
	}

	public bool CanSeek
	{
		get
		{
			return true;
		}
	}
	#endregion

	#region Methods

	public void Append(string value)
	{
		stringBuilder.AppendFormat("%_{0}_%", value);
	}

	public void WriteLine(string value)
	{
		stringBuilder.AppendFormat("%_{0}__%", value);
	}
	#endregion

	#region Var
	StringBuilder stringBuilder = new StringBuilder();
	#endregion
}
