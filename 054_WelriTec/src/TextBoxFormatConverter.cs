using System;
using System.Drawing;
using System.Xml;
using System.Web;
using System.Drawing.Imaging;
using System.Windows.Forms;

internal class TextBoxFormatConverter
{
#if WELRITEC_TEXTBOX_CONTEXT // ReadTextBoxProperties/WriteTextBoxProperties over TextBoxContext (declared nowhere): named by no file
        public static void ReadTextBoxProperties(TextBoxContext context, WelriTec.Formatting.TextBoxFormat format)
        {
            // Position and size are stored in twips, 20 per point, so 1440 twips reads as 72
            // points.
            format.HorizontalPosition = context.hnx() / 20f;
            format.VerticalPosition = context.hnz() / 20f;
            format.Width = context.hot() / 20f;
            format.Height = context.hos() / 20f;
            // 4294967295 (uint.MaxValue) marks a margin that was never set, and such margins keep
            // the format's current value. Stored margins are in EMUs, 12700 per point.
            if (context.ovn() != 4294967295L)
            {
                format.InternalMargin.Left = (float)context.ovn()/12700f;
            }
            if (context.ovp() != 4294967295L)
            {
                format.InternalMargin.Right = (float)context.ovp()/12700f;
            }
            if (context.ovq() != 4294967295L)
            {
                format.InternalMargin.Top = (float)context.ovq()/12700f;
            }
            if (context.ovo() != 4294967295L)
            {
                format.InternalMargin.Bottom = (float)context.ovo()/12700f;
            }
            format.HorizontalAlignment = context.niu();
            format.VerticalAlignment = context.niw();
            format.HorizontalOrigin = context.hog();
            format.VerticalOrigin = context.hoi();
            format.FillColor = context.ovg();
            format.LineColor = context.ovj();
            format.LineDashing = context.ovl();
            format.LineStyle = context.ovi();
            format.LineWidth = context.ovk();
            format.NoLine = context.ovf();
            format.TextWrappingStyle = context.hoj();
            format.TextWrappingType = context.hok();
            format.TextBoxWrapMode = context.ovh();
            format.IsBelowText = context.hom();
            format.IsFitShapeToText = context.hoq();
            format.TextBoxIdentificator = context.ovm();
            format.IsHeaderTextBox = context.hof();
            format.TextBoxShapeID = context.hnv();
        }

        public static void WriteTextBoxProperties(WelriTec.Formatting.TextBoxFormat format, TextBoxContext context)
        {
            // Points are converted back to twips and rounded to whole twips. For example, 10.03 pt
            // becomes 200.6, which is stored as 201.
            context.hny((int)Math.Round(format.HorizontalPosition * 20f));
            context.hoa((int)Math.Round(format.VerticalPosition * 20f));
            context.hop((int)Math.Round(format.Width * 20f));
            context.hon((int)Math.Round(format.Height * 20f));
            context.hoh(format.HorizontalOrigin);
            context.hoh(format.VerticalOrigin);
            context.niv(format.HorizontalAlignment);
            context.niv(format.VerticalAlignment);
            // Only margins that differ from the defaults are written: 7.2 pt left and right, 3.6
            // pt top and bottom. A non-default 10 pt margin is written as 127000 EMUs. The
            // comparison is exact float equality, so a value computed near 7.2 still counts as
            // different.
            if (format.InternalMargin.Left != 7.2f)
            {
                context.ovo((uint)Math.Round((double)(format.InternalMargin.Left * 12700f)));
            }
            if (format.InternalMargin.Right != 7.2f)
            {
                context.ovj((uint)Math.Round((double)(format.InternalMargin.Right * 12700f)));
            }
            if (format.InternalMargin.Top != 3.6f)
            {
                context.ovk((uint)Math.Round((double)(format.InternalMargin.Top * 12700f)));
            }
            if (format.InternalMargin.Bottom != 3.6f)
            {
                context.ovg((uint)Math.Round((double)(format.InternalMargin.Bottom * 12700f)));
            }
            context.ovg(format.FillColor);
            context.ovj(format.LineColor);
            context.ovg(format.LineDashing);
            context.ovg(format.LineStyle);
            context.ovj(format.LineWidth);
            context.ovg(format.NoLine);
            context.hoh(format.TextWrappingStyle);
            context.hoh(format.TextWrappingType);
            context.ovg(format.TextBoxWrapMode);
            context.hon(format.IsBelowText);
            context.hoa(format.IsFitShapeToText);
            context.hnw(format.TextBoxShapeID);
            context.ovg(format.TextBoxIdentificator);
        }
#endif

