/// <summary>
/// Adds one half to a color's value component, wrapping results above 1 back down by one.
/// </summary>
internal class ModuloProcessor : FilterBase {
public override FilterValue ReduceFraction( FilterValue input ) {

ColorComponents components; double value;
 // For example, 0.7 becomes 1.2 and then 0.2, while 0.5 becomes exactly 1 and is kept.
 components = new ColorComponents(input); value = components.GetValue() + .5; if (value > 1) { value--; } components.SetValue(value); return components.ToFilterValue();
}
public override ImageFilter CreateProcessor() {
 return new ModuloProcessor();
}
public ModuloProcessor() {
}
}
