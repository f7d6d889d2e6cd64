/// <summary>
/// Produces a one-character mod-103 check value, or null for null or blank data. Character codes
/// are weighted by position, with index 0 also weighted 1, so for "AB" the sum is 65+66=131, and
/// 131%103 gives char 28.
/// </summary>
internal class Mod103Checksum : EncodedSegment
{
	private readonly string data;

	public Mod103Checksum(string data)
	{
		this.data = data;
	}

	internal override string GetText()
	{
		if (data != null && data.Trim() != "")
		{
			return ComputeChecksum(data);
		}
		return null;
	}

	private string ComputeChecksum(string text)
	{
		int[] weights = new int[text.Length];
		for (int i = 0; i < weights.Length; i++)
		{
			weights[i] = (i != 0) ? i : (i + 1);
		}
		int sum = 0;
		for (int j = 0; j < text.Length; j++)
		{
			int product = text[j] * weights[j];
			sum += product;
		}
		char c = (char)(sum % 103);
		return c.ToString();
	}
}
