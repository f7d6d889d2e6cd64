// The section readers and writers (ParagraphRunHelper, DocxPackageWriter.39/.40, SectionFormatter2, the binary
// section handlers, ...) name the keyed section format SectionProperties: Section.SectPr, SectionFormat. The
// binary SEP wrapper of that name (055 SectionProperties.cs) is BinarySectionProperties.
global using SectionProperties = SectionFormat;
