using System;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Provides information to handle the EndPageLayout event.
	/// </summary>
	public class EndPageLayoutEventArgs : PdfCancelEventArgs
	{
		#region Fields

		private PdfLayoutResult _result;

		private PdfNewPage _nextPage;

		#endregion

		#region Properties

		/// <summary>
		/// Gets <see cref="T:LanvoDex.Graphics.PdfLayoutResult" /> which contains information about
		/// laid out content.
		/// </summary>
		public PdfLayoutResult Result
		{
			get
			{
				return _result;
			}
		}

		/// <summary>
		/// Gets or sets <see cref="T:LanvoDex.PdfNewPage" /> object which defines new pagination
		/// options. Set to null to reset default settings.
		/// </summary>
		public PdfNewPage NextPage
		{
			get
			{
				return _nextPage;
			}
			set
			{
				_nextPage = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new instance of the <see cref="T:LanvoDex.Graphics.EndPageLayoutEventArgs" /> class with
		/// the specified <see cref="T:LanvoDex.Graphics.PdfLayoutResult" />.
		/// </summary>
		public EndPageLayoutEventArgs(PdfLayoutResult result)
		{
			int ranking = 9;
			if (result == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("FyAQUAI=", ranking));
			}
			_result = result;
		}

		#endregion
	}
}
