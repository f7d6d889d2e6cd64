using LanvoDex.Security;

namespace LanvoDex.Actions
{
	/// <summary>
	/// A form reset action whose dictionary flag follows the Include setting.
	/// </summary>
	public class PdfResetAction : PdfFormAction
	{
		public override bool Include
		{
			get
			{
				return base.Include;
			}
			set
			{
				if (base.Include != value)
				{
					base.Include = value;
					// The stored flag is the inverse of Include: true writes 0 and false writes 1,
					// and only when the value changes.
					Dictionary.SetProperty(PdfNamedAction.DecryptString("", 4), base.Include ? 0 : 1);
				}
			}
		}

		public PdfResetAction()
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			Dictionary.SetProperty(PdfNamedAction.DecryptString("", 10), new PdfName(PdfNamedAction.DecryptString("", 10)));
		}
	}
}
