using System;
internal class StringRecord5 : RecordBase
{
	/// <summary>
	/// 构造函数。
	/// </summary>
	internal StringRecord5()
	{
		this.eml(2050);
	}
	/// <summary>
	/// 设置记录中指定的值。
	/// </summary>
	/// <param name="chartText">记录中要保存的值</param>
	internal void WriteSource(ProtectionRecord chartText)
	{
		string title = chartText.aauh;
		this.emh((short)(20 + TextHelper.ayjy(title)));
		this.emd = new byte[this.emg()];
		this.emd[0] = 0x02;
		this.emd[1] = 0x08;
		Array.Copy(chartText.aaui, 0, emd, 2, chartText.aaui.Length);
		Array.Copy(BitConverter.GetBytes((short)title.Length), 0, emd, 16, 2);
		short index = 18;
		if (title.Length > 0)
		{
			index += StringCodec.ainq(emd, (int)index, title);
		}
		Array.Copy(BitConverter.GetBytes((short)chartText.aauj), 0, emd, index, 2);
	}
	/// <summary>
	/// 设置记录中指定的值。
	/// </summary>
	/// <param name="str">要写入的文本</param>
	/// <param name="isDisplay">是否显示</param>
	internal void WriteText(string str, bool isDisplay)
	{
		this.emh((short)(20 + TextHelper.ayjy(str)));
		this.emd = new byte[this.emg()];
		this.emd[0] = 0x02;
		this.emd[1] = 0x08;
		this.emd[4] = 0x01;
		this.emd[6] = 0x01;
		this.emd[12] = 0x02;
		this.emd[14] = 0x10;
		Array.Copy(BitConverter.GetBytes((short)str.Length), 0, emd, 16, 2);
		short index = 18;
		index += StringCodec.ainq(emd, (int)index, str);
		int flags = (isDisplay ? 0 : 1);
		Array.Copy(BitConverter.GetBytes((short)flags), 0, emd, index, 2);
	}
}
