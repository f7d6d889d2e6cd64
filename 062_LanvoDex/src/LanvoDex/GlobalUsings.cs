// Namespaces that files of the sibling folders use without naming them in a using directive.
global using LanvoDex;
global using LanvoDex.General.Paper.Css.Parser;