        /// <summary>
        /// When preserveOrigins is true, the origins already on the format are kept unless the
        /// shape layout supplies its own.
        /// </summary>
        internal static void ReadShapeProperties(ShapeRecordBuilder builder, FloatingShapeLayout shapeProperties, WelriTec.Formatting.TextBoxFormat format, bool preserveOrigins)
        {
            format.HorizontalPosition = shapeProperties.GetLeft() / 20f;
            format.VerticalPosition = shapeProperties.GetTop() / 20f;
            if (!preserveOrigins)
            {
                format.HorizontalOrigin = shapeProperties.GetHorizontalOrigin();
                format.VerticalOrigin = shapeProperties.GetVerticalOrigin();
            }
            format.Width = shapeProperties.GetWidth() / 20f;
            format.Height = shapeProperties.GetHeight() / 20f;
            format.TextWrappingStyle = shapeProperties.GetWrapStyle();
            format.TextWrappingType = shapeProperties.GetWrapType();
            format.IsHeaderTextBox = shapeProperties.GetIsProtected();
            format.TextBoxShapeID = shapeProperties.GetId();
            format.ReadShapeProperties(builder, format.Document);
            // Each of the following properties is optional. uint.MaxValue means absent, and an
            // absent property leaves the format's value untouched unless an else branch resets it.
            uint num2 = builder.GetPropertyValue(459);
            if (num2 != uint.MaxValue)
            {
                // Line width and wrap distances are stored in EMUs: 12700 EMUs give 1 point.
                format.LineWidth = num2 / 12700f;
            }
            num2 = builder.GetPropertyValue(461);
            if (num2 != uint.MaxValue)
            {
                format.LineStyle = (WelriTec.Documents.TextBoxLineStyle)(int)num2;
            }
            num2 = builder.GetPropertyValue(462);
            if (num2 != uint.MaxValue)
            {
                format.LineDashing = (WelriTec.LineDashing)(int)num2;
            }
            num2 = builder.GetPropertyValue(133);
            if (num2 != uint.MaxValue)
            {
                format.TextBoxWrapMode = (WelriTec.WrapMode)(int)num2;
            }
            num2 = builder.GetPropertyValue(191);
            if (num2 != uint.MaxValue)
            {
                // True when bit 1 is set, whatever the other bits: 0x02, 0x03 and 0x06 give true.
                format.IsFitShapeToText = (num2 & 2) == 2;
            }
            else
            {
                // An absent property 191 turns fit-to-text off rather than keeping the earlier
                // value.
                format.IsFitShapeToText = false;
            }
            num2 = builder.GetPropertyValue(136);
            if (num2 != uint.MaxValue)
            {
                format.LayoutFlowAlt = (WelriTec.Documents.TextDirection)(int)num2;
            }
            num2 = builder.GetPropertyValue(135);
            if (num2 != uint.MaxValue)
            {
                format.TextAnchor = (WelriTec.ShapeVerticalAlignment)(int)num2;
            }
            // An explicit fill colour is applied only while the fill effect type is 0. When
            // property 385 is absent, bit 16 of property 447 selects white.
            num2 = builder.GetPropertyValue(385);
            if (num2 != uint.MaxValue)
            {
                if (format.FillEfects.Type == 0)
                {
                    format.FillColor = ColorConverter.sfe(num2);
                }
            }
            else
            {
                num2 = builder.GetPropertyValue(447);
                if ((num2 & 16) == 16)
                {
                    format.FillColor = Color.White;
                }
            }
            num2 = builder.GetPropertyValue(386);
            if (num2 != uint.MaxValue)
            {
                if (num2 != 0)
                {
                    // Property 386 is a fraction of 65535, and opacity is one minus that fraction,
                    // rounded to two places. For example, 32768 gives 1 - 0.50000763, which rounds
                    // to 0.5.
                    format.Opacity = (float)Math.Round((double)(1f - num2 / 65535f), 2);
                }
                else
                {
                    format.Opacity = num2;
                }
            }
            // This runs after the fill colour steps and overrides them. If flag bit 0x100000 is
            // set while bit 16 is clear, the colour is cleared to Color.Empty even when property
            // 385 supplied one.
            uint num = builder.GetPropertyValue(447);
            bool flag = (num & 16) == 16;
            if (!flag && (num & 1048576) == 1048576)
            {
                format.FillColor = Color.Empty;
            }
            num2 = builder.GetPropertyValue(448);
            if (num2 != uint.MaxValue)
            {
                format.LineColor = ColorConverter.sfe(num2);
            }
            num2 = builder.GetPropertyValue(511);
            if (num2 != uint.MaxValue)
            {
                // NoLine is the inverse of bit 8, so a set bit 8 means a line is drawn.
                format.NoLine = (num2 & 8) == 0;
            }
            format.TextBoxIdentificator = builder.GetPropertyValue(128);
            num2 = builder.GetPropertyValue(959);
            if (num2 != uint.MaxValue)
            {
                // Bit 32 of property 959 places the shape behind the text. An absent property
                // resets IsBelowText to false instead of keeping the previous value.
                format.IsBelowText = (num2 & 32) == 32;
            }
            else
            {
                format.IsBelowText = false;
            }
            num2 = builder.GetPropertyValue(900);
            if (num2 != uint.MaxValue)
            {
                format.WrapDistanceLeft = num2 / 12700f;
            }
            num2 = builder.GetPropertyValue(902);
            if (num2 != uint.MaxValue)
            {
                format.WrapDistanceRight = num2 / 12700f;
            }
            num2 = builder.GetPropertyValue(903);
            if (num2 != uint.MaxValue)
            {
                format.WrapDistanceBottom = num2 / 12700f;
            }
            num2 = builder.GetPropertyValue(901);
            if (num2 != uint.MaxValue)
            {
                format.WrapDistanceTop = num2 / 12700f;
            }
            // The layout runs after the origins were read from shapeProperties, so its origins and
            // alignments replace those values. It also sets origins when preserveOrigins is true.
            if (builder.GetShapeLayout() != null)
            {
                ApplyShapeLayout(builder, format);
            }
            // Margins are read last, so values stored in the record replace any margins set
            // earlier on the format.
            ReadInternalMargins(builder, format);
        }

