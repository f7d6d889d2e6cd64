internal struct FillTile
{
	public AlignPosition Alignment;

	public FlipMode2 FlipMode;

	public float OffsetX;

	public float OffsetY;

	public float ScaleX;

	public float ScaleY;

	public FillTile(float offsetX, float offsetY)
	{
		Alignment = AlignPosition.TopLeft;
		FlipMode = FlipMode2.None;
		OffsetX = offsetX;
		OffsetY = offsetY;
		ScaleX = 0f;
		ScaleY = 0f;
	}
}
