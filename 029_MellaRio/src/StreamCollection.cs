using System;
using System.Collections;
using System.IO;
/// <summary>
/// 按键排序保存内存流和子集合的列表，并带有一个Guid标识
/// </summary>
internal class StreamCollection : SortedList
{
	private Guid containerId;
	/// <summary>
	/// 构造器
	/// </summary>
	public StreamCollection()
		: this(Guid.Empty)
	{
	}
	/// <summary>
	/// 使用指定Guid的构造器
	/// </summary>
	/// <param name="id">Guid实例</param>
	public StreamCollection(Guid id)
		: base(new LengthThenOrdinalComparer())
	{
		this.containerId = id;
	}
	/// <summary>
	/// 替换指定键的值，如果不存在指定的键，则添加该键值对
	/// <para>
	///  使用<paramref name="key"/>参数作为要替换/添加的键，<paramref name="value"/>参数作为替换/添加的值
	/// </para>
	/// </summary>
	/// <param name="key">字符串.要替换/添加的键</param>
	/// <param name="value">内存流.替换/添加的值</param>
	public void AddStream(string key, MemoryStream value)
	{
		this[key] = value;
	}
	/// <summary>
	/// 添加一个键值对
	/// <para>
	///  使用<paramref name="key"/>参数作为要添加的键，<paramref name="value"/>参数作为添加的值
	/// </para>
	/// </summary>
	/// <param name="key">字符串.要添加的键</param>
	/// <param name="value">子集合.添加的值</param>
	public void AddCollection(string key, StreamCollection value)
	{
		base.Add(key, value);
	}
	/// <summary>
	/// 获取指定键的内存流，不存在时返回null
	/// </summary>
	/// <param name="key">字符串.指定的键</param>
	/// <returns></returns>
	public MemoryStream FindStream(string key)
	{
		MemoryStream mmemory = this[key] as MemoryStream;
		//在返回前，将Position位置置为0，以保证用户可以使用该数据
		if (mmemory != null)
		{
			mmemory.Position = 0;
		}
		return mmemory;
	}
	/// <summary>
	/// 获取指定键的内存流，不存在时抛出异常
	/// </summary>
	/// <param name="key">字符串.指定的键</param>
	/// <returns></returns>
	public MemoryStream GetStream(string key)
	{
		MemoryStream mmemory = this.FindStream(key);
		if (mmemory == null)
		{
			throw new InvalidOperationException(string.Format("未能找到“{0}”的资源", key));
		}
		return mmemory;
	}
	/// <summary>
	/// 获取指定键的子集合，不存在时返回null
	/// </summary>
	/// <param name="key">字符串.指定的键</param>
	/// <returns></returns>
	public StreamCollection FindCollection(string key)
	{
		return (StreamCollection)this[key];
	}
	/// <summary>
	/// 获取指定键的子集合，不存在时抛出异常
	/// </summary>
	/// <param name="key">字符串.指定的键</param>
	/// <returns></returns>
	public StreamCollection GetCollection(string key)
	{
		StreamCollection arrl = this.FindCollection(key);
		if (arrl == null)
		{
			throw new InvalidOperationException(string.Format("未能找到“{0}”的资源", key));
		}
		return arrl;
	}
	/// <summary>
	/// 属性：获取或设置ID值
	/// </summary>
	public Guid ContainerId { get { return this.containerId; } set { this.containerId = value; } }
}
