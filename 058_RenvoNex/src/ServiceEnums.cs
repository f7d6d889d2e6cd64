using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum FolderKind2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ReadState2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum SyncState2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ConflictResolution2
{
    Value0 = 0,
    Value1 = 1,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ReminderState2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum SearchScope2
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("wsdl", "2.0.50727.42")]
internal enum BodyType
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum PriorityLevel
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages", IncludeInSchema = false)]
internal enum OperationKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27,
    Value28 = 28,
    Value29 = 29,
    Value30 = 30,
    Value31 = 31,
    Value32 = 32,
    Value33 = 33,
    Value34 = 34,
    Value35 = 35,
    Value36 = 36,
    Value37 = 37,
    Value38 = 38,
    Value39 = 39,
    Value40 = 40,
    Value41 = 41,
    Value42 = 42,
    Value43 = 43,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum DeliveryMode
{
    Value0 = 0,
    Value1 = 1,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum LogonType
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Flags]
internal enum ContactFlags
{
    Value1 = 1,
    Value2 = 2,
    Value4 = 4,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ShareRight
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum PermissionLevel
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}
