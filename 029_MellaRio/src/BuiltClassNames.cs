// Joins written from their callers: names under which the built classes are called elsewhere.
// ArrayTable: the internal pivot cache (constructor (collection, kind, references, page items, retain, id, sheet),
// fields in the same order, the list ReferenceCollection/NodeCollection2 keeps) is the built PivotCache2.
global using ArrayTable = PivotCache2;
// CacheSourceType: the pivot cache's source type (worksheet, external, consolidation, scenario), the enum PivotCache2
// keeps as SourceKind.
global using CacheSourceType = SourceKind;
