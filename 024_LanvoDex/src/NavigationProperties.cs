/// <summary>
/// Reads the five spatial-navigation settings of a style context through the shared GetProperty
/// lookup of StyleBase, with one accessor per setting. Each call passes the property kind and a
/// value from that property class's own factory, then unwraps the stored value: Index() for the
/// index and Target() for the four directions.
/// </summary>
internal class NavigationProperties : StyleBase {
    internal NavigationProperties(StyleContext context) : base(context) {
    }
    /// <summary>
    /// Unlike the four direction accessors, this one unwraps with Index(), so it yields a
    /// NavIndexValue and not a NavTarget.
    /// </summary>
    public NavIndexValue NavIndex() {
        return this.GetProperty<NavIndexProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, NavIndexProperty.Initial()).GetValue().Index();
    }
    public NavTarget NavUp() {
        return this.GetProperty<NavUpProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, NavUpProperty.CreateDefault()).GetValue().Target();
    }
    public NavTarget NavLeft() {
        return this.GetProperty<NavLeftValue>(LanvoDex.General.Paper.Css.Model.PropertyType.NavLeft, NavLeftValue.CreateDefault()).GetValue().Target();
    }
    public NavTarget NavDown() {
        return this.GetProperty<NavDownProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, NavDownProperty.CreateInitial()).GetValue().Target();
    }
    public NavTarget NavRight() {
        return this.GetProperty<NavRightValue>(LanvoDex.General.Paper.Css.Model.PropertyType.NavRight, NavRightValue.CreateDefault()).GetValue().Target();
    }
}
