using System;

namespace RenvoNex.Outlook
{
    /// <summary>
    /// 表示 Microsoft Office Outlook 环境中的时区。
    /// </summary>
    public class OutlookTimeZone
    {
        private long rawValue;
        private byte[] standardData;
        private byte[] daylightData;
        private float scale;
        internal TimeZoneDefinition timeZoneRecord;

        private byte flags;

        private VTimeZone rule;

        internal OutlookTimeZone(TimeZoneDefinition definition)
        {
            // The definition is held by reference, so setting Name changes the record other
            // holders of it see.
            this.timeZoneRecord = definition;
            foreach (VTimeZone current in definition.GetRules())
            {
                // Only the first rule whose kind is Effective is kept; if none matches, Rule stays
                // null and HasEffectiveTimeZone is false. ZoneKind is the TZRULE wFlags word, and the effective
                // rule's flag is 0x0002 (TZRULE_FLAG_EFFECTIVE_TZREG), the value Permissions2 names Write.
                if (current.ZoneKind == Permissions2.Write)
                {
                    this.rule = current;
                    break;
                }
            }

        }

        /// <summary>
        /// 获取一个值，该值指示时区项是否调换到包含时区数据的项。
        /// </summary>
        public bool HasEffectiveTimeZone
        {
            get
            {
                return null != this.Rule;
            }
        }

        /// <summary>
        /// 获取时区名称。
        /// </summary>
        /// <value>一个<see cref="string">String</see>，该参数表示时区的名称。</value>
        public string Name
        {
            get
            {
                return this.timeZoneRecord.GetZoneName();
            }
            set
            {
                this.timeZoneRecord.SetZoneName(value);
            }
        }

        internal VTimeZone Rule
        {
            get
            {
                return this.rule;
            }
        }

        /// <summary>
        /// 获取或设置与协调世界时（UTC）的偏移量（以分钟为单位）。
        /// </summary>
        /// <value>一个<see cref="int">int</see>，该参数表示与协调世界时（UTC）的偏移量（以分钟为单位）。</value>
        public int Bias
        {
            get
            {
                // Throws NullReferenceException when no effective rule was found, as do the other
                // members that read Rule; check HasEffectiveTimeZone first.
                return this.Rule.BaseOffset;
            }
            set
            {
                this.Rule.BaseOffset = value;
            }
        }

        /// <summary>
        /// 获取在不进行夏令时调整时，相对于<see cref="Bias"/>的时差（以分钟为单位）。
        /// </summary>
        /// <value>一个<see cref="int">int</see>，该参数表示在不进行夏令时调整时，相对于<see cref="Bias"/>的时差（以分钟为单位）。</value>
        public int StandardBias
        {
            get
            {
                // VTimeZone names its second and third TZRULE fields DaylightDelta and StandardDelta,
                // but they are lStandardBias and lDaylightBias (the twin OutlookTimeZone2 reads bias,
                // standardBias, daylightBias in that order), so StandardBias reads DaylightDelta and
                // DaylightBias below reads StandardDelta.
                return this.Rule.DaylightDelta;
            }

        }

        /// <summary>
        /// 获取或设置进行夏令时调整时，相对于<see cref="Bias"/>的时差（以分钟为单位）。
        /// </summary>
        /// <value>一个<see cref="int">int</see>，该参数表示进行夏令时调整时，相对于<see cref="Bias"/>的时差（以分钟为单位）。</value>
        /// <remarks>当<see cref="StandardDate"/>非0时，Microsoft Outlook使用<see cref="Bias"/> +（或 -）<see cref="DaylightBias"/>设置夏令时始于当前年份<see cref="DaylightDate"/>要更改的时间。如果公司每年都更改一次其夏令时，则应在每年的时区日期设置后更改这些属性。</remarks>
        public int DaylightBias
        {
            get
            {
                // Setting this writes StandardDelta on the shared rule object, so every reader of
                // the same rule sees the change.
                return this.Rule.StandardDelta;
            }
            set
            {
                this.Rule.StandardDelta = value;
            }
        }

        /// <summary>
        /// 获取时区更改到夏令时偏移量的日期和本地时间。
        /// </summary>
        /// <value>一个<see cref="DateTime">DateTime</see>值。</value>
        public DateTime DaylightDate
        {
            get
            {
                return this.Rule.DaylightRule.TransitionDate;
            }
        }

        /// <summary>
        /// 获取时区更改到非夏令时偏移量的日期和本地时间。
        /// </summary>
        /// <value>一个<see cref="DateTime">DateTime</see>值。</value>
        public DateTime StandardDate
        {
            get
            {
                return this.Rule.StandardRule.TransitionDate;
            }
        }

        internal TimeZoneDefinition GetTimeZoneRecord()
        {
            return this.timeZoneRecord;
        }
    }
}
