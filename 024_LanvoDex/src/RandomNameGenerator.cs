using System;
using System.Text;

/// <summary>
/// Generates names from six random capital letters.
/// </summary>
internal class RandomNameGenerator
{
	private static Random random = new Random();

	/// <summary>
	/// Generates a random name followed by the given name.
	/// </summary>
	public static string GeneratePrefixedName(string name)
	{
		return GenerateRandomName() + name;
	}

	/// <summary>
	/// Generates a random name.
	/// </summary>
	public static string GenerateRandomName()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < 6; i++)
		{
			builder.Append((char)(random.NextDouble() * 26d + 65d));
		}
		builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
		return builder.ToString();
	}
}
