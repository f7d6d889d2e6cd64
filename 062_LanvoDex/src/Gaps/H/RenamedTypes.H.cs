// Type aliases of session 19 LX4: a scrambled name in the built files joined to the class it stands for.
// spr᯦: 062 ShapeStyle.ResolveFormat's and SeriesStyle.Fill's name (get_Shadow().GetCell(element), an IndexedElement cell) of the
// style entry 024 StyleEntry; 024 spr_.44.cs, a cartesian chart plane under that name (the built plane is 015 CartesianPlaneRenderer.9), is out (LanvoDex.D.props).
global using spr᯦ = global::StyleEntry;
