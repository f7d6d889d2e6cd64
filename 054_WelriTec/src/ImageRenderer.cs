/*
 * Renders an image from a BarcodeOptions instance that each renderer owns, optionally driven by an
 * IRenderSettings object. Each call to Render or RenderSized first runs ApplySettings, which reads
 * the settings through the interface getters and pushes the values into options, and only then
 * asks options for the image. Because of this, the settings object is read at render time, not
 * when it is assigned. The two static switch methods translate between ImageFormat2 and
 * ImageFormatFlag. CopySettings moves values from one settings object to another through paired
 * getters and setters, and the IImageSource entry points swap the held settings before rendering.
 */
using System;
using System.Drawing;

[Serializable]
internal sealed class ImageRenderer : IImageSource
{
    /// <summary>
    /// Created once per instance and never replaced. ApplySettings only overwrites members on it,
    /// so any value a given pass does not set keeps whatever an earlier pass or the constructor
    /// left there.
    /// </summary>
    private BarcodeOptions options;

    /// <summary>
    /// May be null, in which case ApplySettings returns at once and rendering uses options as they
    /// stand. Only the reference is held, so changes made to the settings object after assignment
    /// show up on the next render.
    /// </summary>
    private IRenderSettings settings;

    /// <summary>
    /// Leaves settings null, so rendering from this state uses the defaults of a fresh
    /// BarcodeOptions.
    /// </summary>
    public ImageRenderer()
    {
        options = new BarcodeOptions();
    }

    /// <summary>
    /// Chains to the default constructor first, so options exists before settings is stored.
    /// </summary>
    public ImageRenderer(IRenderSettings settings)
        : this()
    {
        // Null is rejected here, although SetSettings and IImageSource.imethod_1 later accept
        // null.
        if (settings == null)
        {
            throw new ArgumentNullException("settings");
        }

        this.settings = settings;
    }

    /// <summary>
    /// Runs once, before the type is first used.
    /// </summary>
    static ImageRenderer()
    {
        // Registering this provider makes the Windows code page encodings available through
        // Encoding.GetEncoding on .NET Core and later, where only a few encodings are built in.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
    }

    public Image Render()
    {
        // Must run before method_40 so the image reflects the current state of the settings
        // object.
        ApplySettings();
        return options.method_40();
    }

    public Image RenderSized(Size size)
    {
        // Same ordering as Render; only the call into options differs, taking the requested size
        // and a fixed true.
        ApplySettings();
        return options.method_45(size, true);
    }

