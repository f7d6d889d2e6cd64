/*
 * Serializes a record by delegating its body to the SessionState kept in m_filePosition, followed
 * by a trailing field that Read skips and Write fills with zero.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal partial class SessionRecord : RecordBase2
{
    [SpecialName]
    internal SessionState GetState()
    {
        return this.m_filePosition;
    }

    [SpecialName]
    internal void SetState(SessionState state)
    {
        this.m_filePosition = state;
    }

    protected override void Read(BinaryReader reader)
    {
        this.GetState().__n5feceb66ffc86f38d952786c(reader);
        // Discards two bytes after the state without inspecting them.
        reader.ReadBytes(2);
    }

    protected override void Write(BinaryWriter writer)
    {
        this.GetState().__n06de973bb45531d52cdbd483(writer);
        // Writes a zero after the state, where Read skips its trailing bytes.
        BinaryHelper.ici(writer, 0);
    }

    public SessionRecord()
    {
        // Gives Read and Write a state to use until SetState replaces it.
        this.m_filePosition = new SessionState();
    }
}
