// The function names a 2007 or later formula may use: the function table's enum, which holds them all (numbered from 400 past the BIFF ones).
global using XLSXFunction = global::ExcelFunction;
