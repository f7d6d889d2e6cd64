using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCodeAttribute()]
internal class ImageResources {
	private static ResourceManager resourceManager;
	private static CultureInfo culture;

	internal ImageResources() {
	}

	internal static ResourceManager ResourceManager {
		get {
			if (object.ReferenceEquals(resourceManager, null)) {
				ResourceManager temp = new ResourceManager("spr27", typeof(ImageResources).Assembly);
				resourceManager = temp;
			}
			return resourceManager;
		}
	}
	
	internal static CultureInfo Culture {
		get {
			return culture;
		}
		set {
			culture = value;
		}
	}
	
	internal static byte[] ArrowCursor {
		get {
			object obj = ResourceManager.GetObject("ArrowCursor", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static byte[] ArrowCursorAlt {
		get {
			object obj = ResourceManager.GetObject("ArrowCursor1", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static Bitmap HandCursorDisabled {
		get {
			object obj = ResourceManager.GetObject("cursor_hand_Disabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap HandCursorDisabledAlt {
		get {
			object obj = ResourceManager.GetObject("cursor_hand_Disabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap HandCursorEnabled {
		get {
			object obj = ResourceManager.GetObject("cursor_hand_Enabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap HandCursorEnabledAlt {
		get {
			object obj = ResourceManager.GetObject("cursor_hand_Enabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static byte[] DragHandCursor {
		get {
			object obj = ResourceManager.GetObject("DragHandCursor", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static byte[] DragHandCursorAlt {
		get {
			object obj = ResourceManager.GetObject("DragHandCursor1", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static Bitmap FitPage {
		get {
			object obj = ResourceManager.GetObject("FitPage", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap FitPageAlt {
		get {
			object obj = ResourceManager.GetObject("FitPage1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap FitWindow {
		get {
			object obj = ResourceManager.GetObject("FitWindow", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap FitWindowAlt {
		get {
			object obj = ResourceManager.GetObject("FitWindow1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToFirstPageDisabled {
		get {
			object obj = ResourceManager.GetObject("GoToFirstPage_Disabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToFirstPageDisabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToFirstPage_Disabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToFirstPageEnabled {
		get {
			object obj = ResourceManager.GetObject("GoToFirstPage_Enabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToFirstPageEnabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToFirstPage_Enabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToLastPageDisabled {
		get {
			object obj = ResourceManager.GetObject("GoToLastPage_Disabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToLastPageDisabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToLastPage_Disabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToLastPageEnabled {
		get {
			object obj = ResourceManager.GetObject("GoToLastPage_Enabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToLastPageEnabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToLastPage_Enabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToNextPageDisabled {
		get {
			object obj = ResourceManager.GetObject("GoToNextPage_Disabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToNextPageDisabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToNextPage_Disabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToNextPageEnabled {
		get {
			object obj = ResourceManager.GetObject("GoToNextPage_Enabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToNextPageEnabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToNextPage_Enabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToPreviousPageDisabled {
		get {
			object obj = ResourceManager.GetObject("GoToPreviousPage_Disabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToPreviousPageDisabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToPreviousPage_Disabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToPreviousPageEnabled {
		get {
			object obj = ResourceManager.GetObject("GoToPreviousPage_Enabled", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap GoToPreviousPageEnabledAlt {
		get {
			object obj = ResourceManager.GetObject("GoToPreviousPage_Enabled1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static byte[] HandCursor {
		get {
			object obj = ResourceManager.GetObject("HandCursor", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static byte[] HandCursorAlt {
		get {
			object obj = ResourceManager.GetObject("HandCursor1", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static byte[] HyperlinksHandCursor {
		get {
			object obj = ResourceManager.GetObject("HyperlinksHandCursor", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static byte[] HyperlinksHandCursorAlt {
		get {
			object obj = ResourceManager.GetObject("HyperlinksHandCursor1", culture);
			return ((byte[])(obj));
		}
	}
	
	internal static Bitmap OpenDocument {
		get {
			object obj = ResourceManager.GetObject("OpenDocument", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap OpenDocumentAlt {
		get {
			object obj = ResourceManager.GetObject("OpenDocument1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap PrintDocument {
		get {
			object obj = ResourceManager.GetObject("PrintDocument", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap PrintDocumentAlt {
		get {
			object obj = ResourceManager.GetObject("PrintDocument1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap Save {
		get {
			object obj = ResourceManager.GetObject("Save", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap SaveAlt {
		get {
			object obj = ResourceManager.GetObject("Save1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap Search {
		get {
			object obj = ResourceManager.GetObject("Search", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap SearchAlt {
		get {
			object obj = ResourceManager.GetObject("Search1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Icon ShellIcon {
		get {
			object obj = ResourceManager.GetObject("SHELL32_00222_1", culture);
			return ((Icon)(obj));
		}
	}
	
	internal static Icon ShellIconAlt {
		get {
			object obj = ResourceManager.GetObject("SHELL32_00222_11", culture);
			return ((Icon)(obj));
		}
	}
	
	internal static Bitmap ShowOnePage {
		get {
			object obj = ResourceManager.GetObject("ShowOnePage", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap ShowOnePageAlt {
		get {
			object obj = ResourceManager.GetObject("ShowOnePage1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap Side {
		get {
			object obj = ResourceManager.GetObject("side", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap SideAlt {
		get {
			object obj = ResourceManager.GetObject("side1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap TransGrey {
		get {
			object obj = ResourceManager.GetObject("TransGrey", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap TransGreyAlt {
		get {
			object obj = ResourceManager.GetObject("TransGrey1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap Transparent {
		get {
			object obj = ResourceManager.GetObject("Transparent", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap TransparentAlt {
		get {
			object obj = ResourceManager.GetObject("Transparent1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap ZoomIn {
		get {
			object obj = ResourceManager.GetObject("ZoomIn", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap ZoomInAlt {
		get {
			object obj = ResourceManager.GetObject("ZoomIn1", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap ZoomOut {
		get {
			object obj = ResourceManager.GetObject("ZoomOut", culture);
			return ((Bitmap)(obj));
		}
	}
	
	internal static Bitmap ZoomOutAlt {
		get {
			object obj = ResourceManager.GetObject("ZoomOut1", culture);
			return ((Bitmap)(obj));
		}
	}
}
