// Alias: LayoutElement is LayoutBlock field for field (same fields, types and order; its parts twin LayoutBlock's).
global using LayoutElement = global::LayoutBlock;
