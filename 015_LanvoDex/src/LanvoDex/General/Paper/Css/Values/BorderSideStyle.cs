/*
 * Reads the border color, style and width of one side of a box from a ComputedStyle, with the side
 * chosen once at construction. Width depends on style, so GetBorderWidth asks GetBorderStyle first
 * and derives its default from the answer. Each getter switches on the side to pick the matching
 * property type, and a side value outside the four named ones falls to a default branch.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Keywords;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Measures;
namespace LanvoDex.General.Paper.Css.Values{
    internal class BorderSideStyle: StyleNodeBase{
        /// <summary>
        /// Set only by the constructor; every getter switches on it to choose the left, right, top
        /// or bottom property.
        /// </summary>
        private BorderSideStyle.ElementType elementType;
        internal BorderSideStyle(ComputedStyle context, BorderSideStyle.ElementType elementType): base(context){
            this.elementType = elementType;
        }
        [SpecialName]
        public Color GetBorderColor(){
            BorderLeftColorProperty leftColor;
            BorderRightColorProperty rightColor;
            BorderTopColorProperty topColor;
            BorderBottomColorProperty bottomColor;
            switch (elementType){
                case ElementType.Left:
                    leftColor = GetProperty<BorderLeftColorProperty>(PropertyType.BorderLeftColor);
                    // When the side has no color property, the context's own color value is
                    // returned instead of a border-specific one; the other sides and the default
                    // branch do the same.
                    if (leftColor == null){
                        return GetContext().ColorValue();
                    }
                    // The stored color is wrapped together with the context in a ColorValue before
                    // the conversion, so the context is available when it becomes a Color.
                    return new ColorValue(leftColor.TypedValue().GetColor(), GetContext()).ToColor();
                case ElementType.Right:
                    rightColor = GetProperty<BorderRightColorProperty>(PropertyType.BorderRightColor);
                    if (rightColor == null){
                        return GetContext().ColorValue();
                    }
                    return new ColorValue(rightColor.TypedValue().GetColor(), GetContext()).ToColor();
                case ElementType.Top:
                    topColor = GetProperty<BorderTopColorProperty>(PropertyType.BorderTopColor);
                    if (topColor == null){
                        return GetContext().ColorValue();
                    }
                    return new ColorValue(topColor.TypedValue().GetColor(), GetContext()).ToColor();
                case ElementType.Bottom:
                    bottomColor = GetProperty<BorderBottomColorProperty>(PropertyType.BorderBottomColor);
                    if (bottomColor == null){
                        return GetContext().ColorValue();
                    }
                    return new ColorValue(bottomColor.TypedValue().GetColor(), GetContext()).ToColor();
                default:
                    return GetContext().ColorValue();
            }
        }
        [SpecialName]
        public BorderWidth2 GetBorderWidth(){
            BorderWidth2 width;
            // The default width follows the style: None and Hidden give a none width, and any
            // other style gives medium. For example, a solid style makes medium the default passed
            // to SetProperty.
            if (GetBorderStyle() == BorderStyle.None){
                width = BorderWidth2.CreateNone();
            }
            else if (GetBorderStyle() != BorderStyle.Hidden){
                width = BorderWidth2.CreateMedium();
            }
            else{
                width = BorderWidth2.CreateNone();
            }
            switch (elementType){
                case ElementType.Left:
                    // The computed width is only the default handed to SetProperty; the caller
                    // gets the typed value of the property that SetProperty returns.
                    return this.SetProperty<LeftWidthValue>(PropertyType.BorderLeftWidth, new LeftWidthValue(width)).TypedValue();
                case ElementType.Right:
                    return this.SetProperty<RightWidthValue>(PropertyType.BorderRightWidth, new RightWidthValue(width)).TypedValue();
                case ElementType.Top:
                    return this.SetProperty<TopWidthValue>(PropertyType.BorderTopWidth, new TopWidthValue(width)).TypedValue();
                case ElementType.Bottom:
                    return this.SetProperty<BottomWidthValue>(PropertyType.BorderBottomWidth, new BottomWidthValue(width)).TypedValue();
                default:
                    // Reached only for an out-of-range side, where GetBorderStyle has returned
                    // None, so this branch always returns the none width.
                    return width;
            }
        }
        [SpecialName]
        public BorderStyle GetBorderStyle(){
            switch (elementType){
                case ElementType.Left:
                    // Each side passes a freshly created default declaration to SetProperty and
                    // reads the style from the typed value of the returned property.
                    return this.SetProperty<BorderLeftDeclaration>(PropertyType.BorderLeftStyle, BorderLeftDeclaration.CreateDefault()).TypedValue().GetStyle();
                case ElementType.Right:
                    return this.SetProperty<BorderRightDeclaration>(PropertyType.BorderRightStyle, BorderRightDeclaration.CreateDefault()).TypedValue().GetStyle();
                case ElementType.Top:
                    return this.SetProperty<BorderTopDeclaration>(PropertyType.BorderTopStyle, BorderTopDeclaration.CreateDefault()).TypedValue().GetStyle();
                case ElementType.Bottom:
                    return this.SetProperty<BorderBottomDeclaration>(PropertyType.BorderBottomStyle, BorderBottomDeclaration.CreateDefault()).TypedValue().GetStyle();
                default:
                    return BorderStyle.None;
            }
        }
        /// <summary>
        /// Values 0 to 3 name the sides. Any other value cast to this type makes the getters return
        /// the context color, BorderStyle.None and a none width.
        /// </summary>
        internal enum ElementType{
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }
    }
}
