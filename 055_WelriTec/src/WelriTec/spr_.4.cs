/*
 * Paragraph renderer holding a regex built in the constructor and a layout-info slot that callers
 * fill and read through paired accessors.
 */
namespace WelriTec
{
	/// <summary>
	/// Represents paragraph rendering.
	/// </summary>
	internal partial class sprᷯ : sprℾ
	{
		#region Fileds

		private System.Text.RegularExpressions.Regex textPattern;

		private const float LineHeight = 16f;

		#endregion

		#region Constructor

		public sprᷯ(h A_0, bo A_1)
			: base(A_0, A_1)
		{
			// The pattern is built once per instance, when it is constructed.
			textPattern = new System.Text.RegularExpressions.Regex(BookmarkStart.b("ᨴਲ࿅㠉ʅ\u2d4fऩﭻ", 19));
		}

		#endregion

		#region METHODS

		#region Properties

		public h GetParagraph()
		{
			// The as cast gives null when ely is not an h, so callers must check.
			return ely as h;
		}

		private fg layoutInfo;
		internal fg GetLayoutInfo()
		{
			return layoutInfo;
		}
		internal void SetLayoutInfo(fg A_0)
		{
			layoutInfo = A_0;
		}

		#endregion

		#endregion
	}
}
