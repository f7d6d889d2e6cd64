/*
 * Builds one RecordBlock and hands that same instance to both the CipherEngine and the sprỄ
 * session, then wraps source.dee() in a DocumentAccessor. Release calls pc() on the cipher and
 * clears all four fields, so every getter returns null afterwards.
 */
using System;

[CLSCompliant(false)]
internal class CryptoContext
{
	private RecordBlock state;

	private CipherEngine cipher;

	private sprỄ session;

	private DocumentAccessor accessor;

	internal RecordBlock State
	{
		get
		{
			return this.state;
		}
	}

	internal CipherEngine Cipher
	{
		get
		{
			return this.cipher;
		}
	}

	internal sprỄ Session
	{
		get
		{
			return this.session;
		}
	}

	internal DocumentAccessor Accessor
	{
		get
		{
			return this.accessor;
		}
	}

	internal CryptoContext(sprᬹ source)
	{
		this.state = new RecordBlock();
		// The state must exist before this line because the cipher and the session both take it.
		this.cipher = new CipherEngine(this.state);
		this.session = new sprỄ(this.state, this.cipher);
		this.accessor = new DocumentAccessor(source.dee());
	}

	/// <summary>
	/// Uses none of this context's fields and builds a new Encryptor from source.dee() on each
	/// call.
	/// </summary>
	internal Encryptor CreateEncryptor(sprᬹ source, int mode, WelriTec.Document document)
	{
		return new Encryptor(source.dee(), mode, document);
	}

	internal void Release()
	{
		this.cipher.pc();
		this.cipher = null;
		this.state = null;
		this.session = null;
		this.accessor = null;
	}
}
