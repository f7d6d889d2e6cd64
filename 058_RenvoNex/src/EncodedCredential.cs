class EncodedCredential
{
    private string m_base64;

    private bool m_username;

    private string[] m_challenge;

    private string m_savedChal;

    private bool m_final;

    /// <summary>
    /// Maps null and empty to null, so callers only ever need a null check.
    /// </summary>
    private static string Nonull(string val)
    {
        // The switch with only a default lets each failing test break out to the shared null
        // return.
        switch (0)
        {
            default:
                if (val == null)
                    break;
                if (val.Length == 0)
                    break;
                return val;
        }
        return null;
    }

    private static string[] Nonull(string[] val)
    {
        switch (0)
        {
            default:
                if (val == null)
                    break;
                if (val.Length == 0)
                    break;
                return val;
        }
        return null;
    }

    /// <summary>
    /// Instantiates object using the supplied authentication data.
    /// </summary>
    /// <param name="base64">Base64 text data</param>
    public EncodedCredential(string base64)
    {
        // This overload always reports IsBase64 as true.
        m_base64 = Nonull(base64);

        m_username = true;
    }

    /// <summary>
    /// Instantiates object using the supplied authentication data.
    /// </summary>
    /// <param name="base64">Base64 text data</param>
    /// <param name="username">Value reported by IsBase64</param>
    public EncodedCredential(string base64, bool username)
    {
        m_base64 = Nonull(base64);

        m_username = username;
    }
    /// <summary>
    /// Instantiates object using the supplied authentication data.
    /// </summary>
    /// <param name="base64">Base64 text data</param>
    /// <param name="username">Value reported by IsBase64</param>
    /// <param name="challenge">Saved challenge</param>
    public EncodedCredential(string base64, bool username, string challenge)
        : this(base64, username, challenge, false)
    {
    }

    /// <summary>
    /// Instantiates object using the supplied authentication data.
    /// </summary>
    /// <param name="base64">Base64 text data</param>
    /// <param name="username">Value reported by IsBase64</param>
    /// <param name="challenge">Saved challenge</param>
    /// <param name="final">Is this the final sending</param>
    internal EncodedCredential(string base64, bool username, string challenge, bool final)
    {
        m_base64 = Nonull(base64);

        // An empty challenge is stored as null.
        m_savedChal = Nonull(challenge);

        m_username = username;

        m_final = final;
    }

    [System.Runtime.CompilerServices.SpecialName]
	public string Value()
	{
		return m_base64;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Trailer()
	{
		return m_savedChal;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBase64()
	{
		return m_username;
	}

	internal void SetBase64(bool isuser)
	{
		m_username = isuser;
	}

	/// <summary>
	/// Gets/sets the challenge.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string[] Parts()
	{
		return m_challenge;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetParts(string[] value)
	{
		// An empty array is stored as null, so Parts never returns a zero-length array.
		string[] parts = Nonull(value);

		m_challenge = parts;
	}

	/// <summary>
	/// Is this the final sending
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFlagged()
	{
		// The final flag only counts when IsBase64 is true; otherwise it always reads false,
		// whatever SetFlagged stored.
		if (IsBase64())
			return m_final;
		else
			return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlagged(bool final)
	{
		m_final = final;
	}
}
