/// <summary>
/// Offers Begin and End calls alongside Draw, which takes one spr6070 item.
/// </summary>
internal interface IRenderTarget
{
	void Draw(spr6070 item);

	void Begin();

	void End();
}
