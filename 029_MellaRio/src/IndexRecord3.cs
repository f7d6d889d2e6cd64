internal class IndexRecord3 : RecordBase
{
	/// <summary>
	/// 构造函数。
	/// </summary>
	internal IndexRecord3(Formula4 chartFrame)
	{
		this.eml(259);
		this.emh((short)4);
		this.emd = new byte[this.emg()];
		System.Array.Copy(System.BitConverter.GetBytes((System.Int16)chartFrame.lastRefIndex), 0, this.emd, 2, 2);
	}
}
