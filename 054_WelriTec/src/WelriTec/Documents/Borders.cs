using System.Drawing;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// The borders of a paragraph, table, row or cell. Setting BorderType, LineWidth or Color sets it on the four
	/// outer borders.
	/// </summary>
	public partial class Borders : WordAttrCollection
	{
		private Border m_left;
		private Border m_top;
		private Border m_bottom;
		private Border m_right;
		private Border m_horizontal;
		private Border m_vertical;
		private readonly Border m_diagonalDown;
		private readonly Border m_diagonalUp;

		/// <summary>
		/// Set when the sides are kept in the owner format under keys of its own (a paragraph's top, left, bottom,
		/// right, between and bar borders); null when they are kept in this object.
		/// </summary>
		private readonly FormatBase m_keyOwner;
		private readonly int[] m_sideKeys;

		/// <summary>Set when a reader marked the borders as given (IsDefault = false).</summary>
		private bool m_given;

		public Borders()
			: this(null, 0)
		{
		}

		internal Borders(FormatBase parent, int key)
			: base(parent, key)
		{
			m_left = new Border(this, 1);
			m_top = new Border(this, 2);
			m_bottom = new Border(this, 3);
			m_right = new Border(this, 4);
			m_horizontal = new Border(this, 5);
			m_vertical = new Border(this, 6);
			m_diagonalDown = new Border(this, 7);
			m_diagonalUp = new Border(this, 8);
			m_diagonalDown.BorderPosition = Border.ef.DiagonalDown;
			m_diagonalUp.BorderPosition = Border.ef.DiagonalUp;
		}

		/// <summary>
		/// Borders whose left, top, bottom, right, horizontal and vertical sides are the <see cref="Border" /> values
		/// <paramref name="owner" /> keeps under <paramref name="sideKeys" /> (in that order), as the readers store
		/// them. A side not set yet is made on first use and stored in the owner when it is changed.
		/// </summary>
		internal Borders(FormatBase owner, int[] sideKeys)
			: base(owner, 0)
		{
			m_keyOwner = owner;
			m_sideKeys = sideKeys;
			m_diagonalDown = new Border(this, 7);
			m_diagonalUp = new Border(this, 8);
			m_diagonalDown.BorderPosition = Border.ef.DiagonalDown;
			m_diagonalUp.BorderPosition = Border.ef.DiagonalUp;
		}

		private Border GetSide(ref Border side, int index)
		{
			if (m_keyOwner == null)
			{
				return Positioned(side, index);
			}
			int key = m_sideKeys[index];
			if (m_keyOwner.HasKey(key))
			{
				Border stored = m_keyOwner[key] as Border;
				if (stored != null)
				{
					return Positioned(stored, index);
				}
			}
			if (side == null)
			{
				side = new Border(m_keyOwner, key);
				if (m_keyOwner.BaseFormat != null)
				{
					side.BaseFormat = m_keyOwner.BaseFormat[key] as Border;
				}
			}
			return Positioned(side, index);
		}

		/// <summary>
		/// The side with its place among the borders (the index of Left, Top, Bottom, Right, Horizontal, Vertical).
		/// </summary>
		private static Border Positioned(Border side, int index)
		{
			side.BorderPosition = (Border.ef)index;
			return side;
		}

		public Border Left
		{
			get { return GetSide(ref m_left, 0); }
		}

		public Border Top
		{
			get { return GetSide(ref m_top, 1); }
		}

		public Border Bottom
		{
			get { return GetSide(ref m_bottom, 2); }
		}

		public Border Right
		{
			get { return GetSide(ref m_right, 3); }
		}

		public Border Horizontal
		{
			get { return GetSide(ref m_horizontal, 4); }
		}

		public Border Vertical
		{
			get { return GetSide(ref m_vertical, 5); }
		}

		public Border DiagonalDown
		{
			get { return m_diagonalDown; }
		}

		public Border DiagonalUp
		{
			get { return m_diagonalUp; }
		}

		private Border[] Outer
		{
			get { return new Border[] { Left, Top, Bottom, Right }; }
		}

		/// <summary>
		/// True when none of the outer borders draws a line.
		/// </summary>
		public bool NoBorder
		{
			get
			{
				foreach (Border border in Outer)
				{
					if (border.BorderType != BorderStyle.None && border.BorderType != BorderStyle.Cleared)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// True when nothing is set on any border. A reader sets it false when the format gives its borders
		/// (w:tcBorders), even when they draw no line.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				if (m_given)
				{
					return false;
				}
				foreach (Border border in new Border[] { Left, Top, Bottom, Right, Horizontal, Vertical, m_diagonalDown, m_diagonalUp })
				{
					if (!border.IsDefault)
					{
						return false;
					}
				}
				return true;
			}
			set
			{
				m_given = !value;
			}
		}

		public BorderStyle BorderType
		{
			get { return Left.BorderType; }
			set
			{
				foreach (Border border in Outer)
				{
					border.BorderType = value;
				}
			}
		}

		public float LineWidth
		{
			get { return Left.LineWidth; }
			set
			{
				foreach (Border border in Outer)
				{
					border.LineWidth = value;
				}
			}
		}

		public Color Color
		{
			get { return Left.Color; }
			set
			{
				foreach (Border border in Outer)
				{
					border.Color = value;
				}
			}
		}

		internal override void CopyPropertiesTo(FormatBase destination)
		{
			base.CopyPropertiesTo(destination);
			Borders target = destination as Borders;
			if (target != null)
			{
				Left.CopyPropertiesTo(target.Left);
				Top.CopyPropertiesTo(target.Top);
				Bottom.CopyPropertiesTo(target.Bottom);
				Right.CopyPropertiesTo(target.Right);
				Horizontal.CopyPropertiesTo(target.Horizontal);
				Vertical.CopyPropertiesTo(target.Vertical);
				m_diagonalDown.CopyPropertiesTo(target.m_diagonalDown);
				m_diagonalUp.CopyPropertiesTo(target.m_diagonalUp);
			}
		}
	}
}
