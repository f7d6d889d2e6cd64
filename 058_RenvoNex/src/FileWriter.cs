/// <summary>
/// Writes each email message to the base writer's stream as an mbox entry: a dated separator line,
/// then the message, then CR LF.
/// </summary>
internal sealed class FileWriter : MboxWriter
{
	public FileWriter(System.IO.Stream A_0, bool A_1) : base(A_0, A_1)
	{
	}
	
	public FileWriter(string A_0, bool A_1) : base(A_0, A_1)
	{
	}
	
	public override void WriteMessage(EmailMessage A_0)
	{
		WriteFromLine(GetStream(), A_0);
		A_0.WriteToStream(GetStream());
		// The trailing CR LF ends the entry, so the next separator line starts on a line of its
		// own.
		GetStream().WriteByte((byte)13);
		GetStream().WriteByte((byte)10);
	}
	
	private static void WriteFromLine(System.IO.Stream A_0, EmailMessage A_1)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Invariant culture keeps the day and month names in English, so the ASCII encoding below
		// loses nothing.
		stringBuilder.AppendFormat("From - {0}\n", A_1.GetDate().ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture));
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(stringBuilder.ToString());
		A_0.Write(bytes, 0, bytes.Length);
	}
	
	static FileWriter()
	{
		FromBytes = new byte[5]
		{
			70,
			114,
			111,
			109,
			32
		};
	}
}
