using System.Collections.Generic;
using b = System.Drawing;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents the border of the annotation that surrounds the annotation on the page.
	/// </summary>
	/// 
	public class PdfAnnotationBorder : IAutomaticFieldCollection
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationBorder"/> class. The default value of
		/// horizontal and vertical radiuses is 0.
		/// </summary>
		public PdfAnnotationBorder() : base()
		{
			Initialize(width, horizontalRadius, verticalRadius);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationBorder"/> class.
		/// </summary>
		/// <param name="borderWidth">Width of the border.</param> 
		public PdfAnnotationBorder(float borderWidth) : base()
		{
			Initialize(borderWidth, horizontalRadius, verticalRadius);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationBorder"/> class.
		/// </summary>
		/// <param name="borderWidth">Width of the border.</param>
		/// <param name="horizontalRadius">Horizontal radius.</param>
		/// <param name="verticalRadius">Vertical radius.</param>
		public PdfAnnotationBorder(float borderWidth, float horizontalRadius, float verticalRadius) : base()
		{
			Initialize(borderWidth, horizontalRadius, verticalRadius);
		}

		private void Initialize(float borderWidth, float horizontalRadius, float verticalRadius)
		{
			m_array.AddRange(new IStatusHolder[]
			{
				new NumericPrimitive(horizontalRadius),
				new NumericPrimitive(verticalRadius),
				new NumericPrimitive(borderWidth)
			});
		}

		private void SetNumber(int index, float value)
		{
			NumericPrimitive number = m_array.GetElement(index) as NumericPrimitive;
			number.FloatValue(value);
		}
		
		#endregion
		
		#region Properties

		///<summary>
		/// Gets or sets the value of horizontal radius
		///</summary>
		public float HorizontalRadius
		{
			get
			{
				return horizontalRadius;
			}
			set
			{
				if (horizontalRadius != value)
				{
					horizontalRadius = value;
					SetNumber(0, value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the value of vertical radius
		/// </summary>
		public float VerticalRadius
		{
			get
			{
				return verticalRadius;
			}
			set
			{
				if (verticalRadius != value)
				{
					verticalRadius = value;
					SetNumber(1, value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the value of border width
		/// </summary>
		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				if (width != value)
				{
					width = value;
					SetNumber(2, value);
				}
			}
		}

		#endregion
		#region Fileds 
		private float horizontalRadius = 0;
		private float verticalRadius = 0;
		private float width = 1.0f;
		private PdfArray m_array = new PdfArray();


        #endregion
        #region IPdfPrimitive members
		IStatusHolder IAutomaticFieldCollection.Element
		{
			get
			{
				return m_array;
			}
		}
		#endregion
	}
}
