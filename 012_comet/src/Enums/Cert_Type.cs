/*
 * Document kind: resident ID card (0) or household register, implicitly 1.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum Cert_Type
    {
        [EnumMember]
        ID = 0, //居民身份证
        [EnumMember]
        FamilyBook,  //户口本
    }
}
