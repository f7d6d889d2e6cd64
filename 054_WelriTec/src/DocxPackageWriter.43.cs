using System;

internal partial class DocxPackageWriter : IDisposable
{
        private void WriteAttributes(LayoutSettings settings)
        {
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zla());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlt());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkl());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zls());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlu());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zks());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlm());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmc());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zli());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zll());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlb());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlp());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlz());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlr());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkt());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zle());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlx());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkz());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zky());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlo());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlv());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkp());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlg());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkw());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlh());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkm());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmg());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zma());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkr());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmj());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmh());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmo());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zly());
            writer.aezq(string.Empty, tagNames[string.Empty], !settings.zml());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmn());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkn());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmk());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmq());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmr());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zkv());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zms());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmt());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zko());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmv());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmx());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmz());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zna());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.znc());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.znl());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.znd());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zne());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmm());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlf());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.znf());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmb());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zng());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlw());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zme());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmp());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zln());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlj());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zku());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zmd());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.znj());
            writer.aezq(string.Empty, tagNames[string.Empty], settings.zlk());

            if (settings.zni())
            {
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq();
            }

            if (settings.zkj(SettingKind.TableStyleOverride))
            {
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq();
            }

            if (settings.zkj(SettingKind.OpenTypeFeatures))
            {
                writer.aezt(string.Empty, tagNames[string.Empty]);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq(string.Empty, string.Empty, tagNames[string.Empty], string.Empty);
                writer.aezq();
            }
        }
}
