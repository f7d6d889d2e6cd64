/*
 * Defines a factory whose Create override builds and returns a new DefaultFactory on every call.
 */
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;
using System.Xml.Serialization;

internal class DefaultFactory : FactoryBase {
    public override Product Create() {
     return new DefaultFactory();
    }
} 