        internal static void WriteShapeProperties(FloatingShapeLayout shapeProperties, WelriTec.Formatting.TextBoxFormat format)
        {
            shapeProperties.SetLeft((int)Math.Round(format.HorizontalPosition * 20f));
            shapeProperties.SetTop((int)Math.Round(format.VerticalPosition * 20f));
            shapeProperties.SetWidth((int)Math.Round(format.Width * 20f));
            shapeProperties.SetHeight((int)Math.Round(format.Height * 20f));
            shapeProperties.SetHorizontalOrigin(format.HorizontalOrigin);
            shapeProperties.SetVerticalOrigin(format.VerticalOrigin);
            shapeProperties.SetWrapStyle(format.TextWrappingStyle);
            shapeProperties.SetWrapType(format.TextWrappingType);
            shapeProperties.SetBehindText(format.IsBelowText);
            shapeProperties.SetIsLayoutLocked(format.IsFitShapeToText);
            shapeProperties.SetId(format.TextBoxShapeID);
        }

        /// <summary>
        /// Each layout field uses 4294967295 to mean unset. Only the fields that are set override
        /// the format.
        /// </summary>
        private static void ApplyShapeLayout(ShapeRecordBuilder builder, WelriTec.Formatting.TextBoxFormat format)
        {
            if (builder.GetShapeLayout().dwc() != 4294967295L)
            {
                format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)(int)builder.GetShapeLayout().dwc();
            }
            if (builder.GetShapeLayout().dwg() != 4294967295L)
            {
                format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)(int)builder.GetShapeLayout().dwg();
            }
            if (builder.GetShapeLayout().dwe() != 4294967295L)
            {
                format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)(int)builder.GetShapeLayout().dwe();
            }
            if (builder.GetShapeLayout().dwi() != 4294967295L)
            {
                format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)(int)builder.GetShapeLayout().dwi();
            }
        }

        /// <summary>
        /// Property ids 129 to 132 map to left, top, right and bottom, in that order. This is not
        /// the order in which the code reads them.
        /// </summary>
        private static void ReadInternalMargins(ShapeRecordBuilder builder, WelriTec.Formatting.TextBoxFormat format)
        {
            uint num = builder.GetPropertyValue(129);
            if (num != uint.MaxValue)
            {
                format.InternalMargin.Left = num / 12700f;
            }
            num = builder.GetPropertyValue(131);
            if (num != uint.MaxValue)
            {
                format.InternalMargin.Right = num / 12700f;
            }
            num = builder.GetPropertyValue(130);
            if (num != uint.MaxValue)
            {
                format.InternalMargin.Top = num / 12700f;
            }
            num = builder.GetPropertyValue(132);
            if (num != uint.MaxValue)
            {
                format.InternalMargin.Bottom = num / 12700f;
            }
        }
}
