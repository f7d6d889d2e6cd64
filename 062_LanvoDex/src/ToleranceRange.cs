using System;

internal class ToleranceRange : IRangeMapper
{
	private double _vAxisS;

	private double _vAxisW;

	private double _vAxisM;

	private double _vAxisCS;

	private double _vAxisCW;

	/// <summary>
	/// ctor
	/// </summary>
	public ToleranceRange(double S, double W)
	{
		_vAxisS = S;
		_vAxisW = W;
		_vAxisM = S;
		_vAxisCW = W;
	}


	/// <summary>
	/// 水平 基轴 S-start
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Start()
	{
		return _vAxisS;
	}


	/// <summary>
	/// 水平 基轴- W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Span()
	{
		return _vAxisW;
	}


	/// <summary>
	/// （调整）水平 基轴 M-move
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Lower()
	{
		return _vAxisM;
	}


	/// <summary>
	/// （调整）水平 基轴 M-move
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void Offset(double s)
	{
		_vAxisM = s;
	}


	/// <summary>
	/// （调整Column）水平 基轴 S-start
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Offset()
	{
		return _vAxisCS;
	}


	/// <summary>
	/// (Adjust column)水平基轴 S-start
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(double s)
	{
		_vAxisCS = s;
	}


	/// <summary>
	/// （调整Column）水平 基轴 W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Width()
	{
		return _vAxisCW;
	}


	/// <summary>
	/// （调整Column）水平 基轴 W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void Width(double w)
	{
		_vAxisCW = w;
	}


	/// <summary>
	/// 水平 坐标所在的基轴 是否在指定的 ammount 内
	/// </summary>
	public bool Map(double ammount)
	{
		if (ammount >= _vAxisS - SolverSettings.GetInstance().GetDamping()
			&& ammount <= _vAxisS + _vAxisW + SolverSettings.GetInstance().GetDamping())
		{
			return true;
		}
		if (ammount <= _vAxisS + SolverSettings.GetInstance().GetDamping())
		{
			return ammount >= _vAxisS + _vAxisW - SolverSettings.GetInstance().GetDamping();
		}
		return false;
	}

	bool IRangeMapper.IsInRange(double A_0)
	{
		return this.Map(A_0);
	}


	/// <summary>
	/// 水平线上测量的距离 , 如果超过ammout距离,将调整到最大的或者最小的基轴。
	/// </summary>
	public double IsInRange(double ammount)
	{
		double b = ammount + _vAxisCS;
		if (_vAxisCW > 0d)
		{
			if (b > _vAxisM + _vAxisCW)
			{
				return _vAxisM + _vAxisCW - SolverSettings.GetInstance().GetEpsilon();
			}
			if (b < _vAxisM)
			{
				return _vAxisM + SolverSettings.GetInstance().GetEpsilon();
			}
			return b;
		}
		if (b < _vAxisM + _vAxisCW)
		{
			b = _vAxisM + _vAxisCW + SolverSettings.GetInstance().GetEpsilon();
		}
		if (b > _vAxisM)
		{
			b = _vAxisM - SolverSettings.GetInstance().GetEpsilon();
		}
		return b;
	}

	double IRangeMapper.Map(double A_0)
	{
		return this.IsInRange(A_0);
	}
}
