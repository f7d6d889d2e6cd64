// Alias: LayoutElement is LayoutBlock field for field (same fields, types and order; its parts twin LayoutBlock's), WT19 S20.
global using LayoutElement = global::LayoutBlock;
