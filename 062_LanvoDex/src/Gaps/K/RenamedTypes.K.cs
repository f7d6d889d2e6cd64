// Type aliases of session 19 LX7: a scrambled name in the built files joined to the class it stands for.
// sprᬁ: 062 BubbleSeriesRenderer's name (cast of the plot plane; ᜍ(x, y), ᜢ(), ᜤ() = ToPoint, ContentWidth, ContentHeight) of the 2D cartesian
// chart plane 015 CartesianPlaneRenderer.9; 062 spr_.14.cs, the same plane a fifth time on a base sprὸ held nowhere, is out (LanvoDex.D.props).
global using sprᬁ = global::CartesianPlaneRenderer;
