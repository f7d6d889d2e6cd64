// Joins of drawing/shape type names the callers use to the project's own types.
// ShapeKind5 = the drawing format's shape type table CellErrorValue (MS-ODRAW MSOSPT codes 0-202, the 2049-2076 block, 4095 Nil):
// CellTokenMapper maps the preset geometry names to it, CellStyle9.Style2 reads it from the shape header with Enum.IsDefined.
global using ShapeKind5 = global::CellErrorValue;
// AlphaSetting = the preset geometry table RenderFlags (ECMA-376 ST_ShapeType order from 1, 188 = none): CellTokenMapper maps
// it to the shape types (line 1 → 20, rect 5 → 1, heart 76 → 74) and GetCodeByName returns index + 1 or 188.
global using AlphaSetting = global::RenderFlags;
