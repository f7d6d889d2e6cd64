// The drop-cap position (fdct of [MS-DOC] sprmPDcs: 0 none, 1 normal, 2 in margin) is the code's own DropCapPosition2 (Enums.cs); the converters name it DropCapPosition.
global using DropCapPosition = DropCapPosition2;
