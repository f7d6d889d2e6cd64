// Names under which one rendering of this library uses a class another rendering holds under another name (S19 LX8).
// ShapeFill: 062's name (Interfaces IShapeNode.Draw, ShapeScaler.Draw, ChartElement.Fill; PathFill2.CreateShadedBrush passes
// its darken/lighten step) of the path-fill shade step, the colour modifier; 015 ShapeFill.cs (a linear gradient shade) is out.
global using ShapeFill = global::ColorModifier;
