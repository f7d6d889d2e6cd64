// Written from its callers: another name under which the .xls formula encoders (CellFormulaEncoder,
// RecordEncoder, CellFormulaCodec, FormulaHelper, RecordDefinition...) name the formula-kind enum ParseOptions, which
// stands once; their twins (mellario.wpf.2.2, CellBlockWriter, CellValueHelpers, CellWriter.2) pass ParseOptions at
// the same places. The member names they use are in ParseOptions as aliases of its values.
global using GridlineMode = global::ParseOptions;
