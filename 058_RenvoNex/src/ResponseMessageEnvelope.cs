/*
 * Adds no members to ResponseBase; it serializes the base's data under its own type name in the
 * messages schema namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ResponseMessageEnvelope : ResponseBase
{
}
