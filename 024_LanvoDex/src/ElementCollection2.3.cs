/*
 * Holds a Hashtable that maps ElementKey entries to integer indexes, filled through AddTable and
 * read through TextTable. Most layout, font and state properties return fixed values. Only
 * GridPosition changes the stored rectangle, since the GridBounds setter discards its value.
 * Enumerating the object hands back the Hashtable's own enumerator, while calling MoveNext, Reset
 * or Current directly on this object throws InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ElementCollection2 : PdfButtonFieldRadioButton, IEnumerable, IEnumerator
{
	private Hashtable m_values;
	private AxisLabelElement m_PdfGridInformation;
	/// <summary>
	/// Starts as RectangleF.Empty and only its Location is ever assigned, so its width and height
	/// stay zero.
	/// </summary>
	private RectangleF m_bounds;

	internal ElementCollection2()
	{
		m_values = new Hashtable();
		m_PdfGridInformation = new AxisLabelElement();
		m_bounds = RectangleF.Empty;
	}

	#region  属性实现

	internal override PointF GridPosition
	{
		get
		{
			return m_bounds.Location;
		}
		set
		{
			m_bounds.Location = value;
		}

	}
	internal override RectangleF GridBounds
	{
		get
		{
			return m_bounds;
		}
		set
		{
			return;
		}

	}

	internal override string GridItemName
	{
		get
		{
			return "";
		}
	}

	internal override RectangleF GridControlSizeF
	{
		get
		{
			return Rectangle.Empty;
		}
	}

	internal override float Rotation
	{
		get
		{
			return 0;
		}
	}

	internal override PointF Pos
	{
		get
		{
			RectangleF bg = GridBounds;
			// Centre of the bounds: for (10,20) with size 40x30 this would give (30,35). Because
			// the size stays zero here, the result equals GridPosition.
			return new PointF(bg.Width / 2 + GridBounds.X, GridBounds.Height / 2 + GridBounds.Y);
		}
	}

	internal override float FontHeight
	{
		get
		{
			return 0;
		}
	}

	internal override PageElement.FontStyle FontStyle
	{
		get
		{
			return PageElement.FontStyle.Undefined;
		}
	}

	internal override string FontFamilyName
	{
		get
		{
			return "";
		}
	}

	internal override float fontSize
	{
		get
		{
			return 1;
		}
	}
	#endregion

	#region 接口实现
	public override IEnumerator GetEnumerator()
	{
		// Yields DictionaryEntry items with ElementKey keys and int values, in hash order rather
		// than insertion order.
		return m_values.GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("List_EnumerNotStart");
	}
	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("List_EnumerNotStart");
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}
	#endregion

	#region 方法
	internal override void widGrid(RenderContext grid)
	{
		return;
	}
	internal void AddTable(ElementKey text, int index)
	{
		// Hashtable.Add throws ArgumentException for a duplicate key and ArgumentNullException for
		// a null key.
		m_values.Add(text, index);
	}
	#endregion

	#region 属性
	internal Hashtable TextTable
	{
		get
		{
			return this.m_values;
		}
	}
	internal AxisLabelElement PdfGridInformation
	{
		get
		{
			return this.m_PdfGridInformation;
		}
		set
		{
			this.m_PdfGridInformation = value;
		}
	}
	internal override bool IsSelected
	{
		get
		{
			return false;
		}
	}
	public override object Current
	{
		get
		{
			throw new InvalidOperationException("List_EnumerNotStart");
		}
	}
	#endregion
	internal override float Transparency
	{
		get
		{
			return 0;
		}
	}

	internal override bool IsUsed
	{
		get
		{
			return false;
		}
	}
}
