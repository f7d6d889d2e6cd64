/*
 * Fills ActionNames with four names and sets a default name, each produced by PdfNamedAction.b,
 * then starts enabled and visible.
 */
using System.Collections;
using LanvoDex.Actions;

    internal class ViewerNamedActions : spr11408
	{
		public ViewerNamedActions()
		{
			// This value is passed with every name.
			int num = 6;
			this.ActionNames = new ArrayList(new string[]
			{
				PdfNamedAction.b("eḷŷnri", num),
				PdfNamedAction.b("nḁïgŵnnơ", num),
                PdfNamedAction.b("ṕŕįnť", num),
				PdfNamedAction.b("mãxïmûḿ", num)
			});
			this.DefaultAction = PdfNamedAction.b("Ïņģénøŕŋál", num);
			this.IsEnabled = true;
			this.IsVisible = true;
		}
	}
