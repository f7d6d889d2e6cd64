/*
 * Builds the output of an outer shadow from a source GraphicsState. BuildOutline first turns the
 * source into a list of masks through sprỦ over a ShapeEnumerable of this effect, and resolves
 * Color against idn.ᜂ() once. The flag idn.ᜃ().ᜀ() picks the route. When it is nonzero, each mask
 * is stroked with a width derived from Size and round joins, and the whole group is run through
 * one PsRenderCommand. When it is zero, each mask goes through PathTransformer on its own. The
 * constructor sets starting values, and the properties read and write the fields directly.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class OuterShadowEffect :
			sprᷟ {
		#region Constructors

		/// <summary>
		/// Uses PsUnits.Emu when no units are given.
		/// </summary>
		internal OuterShadowEffect( sprᴃ o_info )
			: this( o_info ,
					PsUnits.Emu ) {
		}
		#endregion
		#region Methods

		internal OuterShadowEffect( sprᴃ o_info ,
					PsUnits os_units )
			: base( o_info ,
					os_units ) {
			// Offsets and blur start at zero, both scales start at 100000.0, alignment starts at
			// Bottom, and the shadow rotates with the shape by default.
			offsetX = new ActionChain(  0.0 );
			alignment = DmlRectangleAlignment.Bottom;
			offsetY = new ActionChain(  0.0 );
			blurRadius = new ActionChain(  0.0 );
			scaleX = new ActionNode(  100000.0 );
			scaleY = new ActionNode(  100000.0 );
			rotateWithShape = true;
		}
		public override GraphicsState BuildOutline(
						GraphicsState op_source )
		{
			sprỦ oo_as_white = new sprỦ( new ShapeEnumerable(this ,
					idn.ᜂ() ) );
			// Each element of this untyped ArrayList is cast to AxisPolygon in the loops below, so
			// any other element type throws InvalidCastException.
			System.Collections.ArrayList oo_shadow_masks = oo_as_white.ᜅ( op_source );
			// The color is resolved once, so every mask in either branch gets the same color.
			ArgbColor oo_gray_color = Color.ᜀ(idn.ᜂ(),(sprḉ)null);
			GraphicsState oo_output = new GraphicsState();
			if( idn.ᜃ().ᜀ() != 0 ) {
				GraphicsState oo_graphics_paths = new GraphicsState();
				foreach( AxisPolygon oo_mask in oo_shadow_masks ) {
				 	AxisPolygon oo_graphics_path = 
									(AxisPolygon)oo_mask ;
					// Stroke width is a quarter of Size, so a Size of 8 gives 2.
					oo_graphics_path.ᜀ( new BasicShape( oo_gray_color,
							(float)Size / 4.0f ) );
					oo_graphics_path.ᜀ().ᜀ(System.Drawing.Drawing2D.LineJoin.Round);
					oo_graphics_paths.ᜁ(oo_graphics_path);
				}
				// A single command is built for all the paths. Its setting comes from Size cast to
				// int, which truncates, so 7.9 becomes 7.
				PsRenderCommand oo_blur = new PsRenderCommand(this.idn);
				oo_blur.ᜀ(AngleConversion.ᜈ((int)Size));
				oo_output.ᜁ(oo_blur.ᜀ(oo_graphics_paths));
			}
			else {
				// Each mask is converted on its own, with Size, the shared color, Emu units and
				// false.
				foreach( AxisPolygon oo_mask in oo_shadow_masks ) {
					oo_output.ᜁ(PathTransformer.ᜀ( oo_mask ,
							Size ,
							oo_gray_color ,
							PsUnits.Emu ,
							false ));
				}
			}
			// With no masks, the zero branch returns an empty output, but the nonzero branch still
			// adds the command's result for the empty group.
			return oo_output;
		}
		/// <summary>
		/// Reports the effect as active, whatever the field values are.
		/// </summary>
		public override bool IsEffectActive {
			get {
				return true;
			}
		}
		public override DmlShapeEffectType EffectType {
			get {
				return DmlShapeEffectType.OuterShadow;
			}
		}
		#endregion
		#region Attributes

		internal ClonedOperand Color {
			get {
				return color ;
			}
			set {
				color =
						 value ;
			}
		}

		internal DmlRectangleAlignment Alignment {
			get {
				return alignment ;
			}
			set {
				alignment =
						 value ;
			}
		}

		internal double Size {
			get {
				return size;
			}
			set {
				size =
						 value ;
			}
		}

		internal ActionChain OffsetX {
			get {
				return offsetX;
			}
			set {
				offsetX =
						 value ;
			}
		}

		internal double Angle {
			get {
				return angle ;
			}
			set {
				angle =
						 value ;
			}
		}

		internal ActionChain OffsetY {
			get {
				return offsetY;
			}
			set {
				offsetY =
						 value ;
			}
		}

		internal ActionChain BlurRadius {
			get {
				return blurRadius;
			}
			set {
				blurRadius =
						 value ;
			}
		}

		internal ActionNode ScaleX {
			get {
				return scaleX;
			}
			set {
				scaleX =
						 value ;
			}
		}

		internal ActionNode ScaleY {
			get {
				return scaleY;
			}
			set {
				scaleY =
						 value ;
			}
		}

		internal bool RotateWithShape {
			get {
				return rotateWithShape;
			}
			set {
				rotateWithShape =
						 value ;
			}
		}
		#endregion
	}
