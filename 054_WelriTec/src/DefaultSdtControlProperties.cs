class DefaultSdtControlProperties : WelriTec.Documents.SdtControlProperties
{
    override internal WelriTec.Documents.SdtType __n5feceb66ffc86f38d952786c()
    {
        return WelriTec.Documents.SdtType.None;
    }
}
