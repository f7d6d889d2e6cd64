/*
 * An exception that carries the CSS term which could not be handled, exposed read-only through
 * Token.
 */
using System;
using System.Web;
using Spire.License;
using LanvoDex.Widget;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanvoDex.FormFields;

internal class UnexpectedTokenException : Exception
{
	private readonly CssTerm token;

	public CssTerm Token
	{
		get
		{
			return token;
		}
	}
}
