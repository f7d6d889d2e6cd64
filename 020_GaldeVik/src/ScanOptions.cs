using System;

/// <summary>
/// 读码参数
/// </summary>
internal class ScanOptions
{
	/// <summary>
	/// 扫描图象旋转角度
	/// </summary>
	internal enum Orientation
	{
		/// <summary>
		/// 不旋转图象
		/// </summary>
		NoRotate = 1,

		/// <summary>
		/// 旋转图象90度
		/// </summary>
		Rotate90 = 2,

		/// <summary>
		/// 旋转图象180度
		/// </summary>
		Rotate180 = 4,

		/// <summary>
		/// 旋转图象270度
		/// </summary>
		Rotate270 = 8,
	}

	/// <summary>
	/// 扫描阈值扫描算法
	/// </summary>
	internal enum Threshold
	{
		/// <summary>
		///不扫描阈值
		/// </summary>
		None = 1,

		/// <summary>
		/// 按行计算阈值
		/// </summary>
		AutoCalculateByLine = 2,
		
		/// <summary>
		/// 按图象计算阈值
		/// </summary>
		AutoCalculateByImage = 4,
		
		/// <summary>
		/// 设定阈值
		/// </summary>
		FixedValues = 8,

		/// <summary>
		/// 重新设定
		/// </summary>
		Customized = 16,
	}

	/// <summary>
	/// 扫描强度
	/// </summary>
	internal enum ScanStrength
	{
		/// <summary>
		/// 不扫描
		/// </summary>
		None = 1,

		/// <summary> 
		/// 强力扫描
		/// </summary>
		Strong = 2, 

		/// <summary>
		/// 中强度扫描
		/// </summary>
		Median = 4,

		/// <summary>
		/// 普通扫描
		/// </summary>
		Weak = 8,

		/// <summary>
		/// 重新设定
		/// </summary>
		Customized= 16,
	}

	/// <summary>
	/// 扫描选项标志
	/// </summary>
	[Flags]
	internal enum ScanFlags
	{
		OptionA = 1,

		OptionB = 2,

		OptionC = 4, 

		OptionD = 8,
	}

	/// <summary>
	/// 旋转图象角度
	/// </summary>
	private Orientation orientation = Orientation.NoRotate;
	
	/// <summary>
	/// 阈值扫描算法
	/// </summary>
	private Threshold threshold = Threshold.None;
	
	/// <summary>
	/// 扫描强度 
	/// </summary>
	private ScanStrength strength = ScanStrength.None;
	
	/// <summary>
	/// 条码识别属性 
	/// </summary>
	private ScanOptions.ScanFlags flags = ScanOptions.ScanFlags.OptionA;

	/// <summary>
	/// 初始化
	/// </summary>
	internal ScanOptions()
	{
	}

	/// <summary>
	/// 旋转图象角度
	/// </summary>
	internal Orientation RotationMode
	{
		get {return orientation;}
		set 
		{
			if(Enum.IsDefined(typeof(Orientation),value))
			{
				orientation=value;
			}
		}
	}

	/// <summary>
	/// 阈值扫描算法
	/// </summary>
	internal Threshold ReadThreshold
	{
		get {return threshold;}
	}

	/// <summary>
	/// 阈值扫描算法
	/// </summary>
	internal Threshold ThresholdMode
	{
		set 
		{
			if(Enum.IsDefined(typeof(Threshold),value))
			{
				threshold=value;
			}
		}
	}

	/// <summary>
	/// 扫描强度
	/// </summary>
	internal ScanStrength StrengthLevel
	{
		get {return strength;}
		set 
		{
			if(Enum.IsDefined(typeof(ScanStrength),value))
			{
				strength=value;
			}
		}
	}

	/// <summary>
	/// 条码识别属性 
	/// </summary>
	internal ScanFlags FlagSet
	{
		get {return flags;}
		set 
		{
			if(IsFlagEnumDefined((int)value,typeof(ScanOptions.ScanFlags)))
			{
				flags=value;
			}
		}
	}

	/// <summary>
	/// 条码识别属性 
	/// </summary>
	private static bool IsFlagEnumDefined(int att, Type type)
	{
		bool isDefined = false;
		if (att > 0)
		{
			isDefined = true;

			int attributePowersQuantity = 0;
			while (att > 0)
			{
				if ((att & 0x1) == 0x1)
				{
					isDefined &= Enum.IsDefined(type, 1 << attributePowersQuantity);
					if (!isDefined)
					{
						break;
					}
				}
				att >>= 0x1;
				attributePowersQuantity++;
			}
		}
		return isDefined;
	}

	private static bool HasUndefinedFlags(ScanOptions.ScanFlags att)
	{
		//1111 1111 1111 1111 1111 1111 1111 0000
		ScanOptions.ScanFlags attOff=(ScanOptions.ScanFlags)(-16);

		return (att&attOff) != 0 ;
	}
}
