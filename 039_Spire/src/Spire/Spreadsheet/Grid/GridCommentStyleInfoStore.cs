/*
 * Describes the style properties of comment cells. A shared StaticData descriptor, built once in
 * the static constructor, holds twelve keys: eight registered as string and four as Brush,
 * covering the text, symbol, font and foreground of child and reply entries. Every instance
 * reports that same descriptor through StaticDataStore. Clone builds a fresh store of this type
 * and passes it to CloneProperties. The static constructor must create StaticDataInfo before any
 * RegisterProperty call, since each call goes through it.
 */
using System;
using System.Windows.Media;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridCommentStyleInfoStore : StyleInfoStore
	{
		public GridCommentStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridCommentStyleInfoStore.StaticDataInfo;
			}
		}

		/// <summary>
		/// Creates the copy through this class's own constructor, so the copy's StaticDataStore is
		/// this type's descriptor, and then lets CloneProperties fill it. It returns the new store,
		/// never this.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStore gridCommentStyleInfoStore = new GridCommentStyleInfoStore();
			this.CloneProperties(gridCommentStyleInfoStore);
			return gridCommentStyleInfoStore;
		}

		/// <summary>
		/// C# runs this once, before the first instance is created or any static member is
		/// accessed, so every key field below is set before StaticDataStore or any caller reads it.
		/// </summary>
		static GridCommentStyleInfoStore()
		{
			GridCommentStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridCommentStyleInfoStore), typeof(GridCommentStyleInfo), true);
			GridCommentStyleInfoStore.ChildText = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ChildSymbol = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ReplyText = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ReplySymbol = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			// The four font keys are registered with type string, not FontFamily.
			GridCommentStyleInfoStore.ChildFont = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ChildSymbolFont = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ReplyFont = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ReplySymbolFont = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridCommentStyleInfoStore.ChildForeground = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridCommentStyleInfoStore.ChildSymbolForeground = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridCommentStyleInfoStore.ReplyForeground = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridCommentStyleInfoStore.ReplySymbolForeground = GridCommentStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty ChildText;

		internal static readonly StyleInfoProperty ChildSymbol;

		internal static readonly StyleInfoProperty ReplyText;

		internal static readonly StyleInfoProperty ReplySymbol;

		internal static readonly StyleInfoProperty ChildFont;

		internal static readonly StyleInfoProperty ChildSymbolFont;

		internal static readonly StyleInfoProperty ReplyFont;

		internal static readonly StyleInfoProperty ReplySymbolFont;

		internal static readonly StyleInfoProperty ChildForeground;

		internal static readonly StyleInfoProperty ChildSymbolForeground;

		internal static readonly StyleInfoProperty ReplyForeground;

		internal static readonly StyleInfoProperty ReplySymbolForeground;
	}
}
