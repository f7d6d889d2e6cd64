// Type names the callers use for code lists held under another name.
// TokenKind3 = TokenKind: one code list (chart types by number Kind0..Kind72, conditional-format, label and control kinds);
// the declaration carries the name most callers use (FormulaRecord2 names it global::TokenKind).
global using TokenKind3 = global::TokenKind;
// NumberFormatId = FunctionId: the same kind of list (number format kinds, subtotal functions, Value0..Value72 by number).
global using NumberFormatId = global::FunctionId;
// PeriodKind, CellFont = FontSizeIndex: the dynamic auto-filter type (see the written FontSizeIndex file).
global using PeriodKind = global::FontSizeIndex;
global using CellFont = global::FontSizeIndex;
// ChartXmlHelper = ChartTextAreaWriter: the chart XML helpers (see the written ChartTextAreaWriter file).
global using ChartXmlHelper = global::ChartTextAreaWriter;
// TokenKind4 = TokenKind: CellTokenMapper.ParseTokenKind4 returns the list (operators, option kinds, ...).
global using TokenKind4 = global::TokenKind;
