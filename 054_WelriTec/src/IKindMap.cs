/// <summary>
/// The two members map in opposite directions between an int index and spr㔁.
/// </summary>
internal interface IKindMap
{
#if WELRITEC_IKINDMAP_UNUSED // implemented and called by nothing; spr㔁 is declared nowhere and settled by no twin (WT322 S32)
    spr㔁 GetKind(int index);

    int GetKindIndex(spr㔁 kind);
#endif
}