    /// <summary>
    /// One-way translation with a case for each ImageFormat2 value from flag_0 through flag_38. For
    /// example, flag_11 maps to ImageFormatFlag.flag_51 and flag_2 maps to flag_18.
    /// </summary>
    internal static ImageFormatFlag ToImageFormatFlag(ImageFormat2 format)
    {
        switch (format)
        {
            case ImageFormat2.flag_0:
                return ImageFormatFlag.flag_0;
            case ImageFormat2.flag_1:
                return ImageFormatFlag.flag_1;
            case ImageFormat2.flag_2:
                return ImageFormatFlag.flag_18;
            case ImageFormat2.flag_3:
                return ImageFormatFlag.flag_19;
            case ImageFormat2.flag_4:
                return ImageFormatFlag.flag_2;
            case ImageFormat2.flag_5:
                return ImageFormatFlag.flag_3;
            case ImageFormat2.flag_6:
                return ImageFormatFlag.flag_4;
            case ImageFormat2.flag_7:
                return ImageFormatFlag.flag_5;
            case ImageFormat2.flag_8:
                return ImageFormatFlag.flag_6;
            case ImageFormat2.flag_9:
                return ImageFormatFlag.flag_8;
            case ImageFormat2.flag_10:
                return ImageFormatFlag.flag_9;
            case ImageFormat2.flag_11:
                return ImageFormatFlag.flag_51;
            case ImageFormat2.flag_12:
                return ImageFormatFlag.flag_10;
            case ImageFormat2.flag_13:
                return ImageFormatFlag.flag_11;
            case ImageFormat2.flag_14:
                return ImageFormatFlag.flag_12;
            case ImageFormat2.flag_15:
                return ImageFormatFlag.flag_23;
            case ImageFormat2.flag_16:
                return ImageFormatFlag.flag_24;
            case ImageFormat2.flag_17:
                return ImageFormatFlag.flag_13;
            case ImageFormat2.flag_18:
                return ImageFormatFlag.flag_14;
            case ImageFormat2.flag_19:
                return ImageFormatFlag.flag_39;
            case ImageFormat2.flag_20:
                return ImageFormatFlag.flag_40;
            case ImageFormat2.flag_21:
                return ImageFormatFlag.flag_25;
            case ImageFormat2.flag_22:
                return ImageFormatFlag.flag_33;
            case ImageFormat2.flag_23:
                return ImageFormatFlag.flag_34;
            case ImageFormat2.flag_24:
                return ImageFormatFlag.flag_36;
            case ImageFormat2.flag_25:
                return ImageFormatFlag.flag_37;
            case ImageFormat2.flag_26:
                return ImageFormatFlag.flag_43;
            case ImageFormat2.flag_27:
                return ImageFormatFlag.flag_44;
            case ImageFormat2.flag_28:
                return ImageFormatFlag.flag_45;
            case ImageFormat2.flag_29:
                return ImageFormatFlag.flag_46;
            case ImageFormat2.flag_30:
                return ImageFormatFlag.flag_41;
            case ImageFormat2.flag_31:
                return ImageFormatFlag.flag_50;
            case ImageFormat2.flag_32:
                return ImageFormatFlag.flag_30;
            case ImageFormat2.flag_33:
                return ImageFormatFlag.flag_29;
            case ImageFormat2.flag_34:
                return ImageFormatFlag.flag_27;
            case ImageFormat2.flag_35:
                return ImageFormatFlag.flag_28;
            case ImageFormat2.flag_36:
                return ImageFormatFlag.flag_42;
            case ImageFormat2.flag_37:
                return ImageFormatFlag.flag_47;
            case ImageFormat2.flag_38:
                return ImageFormatFlag.flag_35;
            // Any value outside the listed cases falls back to flag_0, the same result as
            // ImageFormat2.flag_0, so an unknown input cannot be told apart from that value
            // afterwards.
            default:
                return ImageFormatFlag.flag_0;
        }
    }

