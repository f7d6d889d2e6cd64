// Names the package readers and writers use for the zip archive and its entries: one class each (PackageArchive over ZipArchive, ZipEntry).
// The zip archive reader under the name of its other rendering (RecordTable6.cs held only its enumerator; out).
global using RecordTable6 = global::PackageArchive;
// The zip entry under the name of its other rendering (ArchiveEntry.cs/.2.cs are header-writing fragments; out).
global using ArchiveEntry = global::ZipEntry;
// The package writer's compression level and ZIP64 option under the names of the other rendering (TrendType2.cs, a
// copy of the ZIP64 option with placeholder member names, is out).
global using ResolveResult = global::CompressionLevel2;
global using TrendType2 = global::ArchiveFlag;
// The base of the operator and function tokens under the names its other renderings use (FormulaOperatorPtg.cs).
global using FormulaTokenBase = global::FormulaOperatorPtg;
// The range tokens' interface under the name some of its users give it.
global using IRangeProvider = global::IRangeResolver;
// The range tokens' bounds interface under the name the name-token (ExternNamePtg.cs) gives it.
global using IFormulaRange = global::FormulaHolder;
// The cell-key and column-letter helpers under the name the cell tables and AreaPtg give them.
global using ColumnLetterConverter = global::MellaRio.Core.Spreadsheet.CellKeyHelper;
