/*
 * Holds a record made of a long timestamp and a payload, and moves it to and from a binary stream.
 * The layout is the byte 2, then the timestamp, then the payload's own bytes. Serialize and
 * Deserialize must keep that same order to read back what they write.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TimestampedRecord : RecordBase
{
    private long timestamp;

    private RecordPayload payload;

    internal long Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            timestamp = value;
        }
    }

    internal RecordPayload Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }

    public TimestampedRecord()
    {
        Payload = new RecordPayload();
    }

    protected override void Deserialize(BinaryReader A_0)
    {
        int num = 12;
        // Only version byte 2 is accepted; any other value throws before the timestamp is read.
        if (2 != A_0.ReadByte())
        {
            throw new Exception(PdfNamedAction.b("ÞåäâêòçÞ×áêòäîïÞõÞïñøôûîÞñéÞîòëçäëÞïìïñÞõîïäÞ÷îáñîóèãåÞåìîìæòóÞåòïìæÞåìììÞÞäåÞîìçæííæÒÞâäæãÞóæÞîæèæÞëååæçïÌÞêéäñÞåÞïòîñäÞîØÞèÞèÞðòØïãÞìòèòõóíÞñìïÞììÞçó", num));
        }
        Timestamp = BinaryHelper.hni(A_0);
        // The constructor's default payload is replaced by one built from the timestamp just read,
        // before it reads its own bytes.
        Payload = new RecordPayload(Timestamp);
        Payload.__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void Serialize(BinaryWriter A_0)
    {
        int num = 1;
        // The Payload setter accepts null, so this check runs before anything is written.
        if (Payload == null)
        {
            throw new Exception(PdfNamedAction.b("ÚÞÑáæèÞÞóæäíÞñéäÞïêÞïêäóäÞåìþäçõÞ×éåáÞòæÞïæñæÞíæäóäÍÞÞèÞúÞçÞ÷éìäÞÚâãÞôÞéÞ×óìïÞåðæéðæÞêòæÞîæèåæÞæçëÞÞäåÞèííÞâãÞáìëÞæçÞ÷áæãÞáæçæ×äîãîÞ÷ãîãÖÞïòìíéöäÞâäæãÞóæÞîæèæÞáìäÞáåìØãæÞäåÞîíÞèñéÞËÓÞóæÞñóìÞóæèæÞæÞãïäìæãÞììÞìñäôæÞäåÞîíÞèñéÞÕïÞåÞèåâñÞæÞòéñÞñæìæÞðìììÞãäîãòÞåìæÞêòîáñëÞñòÞÕèååäîãìÕÞóæÝ", num));
        }
        A_0.Write((byte)2);
        BinaryHelper.hnh(A_0, Timestamp);
        Payload.__n353767b239099863e13ca954(A_0);
    }
}
