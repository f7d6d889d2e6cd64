/*
 * Text token whose text is produced by a decoding helper each time it is requested; the result is
 * then passed through the inherited resolver.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;

using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Paper;
using Resources = LanvoDex.General.Paper.Resources;
using SpireImage = LanvoDex.General.Paper.Shapes.SpireImage;
using LanvoDex.Exceptions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Rendering2d;

internal class HomeSymbolToken : TextToken
{
	
	public HomeSymbolToken(INamedItem A_0, String A_1, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType A_2) : base(A_0, A_1, A_2)
	{
	}


	#region Protected methods
	
	/// <summary>
	/// Returns what PdfNamedAction.DecryptString gives for a literal with key 10; nothing is
	/// cached, so the decoding runs on every call.
	/// </summary>
	protected override String Text()
	{
		int CODEBASE_0 = 10;
		return LanvoDex.Actions.PdfNamedAction.DecryptString("⌂", CODEBASE_0);
	}
	
	/// <summary>
	/// Stores the resolver's output in resolvedText, so this must run after Text can produce its
	/// value.
	/// </summary>
	protected override void ResolveText()
	{
		this.resolvedText = resolver.Resolve(this.Text());
	}
	#endregion

}
