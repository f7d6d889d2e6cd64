/*
 * Holds the look of an expander-style grid display as WPF dependency properties: two Path shapes
 * for the plus and minus glyphs, plus background, border and foreground brushes for four button
 * states (normal, expanded, hovered and selected caption). Each property is registered on
 * ExpanderAppearence with no metadata, so each one defaults to null, has no change callback and
 * carries no layout or render flags. Values can come from local sets, styles or bindings. The CLR
 * wrappers only forward to GetValue and SetValue, and nothing in this class reads the values
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 采用 Expander 样式的用于显示粗细表的控件
    /// </summary>
    internal class ExpanderAppearence : Appearence
    {
        #region 依赖属性
        /// <summary>
        /// 展开按钮中 PlusPath
        /// </summary>
        public static readonly DependencyProperty PlusPathProperty =
            DependencyProperty.Register("PlusPath", typeof(Path), typeof(ExpanderAppearence));
        /// <summary>
        /// 展开按钮中 PlusPath
        /// </summary>
        public Path PlusPath
        {
            // The registration limits stored values to Path, so this cast only has to handle null.
            // With no value set anywhere it returns null, so callers must handle a missing plus
            // glyph.
            get { return (Path)this.GetValue(PlusPathProperty); }
            // WPF bindings and XAML setters call SetValue directly and skip this wrapper, so logic
            // added here would not run for them. A Path is an element and can have only one visual
            // parent, so one instance cannot be placed in several buttons at once.
            set { this.SetValue(PlusPathProperty, value); }
        }
        /// <summary>
        /// 展开按钮中 MinusPath
        /// </summary>
        public static readonly DependencyProperty MinusPathProperty =
            DependencyProperty.Register("MinusPath", typeof(Path), typeof(ExpanderAppearence));
        /// <summary>
        /// 展开按钮中 MinusPath
        /// </summary>
        public Path MinusPath
        {
            // Returns null until a style, binding or local value supplies the minus glyph, the
            // same as PlusPath.
            get { return (Path)this.GetValue(MinusPathProperty); }
            // SetValue throws for a value that is not a Path, because the property was registered
            // with typeof(Path).
            set { this.SetValue(MinusPathProperty, value); }
        }
        /// <summary>
        /// 设置展开/收缩按钮的背景色(没有被选中的按钮和它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusButtonBackgroundProperty =
            DependencyProperty.Register("PlusMinusButtonBackground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置展开/收缩按钮的背景色(没有被选中的按钮和它的子节点)
        /// </summary>
        public Brush PlusMinusButtonBackground
        {
            // Normal-state background. It is null by default, so nothing is painted unless a style
            // or the consumer supplies a brush.
            get { return (Brush)this.GetValue(PlusMinusButtonBackgroundProperty); }
            // Assigning null stores a local null value, and a local value outranks a style setter.
            // Calling ClearValue(PlusMinusButtonBackgroundProperty) is the way to fall back to the
            // style again.
            set { this.SetValue(PlusMinusButtonBackgroundProperty, value); }
        }
        /// <summary>
        /// 设置展开/收缩按钮的边框色(没有被选中的按钮和它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusButtonBorderBrushProperty =
            DependencyProperty.Register("PlusMinusButtonBorderBrush", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置展开/收缩按钮的边框色(没有被选中的按钮和它的子节点)
        /// </summary>
        public Brush PlusMinusButtonBorderBrush
        {
            // The normal-state border brush follows the same rules as the background: null by
            // default and no fallback to another state's brush.
            get { return (Brush)this.GetValue(PlusMinusButtonBorderBrushProperty); }
            set { this.SetValue(PlusMinusButtonBorderBrushProperty, value); }
        }
        /// <summary>
        /// 设置展开/收缩按钮前景色(没有被选中的按钮和它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusButtonForegroundProperty =
            DependencyProperty.Register("PlusMinusButtonForeground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置展开/收缩按钮前景色(没有被选中的按钮和它的子节点)
        /// </summary>
        public Brush PlusMinusButtonForeground
        {
            get { return (Brush)this.GetValue(PlusMinusButtonForegroundProperty); }
            // No metadata means no AffectsRender flag, so setting this brush does not by itself
            // invalidate anything; visuals that use it update only through their own bindings.
            set { this.SetValue(PlusMinusButtonForegroundProperty, value); }
        }
        /// <summary>
        /// 设置被展开的展开/收缩按钮的背景色(它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusExpandedButtonBackgroundProperty =
            DependencyProperty.Register("PlusMinusExpandedButtonBackground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被展开的展开/收缩按钮的背景色(它的子节点)
        /// </summary>
        public Brush PlusMinusExpandedButtonBackground
        {
            // Expanded-state background. It is kept separate from the normal brush, so a consumer
            // picks between the two by the button's expanded state.
            get { return (Brush)this.GetValue(PlusMinusExpandedButtonBackgroundProperty); }
            set { this.SetValue(PlusMinusExpandedButtonBackgroundProperty, value); }
        }
        /// <summary>
        /// 设置被展开的展开/收缩按钮的边框色(它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusExpandedButtonBorderBrushProperty =
            DependencyProperty.Register("PlusMinusExpandedButtonBorderBrush", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被展开的展开/收缩按钮的边框色(它的子节点)
        /// </summary>
        public Brush PlusMinusExpandedButtonBorderBrush
        {
            get { return (Brush)this.GetValue(PlusMinusExpandedButtonBorderBrushProperty); }
            // Like every brush here, a Brush that is not frozen can be changed after assignment,
            // and that change is not seen by this property system.
            set { this.SetValue(PlusMinusExpandedButtonBorderBrushProperty, value); }
        }
        /// <summary>
        /// 设置被展开的展开/收缩按钮前景色(它的子节点)
        /// </summary>
        public static readonly DependencyProperty PlusMinusExpandedButtonForegroundProperty =
             DependencyProperty.Register("PlusMinusExpandedButtonForeground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被展开的展开/收缩按钮前景色(它的子节点)
        /// </summary>
        public Brush PlusMinusExpandedButtonForeground
        {
            get { return (Brush)this.GetValue(PlusMinusExpandedButtonForegroundProperty); }
            // SetValue must run on the thread that owns this DependencyObject; calls from other
            // threads throw.
            set { this.SetValue(PlusMinusExpandedButtonForegroundProperty, value); }
        }

        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮的背景色(除了选择按钮的其它按钮)
        /// </summary>
        public static readonly DependencyProperty PlusMinusHoverButtonBackgroundProperty =
            DependencyProperty.Register("PlusMinusHoverButtonBackground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮的背景色(除了选择按钮的其它按钮)
        /// </summary>
        public Brush PlusMinusHoverButtonBackground
        {
            // Hover-state background. The class keeps no hover state of its own; it only stores
            // the brush for whoever tracks the mouse.
            get { return (Brush)this.GetValue(PlusMinusHoverButtonBackgroundProperty); }
            set { this.SetValue(PlusMinusHoverButtonBackgroundProperty, value); }
        }
        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮的边框色(除了选择按钮的其它按钮)
        /// </summary>
        public static readonly DependencyProperty PlusMinusHoverButtonBorderBrushProperty =
            DependencyProperty.Register("PlusMinusHoverButtonBorderBrush", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮的边框色(除了选择按钮的其它按钮)
        /// </summary>
        public Brush PlusMinusHoverButtonBorderBrush
        {
            get { return (Brush)this.GetValue(PlusMinusHoverButtonBorderBrushProperty); }
            // Values set through a style on this object have lower precedence than a local
            // SetValue made through this wrapper.
            set { this.SetValue(PlusMinusHoverButtonBorderBrushProperty, value); }
        }
        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮前景色(除了选择按钮的其它按钮)
        /// </summary>
        public static readonly DependencyProperty PlusMinusHoverButtonForegroundProperty =
            DependencyProperty.Register("PlusMinusHoverButtonForeground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置鼠标悬停到展开/收缩按钮前景色(除了选择按钮的其它按钮)
        /// </summary>
        public Brush PlusMinusHoverButtonForeground
        {
            get { return (Brush)this.GetValue(PlusMinusHoverButtonForegroundProperty); }
            // Returns null when unset, the same as the other hover brushes, so hover styling needs
            // all three set to look complete.
            set { this.SetValue(PlusMinusHoverButtonForegroundProperty, value); }
        }

        /// <summary>
        /// 设置被选中的展开/收缩按钮背景色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public static readonly DependencyProperty PlusMinusCaptionSelectedButtonBackgroundProperty =
            DependencyProperty.Register("PlusMinusCaptionSelectedButtonBackground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被选中的展开/收缩按钮背景色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public Brush PlusMinusCaptionSelectedButtonBackground
        {
            // Selected-caption background. It is one of four brush groups, each with background,
            // border and foreground, giving twelve brush properties in all.
            get { return (Brush)this.GetValue(PlusMinusCaptionSelectedButtonBackgroundProperty); }
            set { this.SetValue(PlusMinusCaptionSelectedButtonBackgroundProperty, value); }
        }
        /// <summary>
        /// 设置被选中的展开/收缩按钮边框色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public static readonly DependencyProperty PlusMinusCaptionSelectedButtonBorderBrushProperty =
            DependencyProperty.Register("PlusMinusCaptionSelectedButtonBorderBrush", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被选中的展开/收缩按钮边框色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get { return (Brush)this.GetValue(PlusMinusCaptionSelectedButtonBorderBrushProperty); }
            // Registered under the name string "PlusMinusCaptionSelectedButtonBorderBrush". XAML
            // and bindings find the property by that string, so it must match the wrapper's name.
            set { this.SetValue(PlusMinusCaptionSelectedButtonBorderBrushProperty, value); }
        }
        /// <summary>
        /// 设置被选中的展开/收缩按钮前景色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public static readonly DependencyProperty PlusMinusCaptionSelectedButtonForegroundProperty =
            DependencyProperty.Register("PlusMinusCaptionSelectedButtonForeground", typeof(Brush), typeof(ExpanderAppearence));
        /// <summary>
        /// 设置被选中的展开/收缩按钮前景色(包括它的子节点, 不会随鼠标的移动而改变, 但它的子节点将随鼠标的移动而改变)
        /// </summary>
        public Brush PlusMinusCaptionSelectedButtonForeground
        {
            get { return (Brush)this.GetValue(PlusMinusCaptionSelectedButtonForegroundProperty); }
            // Setting the last of the fourteen properties has no side effect beyond storing the
            // value.
            set { this.SetValue(PlusMinusCaptionSelectedButtonForegroundProperty, value); }
        }
        #endregion
    }
}
