// Slice A type joins (one class under several names in 062/015/024).
// 015's PdfWriter2 is the PDF writer interface of 062's BrilaLioWriter (position, seek, length, document,
// write primitive/number/name/chars/bytes); 015 PdfContentWriter (a copy of the file writer) implements it.
global using PdfWriter2 = global::BrilaLioWriter;
