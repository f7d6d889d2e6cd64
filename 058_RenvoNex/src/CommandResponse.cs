/// <summary>
/// Holds a command's tag, status and response text, all set once by the constructor. IsOk compares
/// the status with TripleState.Ok, and OpenTokens tokenizes the response text.
/// </summary>
struct CommandResponse {
	internal CommandResponse(string tag, TripleState status, string response)
	{
		this.m_status = status;
		this.m_tag = tag;
		this.m_response = response;
	}

	private string m_response;

	private string m_tag;

	private TripleState m_status;

	[System.Runtime.CompilerServices.SpecialName]
	internal string ResponseText()
	{
		return m_response;
	}

	internal ImapTokenReader OpenTokens()
	{
		// Each call builds a new tokenizer, so every reader starts at the beginning of the text
		// and none share a position.
		return new ImapTokenReader(m_response);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TripleState Status()
	{
		return m_status;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Tag()
	{
		return m_tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOk()
	{
		return m_status == TripleState.Ok;
	}

	public override string ToString()
	{
		return "StatusCode: " + m_status.ToString() + ", Response: " + m_response;
	}
}
