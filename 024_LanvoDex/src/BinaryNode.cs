/*
 * Stores two selector operands, fixed at construction and exposed through getters, as an abstract
 * base for selectors built from a pair.
 */
using System.Resources;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Web.UI;
using System.Reflection.Emit;
using Spire.License;

internal abstract class BinaryNode : CssSelector {
	private readonly CssSelector left;
	private readonly CssSelector right;

	public BinaryNode(CssSelector left, CssSelector right)
		: base(CssToken.zcy()) {
		// Neither operand is null-checked, so the getters return whatever was passed.
		this.left = left;
		this.right = right;
	}

	public CssSelector GetRight() {
		return right;
	}

	public CssSelector GetLeft() {
		return left;
	}
}
