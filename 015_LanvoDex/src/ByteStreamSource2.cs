using System.IO;

/// <summary>
/// 流数据解码类基类
/// </summary>
internal class ByteStreamSource2: ContentPart
{
	private readonly byte[] oData;
	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="data">待解码的字节数组</param>
	public ByteStreamSource2(byte[] data)
	{
		oData=data;
	}
	/// <summary>
	/// 获取解码后的流数据
	/// </summary>
	public byte[] Data
	{
		get
		{
			return oData;
		}
	}
	/// <summary>
	/// 获取解码后的输出流
	/// </summary>
	public override Stream OpenStream()
	{
		return new MemoryStream(Data);
	}
	public override long Length()
	{
		return IsAvailable()? Data.Length: 0;
	}
	/// <summary>
	/// 指示解码对象是否已定义
	/// </summary>
	public override bool IsAvailable()
	{
		return Data!=null;
	}
}
