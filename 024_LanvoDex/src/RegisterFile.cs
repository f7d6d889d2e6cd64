/// <summary>
/// Holds eleven unsigned slots, each set to zero in the constructor, plus an array of spr៎ entries
/// that the constructor leaves null until something assigns it.
/// </summary>
internal class RegisterFile
{
    public uint Slot0;

    public uint Slot1;

    public uint Slot2;

    public uint Slot3;

    public uint Slot4;

    public uint Slot5;

    public uint Slot6;
    public uint Slot7;

    public uint Slot8;

    public uint Slot9;

    public uint Slot10;

    public spr៎[] Instructions;

    public RegisterFile()
    {
        this.Slot0 = (this.Slot1 = 0u);
        this.Slot2 = (this.Slot3 = 0u);
        this.Slot4 = (this.Slot5 = 0u);
        this.Slot6 = (this.Slot7 = 0u);
        this.Slot8 = 0u;
        this.Slot9 = 0u;
        this.Slot10 = 0u;
    }
}
