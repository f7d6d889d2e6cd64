/// <summary>
/// Packs the cell's state flags and whether each of its six edge styles is enabled into one integer
/// bit mask through ToFlags. Every edge is created with the instance, so ToFlags can query it
/// straight away.
/// </summary>
internal class EdgeFlags {
	internal CellOptions PrimaryOptions;
	internal CellOptions SecondaryOptions;
	internal EdgeStyle TopEdge=new EdgeStyle();
	internal EdgeStyle BottomEdge=new EdgeStyle();
	internal EdgeStyle LeftEdge=new EdgeStyle();
	internal EdgeStyle RightEdge=new EdgeStyle();
	internal EdgeStyle InsideEdge=new EdgeStyle();
	internal EdgeStyle OutsideEdge=new EdgeStyle();
	internal bool Hidden;
	internal bool Locked;
	internal bool Highlighted;
	internal bool Visible;
	internal bool Selected;
	internal bool Enabled;
	internal bool ReadOnly;
	internal int ToFlags() {
		int result=0;
		// Bits run from Hidden at 8192 down to Enabled at 1, and 64 is never set; for example,
		// Hidden and Enabled with no enabled edge give 8192 | 1 = 8193.
		result |= Hidden ? 8192 : 0;
		result |= BottomEdge.IsEnabled() ? 4096 : 0;
		result |= TopEdge.IsEnabled() ? 2048 : 0;
		result |= OutsideEdge.IsEnabled() ? 1024 : 0;
		result |= InsideEdge.IsEnabled() ? 512 : 0;
		result |= RightEdge.IsEnabled() ? 256 : 0;
		result |= LeftEdge.IsEnabled() ? 128 : 0;
		result |= Locked ? 32 : 0;
		result |= Highlighted ? 16 : 0;
		result |= Visible ? 8 : 0;
		result |= Selected ? 4 : 0;
		result |= ReadOnly ? 2 : 0;
		result |= Enabled ? 1 : 0;
		return result;
	}
}
