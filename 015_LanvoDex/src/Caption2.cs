internal partial class Caption2 : CostModel
{
	/// <summary>
	/// Creates the two lock objects used by the lazy Bounds and Matrix getters. It sets the cached
	/// Weight and Descent to double.MinValue, which their getters treat as not yet computed.
	/// </summary>
	public Caption2(DocumentFont font)
	{
		ajrm = new object();
		ajrn = new object();
		ajrw = double.MinValue;
		ajrx = double.MinValue;
		ajri = font;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetCaption()
	{
		return ajro;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCaption(string value)
	{
		ajro = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return ajrp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		ajrp = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		return ajrq;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string value)
	{
		ajrq = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetWidth()
	{
		return ajrr;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWidth(double value)
	{
		ajrr = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetHeight()
	{
		return ajrs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHeight(double value)
	{
		ajrs = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetLeft()
	{
		return ajrt;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeft(double value)
	{
		ajrt = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetTop()
	{
		return ajru;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTop(double value)
	{
		ajru = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetRight()
	{
		return ajrv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRight(double value)
	{
		ajrv = value;
	}

	/// <summary>
	/// This caches Bounds.Top on the first read. A real top of exactly double.MinValue is
	/// recomputed on every read. GetWeight and SetWeight below use a separate field, not this
	/// value.
	/// </summary>
	public override double Weight
	{
		get
		{
			if (ajrw == double.MinValue)
			{
				ajrw = Bounds.Top;
			}
			return ajrw;
		}
	}

	/// <summary>
	/// This caches Bounds.Bottom the same way, with double.MinValue as the not-computed marker.
	/// </summary>
	public override double Descent
	{
		get
		{
			if (ajrx == double.MinValue)
			{
				ajrx = Bounds.Bottom;
			}
			return ajrx;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetExtent()
	{
		return ajry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExtent(double value)
	{
		ajry = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetWeight()
	{
		return ajrz;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWeight(double value)
	{
		ajrz = value;
	}

	/// <summary>
	/// The box is built once, with a check before and inside the ajrm lock. A ReadOnlyFont gets a
	/// default box; other fonts use the first four entries returned by phs(). The setter skips the
	/// lock. Assigning null forces a rebuild on the next read, but Weight and Descent keep any
	/// values already cached.
	/// </summary>
	public override BoundingBox3 Bounds
	{
		get
		{
			if (ajrk == null)
			{
				lock (ajrm)
				{
					if (ajrk == null)
					{
						ajrk = ((ajri is ReadOnlyFont) ? new BoundingBox3() : new BoundingBox3(ajri.FontData().adjq().phs()[0], ajri.FontData().adjq().phs()[1], ajri.FontData().adjq().phs()[2], ajri.FontData().adjq().phs()[3]));
					}
				}
			}
			return ajrk;
		}
		set
		{
			ajrk = value;
		}
	}

	/// <summary>
	/// This uses the same lazy pattern under its own ajrn lock. A ReadOnlyFont gets a default
	/// matrix; other fonts wrap the aiia() values.
	/// </summary>
	public override AffineMatrix Matrix
	{
		get
		{
			if (ajrl == null)
			{
				lock (ajrn)
				{
					if (ajrl == null)
					{
						ajrl = ((ajri is ReadOnlyFont) ? new AffineMatrix() : new AffineMatrix(ajri.FontData().adjp().aiia()));
					}
				}
			}
			return ajrl;
		}
		set
		{
			ajrl = value;
		}
	}

	/// <summary>
	/// Zero means not computed, and this shares the ajrm lock with Bounds. A ReadOnlyFont gives
	/// 1000. Otherwise the result is the reciprocal of aiia()[0], truncated to uint; for example,
	/// 0.25 gives 4. A computed or assigned 0 leads to a recompute on each read.
	/// </summary>
	public override uint Count
	{
		get
		{
			if (ajrj == 0)
			{
				lock (ajrm)
				{
					if (ajrj == 0)
					{
						if (ajri is ReadOnlyFont)
						{
							ajrj = 1000u;
						}
						else
						{
							ajrj = (uint)(1.0 / ajri.FontData().adjp().aiia()[0]);
						}
					}
				}
			}
			return ajrj;
		}
		set
		{
			ajrj = value;
		}
	}

	/// <summary>
	/// NameValue inputs hash by the result of Name(), so their key ignores object identity. All
	/// other values use their own hash code.
	/// </summary>
	public override int GetKey(ValueBase value)
	{
		NameValue nameValue = value as NameValue;
		if (ValueBase.IsNotEqualTo(nameValue, null))
		{
			return nameValue.Name().GetHashCode();
		}
		return value.GetHashCode();
	}

	/// <summary>
	/// The glyph lookup runs only when the base width is exactly 0.0, and only for fonts that are
	/// not ReadOnlyFont. If no glyph is found, 0.0 is returned.
	/// </summary>
	public override double GetWidth(ValueBase value)
	{
		double num = base.GetWidth(value);
		if (num != 0.0)
		{
			return num;
		}
		GlyphPage page = ((!(ajri is ReadOnlyFont)) ? ajri.FindGlyph(value) : null);
		if (page != null)
		{
			return page.OffsetX;
		}
		return num;
	}
}