    /// <summary>
    /// Inverse of ToImageFormatFlag for every value that method can return. For example, flag_51
    /// maps back to ImageFormat2.flag_11, so a round trip from ImageFormat2 flag_0 through flag_38
    /// returns the starting value.
    /// </summary>
    internal static ImageFormat2 ToImageFormat(ImageFormatFlag flag)
    {
        switch (flag)
        {
            case ImageFormatFlag.flag_0:
                return ImageFormat2.flag_0;
            case ImageFormatFlag.flag_1:
                return ImageFormat2.flag_1;
            case ImageFormatFlag.flag_2:
                return ImageFormat2.flag_4;
            case ImageFormatFlag.flag_3:
                return ImageFormat2.flag_5;
            case ImageFormatFlag.flag_4:
                return ImageFormat2.flag_6;
            case ImageFormatFlag.flag_5:
                return ImageFormat2.flag_7;
            case ImageFormatFlag.flag_6:
                return ImageFormat2.flag_8;
            case ImageFormatFlag.flag_8:
                return ImageFormat2.flag_9;
            case ImageFormatFlag.flag_9:
                return ImageFormat2.flag_10;
            case ImageFormatFlag.flag_10:
                return ImageFormat2.flag_12;
            case ImageFormatFlag.flag_11:
                return ImageFormat2.flag_13;
            case ImageFormatFlag.flag_12:
                return ImageFormat2.flag_14;
            case ImageFormatFlag.flag_13:
                return ImageFormat2.flag_17;
            case ImageFormatFlag.flag_14:
                return ImageFormat2.flag_18;
            case ImageFormatFlag.flag_18:
                return ImageFormat2.flag_2;
            case ImageFormatFlag.flag_19:
                return ImageFormat2.flag_3;
            case ImageFormatFlag.flag_23:
                return ImageFormat2.flag_15;
            case ImageFormatFlag.flag_24:
                return ImageFormat2.flag_16;
            case ImageFormatFlag.flag_25:
                return ImageFormat2.flag_21;
            case ImageFormatFlag.flag_27:
                return ImageFormat2.flag_34;
            case ImageFormatFlag.flag_28:
                return ImageFormat2.flag_35;
            case ImageFormatFlag.flag_29:
                return ImageFormat2.flag_33;
            case ImageFormatFlag.flag_30:
                return ImageFormat2.flag_32;
            case ImageFormatFlag.flag_33:
                return ImageFormat2.flag_22;
            case ImageFormatFlag.flag_34:
                return ImageFormat2.flag_23;
            case ImageFormatFlag.flag_35:
                return ImageFormat2.flag_38;
            case ImageFormatFlag.flag_36:
                return ImageFormat2.flag_24;
            case ImageFormatFlag.flag_37:
                return ImageFormat2.flag_25;
            case ImageFormatFlag.flag_39:
                return ImageFormat2.flag_19;
            case ImageFormatFlag.flag_40:
                return ImageFormat2.flag_20;
            case ImageFormatFlag.flag_41:
                return ImageFormat2.flag_30;
            case ImageFormatFlag.flag_42:
                return ImageFormat2.flag_36;
            case ImageFormatFlag.flag_43:
                return ImageFormat2.flag_26;
            case ImageFormatFlag.flag_44:
                return ImageFormat2.flag_27;
            case ImageFormatFlag.flag_45:
                return ImageFormat2.flag_28;
            case ImageFormatFlag.flag_46:
                return ImageFormat2.flag_29;
            case ImageFormatFlag.flag_47:
                return ImageFormat2.flag_37;
            case ImageFormatFlag.flag_50:
                return ImageFormat2.flag_31;
            case ImageFormatFlag.flag_51:
                return ImageFormat2.flag_11;
            // ImageFormatFlag values without a case, such as flag_7 or flag_15, become
            // ImageFormat2.flag_0. A round trip starting from ImageFormatFlag therefore does not
            // always return the starting value.
            default:
                return ImageFormat2.flag_0;
        }
    }

