/*
 * Popup drop-down whose content is a grid list. When mouse tracking is enabled, the first mouse
 * move after each UpdateMouseTracking gives the list's mouse controller dispatcher the rectangle
 * that the list's scroll cells cover.
 */
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using MouseControllerDispatcher=Spire.Spreadsheet.Scroll.MouseControllerDispatcher;

namespace Spire.Spreadsheet.Grid {
	[DesignTimeVisible(false)]
	class SpreadCellGridListControlDropDown : SpreadCellDropDownControlBase {
		bool trackMouseOnNextMove;
		bool enableMouseTracking;

		/// <summary>
		/// Content is set before the base call, so GridListControlPart returns this list's
		/// InternalGrid once PopupContent exists.
		/// </summary>
		protected override void InitializePopupContent(ContentControl content) {
			content.Content = new GridListControl();
			base.InitializePopupContent(content);
		}

		public GridListControlImpl GridListControlPart {
			get {
				if (PopupContent != null)
					return (PopupContent.Content as GridListControl).InternalGrid;
				else
					return null;
			}
		}

		public bool EnableMouseTracking {
			get { return enableMouseTracking; }
			set { enableMouseTracking = value;}
		}

		protected override void UpdateMouseTracking() {
			if (EnableMouseTracking)
				trackMouseOnNextMove = true;
			else
				trackMouseOnNextMove = false;

			base.UpdateMouseTracking();
		}

		/// <summary>
		/// The flag is cleared after one use, so the rectangle is taken once per
		/// UpdateMouseTracking. GridListControlPart must already be non-null when this runs.
		/// </summary>
		protected override void OnPreviewMouseMove(MouseEventArgs args) {
			if (trackMouseOnNextMove)
			{
				var drawItemsRect = GridListControlPart.GetRangeRect(GridListControlPart.ScrollCellsRange);
				var dispatcher = (MouseControllerDispatcher)GridListControlPart.MouseControllerDispatcher;
				dispatcher.TrackMouse = drawItemsRect;
				trackMouseOnNextMove = false;
			}

			base.OnPreviewMouseMove(args);
		}
	}
}
