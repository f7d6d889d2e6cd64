namespace MellaRio
{
    /// <summary>
    /// Specifies PivotTable Style Built In.
    /// </summary>
    public enum PivotBuiltInStyles
    {
        /// <summary>
        /// The style is Medium28.
        /// </summary>
        PivotStyleMedium28 = 0,
        /// <summary>
        /// The style is Medium27.
        /// </summary>
        PivotStyleMedium27,
        /// <summary>
        /// The style is Medium26.
        /// </summary>
        PivotStyleMedium26,
        /// <summary>
        /// The style is Medium25.
        /// </summary>
        PivotStyleMedium25,
        /// <summary>
        /// The style is Medium24.
        /// </summary>
        PivotStyleMedium24,
        /// <summary>
        /// The style is Medium23.
        /// </summary>
        PivotStyleMedium23,
        /// <summary>
        /// The style is Medium22.
        /// </summary>
        PivotStyleMedium22,
        /// <summary>
        /// The style is Medium21.
        /// </summary>
        PivotStyleMedium21,
        /// <summary>
        /// The style is Medium20.
        /// </summary>
        PivotStyleMedium20,
        /// <summary>
        /// The style is Medium19.
        /// </summary>
        PivotStyleMedium19,
        /// <summary>
        /// The style is Medium18.
        /// </summary>
        PivotStyleMedium18,
        /// <summary>
        /// The style is Medium17.
        /// </summary>
        PivotStyleMedium17,
        /// <summary>
        /// The style is Medium16.
        /// </summary>
        PivotStyleMedium16,
        /// <summary>
        /// The style is Medium15.
        /// </summary>
        PivotStyleMedium15,
        /// <summary>
        /// The style is Medium14.
        /// </summary>
        PivotStyleMedium14,
        /// <summary>
        /// The style is Medium13.
        /// </summary>
        PivotStyleMedium13,
        /// <summary>
        /// The style is Medium12.
        /// </summary>
        PivotStyleMedium12,
        /// <summary>
        /// The style is Medium11.
        /// </summary>
        PivotStyleMedium11,
        /// <summary>
        /// The style is Medium10.
        /// </summary>
        PivotStyleMedium10,
        /// <summary>
        /// The style is Medium9.
        /// </summary>
        PivotStyleMedium9,
        /// <summary>
        /// The style is Medium8.
        /// </summary>
        PivotStyleMedium8,
        /// <summary>
        /// The style is Medium7.
        /// </summary>
        PivotStyleMedium7,
        /// <summary>
        /// The style is Medium6.
        /// </summary>
        PivotStyleMedium6,
        /// <summary>
        /// The style is Medium5.
        /// </summary>
        PivotStyleMedium5,
        /// <summary>
        /// The style is Medium4.
        /// </summary>
        PivotStyleMedium4,
        /// <summary>
        /// The style is Medium3.
        /// </summary>
        PivotStyleMedium3,
        /// <summary>
        /// The style is Medium2.
        /// </summary>
        PivotStyleMedium2,
        /// <summary>
        /// The style is Medium1.
        /// </summary>
        PivotStyleMedium1,
        /// <summary>
        /// The style is Light28.
        /// </summary>
        PivotStyleLight28,
        /// <summary>
        /// The style is Light27.
        /// </summary>
        PivotStyleLight27,
        /// <summary>
        /// The style is Light26.
        /// </summary>
        PivotStyleLight26,
        /// <summary>
        /// The style is Light25.
        /// </summary>
        PivotStyleLight25,
        /// <summary>
        /// The style is Light24.
        /// </summary>
        PivotStyleLight24,
        /// <summary>
        /// The style is Light23.
        /// </summary>
        PivotStyleLight23,
        /// <summary>
        /// The style is Light22.
        /// </summary>
        PivotStyleLight22,
        /// <summary>
        /// The style is Light21.
        /// </summary>
        PivotStyleLight21,
        /// <summary>
        /// The style is Light20.
        /// </summary>
        PivotStyleLight20,
        /// <summary>
        /// The style is Light19.
        /// </summary>
        PivotStyleLight19,
        /// <summary>
        /// The style is Light18.
        /// </summary>
        PivotStyleLight18,
        /// <summary>
        /// The style is Light17.
        /// </summary>
        PivotStyleLight17,
        /// <summary>
        /// The style is Light16.
        /// </summary>
        PivotStyleLight16,
        /// <summary>
        /// The style is Light15.
        /// </summary>
        PivotStyleLight15,
        /// <summary>
        /// The style is Light14.
        /// </summary>
        PivotStyleLight14,
        /// <summary>
        /// The style is Light13.
        /// </summary>
        PivotStyleLight13,
        /// <summary>
        /// The style is Light12.
        /// </summary>
        PivotStyleLight12,
        /// <summary>
        /// The style is Light11.
        /// </summary>
        PivotStyleLight11,
        /// <summary>
        /// The style is Light10.
        /// </summary>
        PivotStyleLight10,
        /// <summary>
        /// The style is Light9.
        /// </summary>
        PivotStyleLight9,
        /// <summary>
        /// The style is Light8.
        /// </summary>
        PivotStyleLight8,
        /// <summary>
        /// The style is Light7.
        /// </summary>
        PivotStyleLight7,
        /// <summary>
        /// The style is Light6.
        /// </summary>
        PivotStyleLight6,
        /// <summary>
        /// The style is Light5.
        /// </summary>
        PivotStyleLight5,
        /// <summary>
        /// The style is Light4.
        /// </summary>
        PivotStyleLight4,
        /// <summary>
        /// The style is Light3.
        /// </summary>
        PivotStyleLight3,
        /// <summary>
        /// The style is Light2.
        /// </summary>
        PivotStyleLight2,
        /// <summary>
        /// The style is Light1.
        /// </summary>
        PivotStyleLight1,
        /// <summary>
        /// The style is Dark28.
        /// </summary>
        PivotStyleDark28,
        /// <summary>
        /// The style is Dark27.
        /// </summary>
        PivotStyleDark27,
        /// <summary>
        /// The style is Dark26.
        /// </summary>
        PivotStyleDark26,
        /// <summary>
        /// The style is Dark25.
        /// </summary>
        PivotStyleDark25,
        /// <summary>
        /// The style is Dark24.
        /// </summary>
        PivotStyleDark24,
        /// <summary>
        /// The style is Dark23.
        /// </summary>
        PivotStyleDark23,
        /// <summary>
        /// The style is Dark22.
        /// </summary>
        PivotStyleDark22,
        /// <summary>
        /// The style is Dark21.
        /// </summary>
        PivotStyleDark21,
        /// <summary>
        /// The style is Dark20.
        /// </summary>
        PivotStyleDark20,
        /// <summary>
        /// The style is Dark19.
        /// </summary>
        PivotStyleDark19,
        /// <summary>
        /// The style is Dark18.
        /// </summary>
        PivotStyleDark18,
        /// <summary>
        /// The style is Dark17.
        /// </summary>
        PivotStyleDark17,
        /// <summary>
        /// The style is Dark16.
        /// </summary>
        PivotStyleDark16,
        /// <summary>
        /// The style is Dark15.
        /// </summary>
        PivotStyleDark15,
        /// <summary>
        /// The style is Dark14.
        /// </summary>
        PivotStyleDark14,
        /// <summary>
        /// The style is Dark13.
        /// </summary>
        PivotStyleDark13,
        /// <summary>
        /// The style is Dark12.
        /// </summary>
        PivotStyleDark12,
        /// <summary>
        /// The style is Dark11.
        /// </summary>
        PivotStyleDark11,
        /// <summary>
        /// The style is Dark10.
        /// </summary>
        PivotStyleDark10,
        /// <summary>
        /// The style is Dark9.
        /// </summary>
        PivotStyleDark9,
        /// <summary>
        /// The style is Dark8.
        /// </summary>
        PivotStyleDark8,
        /// <summary>
        /// The style is Dark7.
        /// </summary>
        PivotStyleDark7,
        /// <summary>
        /// The style is Dark6.
        /// </summary>
        PivotStyleDark6,
        /// <summary>
        /// The style is Dark5.
        /// </summary>
        PivotStyleDark5,
        /// <summary>
        /// The style is Dark4.
        /// </summary>
        PivotStyleDark4,
        /// <summary>
        /// The style is Dark3.
        /// </summary>
        PivotStyleDark3,
        /// <summary>
        /// The style is Dark2.
        /// </summary>
        PivotStyleDark2,
        /// <summary>
        /// The style is Dark1.
        /// </summary>
        PivotStyleDark1,
        /// <summary>
        /// The default style (NamedItemCollection3.CreateByCode builds it after Dark1, where its twin
        /// ObjectNameCollection.CreateByCategory builds PresetOne).
        /// </summary>
        PivotStyleDefault
    }
}
