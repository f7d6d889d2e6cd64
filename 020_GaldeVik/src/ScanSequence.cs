using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 扫描线序列
/// </summary>
internal class ScanSequence : SegmentMerger, IEdgeEnumerator
{
	/// <summary>
	/// 扫描线集合
	/// </summary>
	private ShapeList2 shapes;

	/// <summary>
	/// 扫描线间距
	/// </summary>
	private int step = ScanDefaults.SecondaryMode;

	/// <summary>
	/// 当前位置
	/// </summary>
	private int position = -1;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="image">扫描的图象</param>
	internal ScanSequence(ScanImage image)
		: base(image)
	{
		shapes = new ShapeList2();
		for (int x = 1; x < image.Bounds().Width; x += step)
		{
			Rectangle bounds = image.Bounds();
			shapes.Add(new ShapeElement(x, 0, x, bounds.Height, image, new EntryMerger(ObjectTable), this));
		}
		position = -1;
	}

	/// <summary>
	/// 当前扫描线，无效时为null
	/// </summary>
	public Document2 CurrentSegment()
	{
		return CurrentScanLine;
	}

	public Document2 CurrentScanLine
	{
		get
		{
			Document2 line;
			try
			{
				line = shapes.GetAt(position);
			}
			catch
			{
				line = null;
			}
			return line;
		}
	}

	/// <summary>
	/// 当前元素
	/// </summary>
	object IEnumerator.Current
	{
		get
		{
			return shapes.GetAt(position);
		}
	}

	/// <summary>
	/// 移到下一条扫描线
	/// </summary>
	public bool MoveNext()
	{
		position = position + 1;
		if (position >= shapes.Count)
			return false;
		return true;
	}

	/// <summary>
	/// 重新开始
	/// </summary>
	public void Reset()
	{
		position = -1;
	}
}