    /// <summary>
    /// Copies every setting into options in a fixed sequence. It never resets options first, so
    /// values set on an earlier call persist wherever a branch below skips its setter.
    /// </summary>
    private void ApplySettings()
    {
        if (settings == null)
        {
            return;
        }

        // The format value goes through ToImageFormatFlag, so an unlisted ImageFormat2 value
        // reaches options as ImageFormatFlag.flag_0.
        options.imethod_1(ToImageFormatFlag(settings.imethod_2()));
        options.imethod_20(settings.imethod_20());
        options.imethod_85(settings.imethod_22());
        options.__na6b53249774e08b7ca8f8905(settings.imethod_0());
        options.__n987300c22c3cb92d36f6989a(settings.imethod_38());
        options.imethod_37(settings.imethod_4());
        options.__na6768e4722933e4db087b572(settings.imethod_6());
        options.method_15(settings.imethod_26());
        // Each line fetches the same sub-object again from options and sets one member on it. The
        // next two groups follow the same pattern with other sub-objects.
        options.__nd8fa75ce16b40aca144ee8e8().method_12(settings.imethod_8());
        options.__nd8fa75ce16b40aca144ee8e8().method_6(settings.imethod_12());
        options.__nd8fa75ce16b40aca144ee8e8().method_4(settings.imethod_10());
        options.__nd8fa75ce16b40aca144ee8e8().method_2(settings.imethod_14());
        options.__nd8fa75ce16b40aca144ee8e8().method_10(settings.imethod_16());
        options.__nd8fa75ce16b40aca144ee8e8().method_8(settings.imethod_18());
        options.__n01cd9b0fb8ed26d49fb2e1ca(settings.imethod_24());
        options.__n9461738328b48ae73ce38b85().method_7(settings.imethod_46());
        options.__n9461738328b48ae73ce38b85().method_9(settings.imethod_48());
        options.__n9461738328b48ae73ce38b85().method_11(settings.imethod_40());
        options.__n9461738328b48ae73ce38b85().method_5(settings.imethod_42());
        options.__nbc1256b126cc792dd8db051a(settings.imethod_44());
        options.__na817acaffd2f30c9c4555559(settings.imethod_30());
        options.__n1c79c3808cec9012a4cd6484(settings.imethod_28());
        // Chooses among three modes from two flags. If imethod_32 is false, the mode is const_2
        // whatever imethod_34 says. If both are true, it is const_1. If imethod_32 is true and
        // imethod_34 is false, it is const_0.
        if (!settings.imethod_32())
        {
            options.imethod_65(ResizeMode.const_2);
        }
        else if (settings.imethod_34())
        {
            options.imethod_65(ResizeMode.const_1);
        }
        else
        {
            options.imethod_65(ResizeMode.const_0);
        }

        options.imethod_67(settings.imethod_52());
        options.imethod_77(settings.imethod_50());
        options.__n5056c11a35ef67c789179622(settings.imethod_36());
        // The value is cast straight to ColorSpace, with no translation table like the one used
        // for the format.
        options.imethod_53((ColorSpace)settings.imethod_54());
        // Only the true case sets a mode. When the flag is false, options keeps whatever
        // OutputMode it already had, including one set by an earlier call.
        if (settings.imethod_56())
        {
            options.imethod_83(OutputMode.const_1);
        }

        options.__nf7cd8a5985057bfbff7aaacb(settings.imethod_58());
        options.__n54423ff2346d49aad34851b4(settings.imethod_60());
        options.imethod_49(settings.imethod_62());
        options.method_19(settings.imethod_64());
        options.__nd8be92e742c9253710bdf191().method_1(settings.imethod_66());
        options.__nd8be92e742c9253710bdf191().method_3(settings.imethod_68());
        options.__nd8be92e742c9253710bdf191().method_5(settings.imethod_70());
        options.method_39(settings.imethod_72());
        options.imethod_71(settings.imethod_74());
        options.imethod_73(settings.imethod_76());
        options.__n5208deae05925298a937fc09(settings.imethod_78());
        options.__n3360cff9ff2e50a0974571f4(settings.imethod_80());
        options.__n4bb897737870c67e0cbb7120(settings.imethod_82());
        options.__nef49e650a28b0a98ca1da585(settings.imethod_84());
        options.__neef486dd7197e6017f2147cf(settings.imethod_86());
        options.__n73deb7a34f345d5f416387b2(settings.imethod_88());
        options.__nf591fb81a4cc2de982b95426(settings.imethod_90());
        options.imethod_24(settings.imethod_92());
        options.__nf8d5c07fd74652e761588775(settings.imethod_94());
        options.__n1d4dc9a7b88f7c34b9756e0c(settings.imethod_96());
        options.__n28ae8982db8b591ab7c8c1ce(settings.imethod_98());
        options.imethod_55(settings.imethod_100());
        options.imethod_45(settings.imethod_102());
        options.imethod_43(settings.imethod_104());
        options.__n1f93d3e313dd1e077bf0836f(settings.imethod_106());
        options.method_29(settings.imethod_108());
        options.method_27(settings.imethod_110());
        options.method_33(settings.imethod_112());
        options.method_31(settings.imethod_114());
        // The overlay is replaced only when the getter returns non-null, so a null value leaves
        // any overlay from an earlier call in place. The getter is called twice, once to test and
        // once to build the ImageOverlay.
        if (settings.imethod_116() != null)
        {
            options.method_10(new ImageOverlay(settings.imethod_116(), true));
        }

        // These last three are applied after the overlay step.
        options.method_37(settings.imethod_120());
        options.method_35(settings.imethod_118());
        options.method_23(settings.imethod_122());
    }

