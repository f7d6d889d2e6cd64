using System.Drawing;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// The borders of a paragraph, table, row or cell. Setting BorderType, LineWidth or Color sets it on the four
	/// outer borders.
	/// </summary>
	public class Borders : WordAttrCollection
	{
		private readonly Border m_left;
		private readonly Border m_top;
		private readonly Border m_bottom;
		private readonly Border m_right;
		private readonly Border m_horizontal;
		private readonly Border m_vertical;
		private readonly Border m_diagonalDown;
		private readonly Border m_diagonalUp;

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
		}

		public Border Left
		{
			get { return m_left; }
		}

		public Border Top
		{
			get { return m_top; }
		}

		public Border Bottom
		{
			get { return m_bottom; }
		}

		public Border Right
		{
			get { return m_right; }
		}

		public Border Horizontal
		{
			get { return m_horizontal; }
		}

		public Border Vertical
		{
			get { return m_vertical; }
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
			get { return new Border[] { m_left, m_top, m_bottom, m_right }; }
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
					if (!border.HasNoneStyle)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// True when nothing is set on any border.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				foreach (Border border in new Border[] { m_left, m_top, m_bottom, m_right, m_horizontal, m_vertical, m_diagonalDown, m_diagonalUp })
				{
					if (!border.IsDefault)
					{
						return false;
					}
				}
				return true;
			}
		}

		public BorderStyle BorderType
		{
			get { return m_left.BorderType; }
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
			get { return m_left.LineWidth; }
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
			get { return m_left.Color; }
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
				m_left.CopyPropertiesTo(target.m_left);
				m_top.CopyPropertiesTo(target.m_top);
				m_bottom.CopyPropertiesTo(target.m_bottom);
				m_right.CopyPropertiesTo(target.m_right);
				m_horizontal.CopyPropertiesTo(target.m_horizontal);
				m_vertical.CopyPropertiesTo(target.m_vertical);
				m_diagonalDown.CopyPropertiesTo(target.m_diagonalDown);
				m_diagonalUp.CopyPropertiesTo(target.m_diagonalUp);
			}
		}
	}
}
