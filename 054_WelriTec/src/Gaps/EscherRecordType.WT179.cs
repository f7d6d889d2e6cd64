// Written from its callers for WT179: the Escher record-type enum EscherRecordHeader / EscherRecordBase / EscherContainer /
// EscherRecord name is the built ControlCode2 (MS-ODRAW record types 0xF000..0xF122).
global using EscherRecordType = ControlCode2;
