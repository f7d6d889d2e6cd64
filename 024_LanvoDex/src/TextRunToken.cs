/*
 * A text token whose Initialize stores in `ojo` the result of `ojl.hoz` applied to GetTokenText.
 * GetTokenText ignores the constructor's text and returns a string from Pdf3DActivation.b.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextRunToken : TextTokenBase 
{
	public TextRunToken(spr8065 owner, string text, TextTokenType tokenType) : base(owner, text, tokenType)
	{
	}

	protected override string GetTokenText()
	{
		int stringId = 8;
		return Pdf3DActivation.b("", stringId);
	}

	protected override void Initialize()
	{
		this.ojo = this.ojl.hoz(this.GetTokenText());
	}
}
