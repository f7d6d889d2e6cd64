using System;

internal class HorizontalRange : IRangeMapper
{
	private double _hAxisS;

	private double _hAxisM;

	private double _hAxisW;

	private double _hAxisCS;

	private double _hAxisCW;

	public HorizontalRange(double S, double W)
	{
		_hAxisS = S;
		_hAxisW = W;
		_hAxisM = S;
		_hAxisCW = W;
	}


	/// <summary>
	/// 水平 基轴 S-start  
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Start()
	{
		return this._hAxisS;
	}


	/// <summary>
	/// 水平 基轴- W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Span()
	{
		return this._hAxisW;
	}


	/// <summary>
	/// （调整）水平 基轴 M-move  
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Lower()
	{
		return this._hAxisM;
	}


	/// <summary>
	/// （调整）水平 基轴 M-move 
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void IsInRange(double s)
	{
		this._hAxisM = s;
	}


	/// <summary>
	/// （调整Column）水平 基轴 S-start  
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Offset()
	{
		return this._hAxisCS;
	}


	/// <summary>
	/// （调整Column）水平 基轴 S-start  
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void Map(double s)
	{
		this._hAxisCS = s;
	}


	/// <summary>
	/// （调整Column）水平 基轴 W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public double Width()
	{
		return this._hAxisCW;
	}


	/// <summary>
	/// （调整Column）水平 基轴 W-width
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void Width(double w)
	{
		this._hAxisCW = w;
	}


	/// <summary>
	/// 水平 坐标所在的基轴 是否在指定的 ammount 内
	/// </summary>
	public bool Contains(double ammount)
	{
		if (ammount >= _hAxisS - SolverSettings.GetInstance().GetDamping()
			&& ammount <= _hAxisS + _hAxisW + SolverSettings.GetInstance().GetDamping())
		{
			return true;
		}
		if (ammount <= _hAxisS + SolverSettings.GetInstance().GetDamping())
		{
			return ammount >= _hAxisS + _hAxisW - SolverSettings.GetInstance().GetDamping();
		}
		return false;
	}

	bool IRangeMapper.IsInRange(double A_0)
	{
		return this.Contains(A_0);
	}


	/// <summary>
	/// 水平线上测量的距离 , 如果超过ammout距离,将调整到最大的或者最小的基轴。
	/// </summary>
	public double Clamp(double ammount)
	{
		double b = ammount + _hAxisCS;
		if (_hAxisCW > 0d)
		{
			if (b > _hAxisM + _hAxisCW)
			{
				return _hAxisM + _hAxisCW - SolverSettings.GetInstance().GetEpsilon();
			}
			if (b < _hAxisM)
			{
				return _hAxisM + SolverSettings.GetInstance().GetEpsilon();
			}
			return b;
		}
		if (b < _hAxisM + _hAxisCW)
		{
			b = _hAxisM + _hAxisCW + SolverSettings.GetInstance().GetEpsilon();
		}
		if (b > _hAxisM)
		{
			b = _hAxisM - SolverSettings.GetInstance().GetEpsilon();
		}
		return b;
	}

	double IRangeMapper.Map(double A_0)
	{
		return this.Clamp(A_0);
	}
}
