/// <summary>
/// Cycles through rpi().xsb(), returning the string at tqc and wrapping to the first after the
/// last. An empty list gives an empty string.
/// </summary>
internal class ItemTextReader : spr954
{
	public ItemTextReader(spr5690 A_0)
		: base(A_0)
	{
	}

	public override string __n5feceb66ffc86f38d952786c(int A_0)
	{
		if (this.rpi().xsb().Count == 0)
		{
			return string.Empty;
		}
		string result = this.rpi().xsb()[this.tqc];
		this.tqc++;
		if (this.tqc == this.rpi().xsb().Count)
		{
			this.tqc = 0;
		}
		return result;
	}
}
