/*
 * Bundles the cipher header and the RC4 state that key setup and block calls share.
 */
using MellaRio.Core.Spreadsheet;

internal class CipherContext
{
	public CipherHeader2 Header = new CipherHeader2();

	public Rc4State State = new Rc4State();
}