    /// <summary>
    /// Each line reads a getter on source and passes the value to the setter on target with the
    /// next number up, for example imethod_20 into imethod_21. Several getters that ApplySettings
    /// reads are not transferred here, namely imethod_2, imethod_16, imethod_18, imethod_26,
    /// imethod_78, imethod_118, imethod_120 and imethod_122. Neither argument is null-checked, so a
    /// null target or source throws a NullReferenceException.
    /// </summary>
    public static void CopySettings(IRenderSettings target, IRenderSettings source)
    {
        target.imethod_21(source.imethod_20());
        target.imethod_23(source.imethod_22());
        target.imethod_1(source.imethod_0());
        target.imethod_39(source.imethod_38());
        target.imethod_5(source.imethod_4());
        target.imethod_7(source.imethod_6());
        target.imethod_9(source.imethod_8());
        target.imethod_13(source.imethod_12());
        target.imethod_11(source.imethod_10());
        target.imethod_15(source.imethod_14());
        target.imethod_25(source.imethod_24());
        target.imethod_47(source.imethod_46());
        target.imethod_49(source.imethod_48());
        target.imethod_41(source.imethod_40());
        target.imethod_43(source.imethod_42());
        target.imethod_45(source.imethod_44());
        target.imethod_31(source.imethod_30());
        target.imethod_29(source.imethod_28());
        target.imethod_33(source.imethod_32());
        target.imethod_35(source.imethod_34());
        target.imethod_53(source.imethod_52());
        target.imethod_51(source.imethod_50());
        target.imethod_37(source.imethod_36());
        target.imethod_55(source.imethod_54());
        target.imethod_57(source.imethod_56());
        target.imethod_59(source.imethod_58());
        target.imethod_61(source.imethod_60());
        target.imethod_63(source.imethod_62());
        target.imethod_65(source.imethod_64());
        target.imethod_67(source.imethod_66());
        target.imethod_69(source.imethod_68());
        target.imethod_71(source.imethod_70());
        target.imethod_73(source.imethod_72());
        target.imethod_75(source.imethod_74());
        target.imethod_77(source.imethod_76());
        target.imethod_81(source.imethod_80());
        target.imethod_83(source.imethod_82());
        target.imethod_85(source.imethod_84());
        target.imethod_87(source.imethod_86());
        target.imethod_89(source.imethod_88());
        target.imethod_91(source.imethod_90());
        target.imethod_93(source.imethod_92());
        target.imethod_95(source.imethod_94());
        target.imethod_97(source.imethod_96());
        target.imethod_99(source.imethod_98());
        target.imethod_101(source.imethod_100());
        target.imethod_103(source.imethod_102());
        target.imethod_105(source.imethod_104());
        target.imethod_107(source.imethod_106());
        target.imethod_109(source.imethod_108());
        target.imethod_111(source.imethod_110());
        target.imethod_113(source.imethod_112());
        target.imethod_115(source.imethod_114());
        target.imethod_117(source.imethod_116());
    }

    /// <summary>
    /// Unlike the constructor, this accepts null, which turns ApplySettings into a no-op for later
    /// renders. The reference replaces the previous one but leaves options as it is.
    /// </summary>
    public void SetSettings(IRenderSettings settings)
    {
        this.settings = settings;
    }

    /// <summary>
    /// Takes the settings from the request and keeps them on this instance after the call returns,
    /// so a later plain Render reuses them.
    /// </summary>
    Image IImageSource.imethod_0(RenderRequest request)
    {
        SetSettings(request.method_6());
        return Render();
    }

    /// <summary>
    /// Clears the settings before rendering, so the image comes from options as the previous render
    /// left them, or from the BarcodeOptions defaults if nothing was applied before.
    /// </summary>
    Image IImageSource.imethod_1(EmptySource source)
    {
        SetSettings(null);
        return Render();
    }
}
