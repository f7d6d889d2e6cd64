/// <summary>
/// Holds an item's display toggles and state flags and packs them into one integer bit mask; the
/// two markers are not part of the mask.
/// </summary>
internal class ViewState
{
	internal ToggleSetting Frame = new ToggleSetting();

	internal ToggleSetting Outline = new ToggleSetting();

	internal ToggleSetting Grid = new ToggleSetting();

	internal ToggleSetting Ruler = new ToggleSetting();

	internal ToggleSetting Guide = new ToggleSetting();

	internal ToggleSetting Anchor = new ToggleSetting();

	internal bool IsLocked;

	internal bool IsSelected;

	internal bool IsVisible;

	internal bool IsEnabled;

	internal bool IsReadOnly;

	internal bool IsDirty;

	internal bool IsPinned;

	internal Marker Primary;

	internal Marker Secondary;

	internal int ComputeFlags()
	{
		// Each setting owns one bit, so IsLocked and Grid set together give 8192 | 128 = 8320; no
		// field sets the 64 bit.
		int num = 0;
		num |= (this.IsLocked ? 8192 : 0);
		num |= (this.Outline.IsSet() ? 4096 : 0);
		num |= (this.Frame.IsSet() ? 2048 : 0);
		num |= (this.Anchor.IsSet() ? 1024 : 0);
		num |= (this.Guide.IsSet() ? 512 : 0);
		num |= (this.Ruler.IsSet() ? 256 : 0);
		num |= (this.Grid.IsSet() ? 128 : 0);
		num |= (this.IsSelected ? 32 : 0);
		num |= (this.IsVisible ? 16 : 0);
		num |= (this.IsEnabled ? 8 : 0);
		num |= (this.IsReadOnly ? 4 : 0);
		num |= (this.IsPinned ? 2 : 0);
		return num | (this.IsDirty ? 1 : 0);
	}
}
