// Written from its callers: the shape property kinds under the name the shape-format and record code gives them.
global using DefaultKey = global::PropertyKind;
