/// <summary>
/// Holds two flags and a limit that starts at 10. Which Limit values are accepted depends on
/// IsEnabled at the moment of assignment: 0–100 when enabled, 1–1000 otherwise. Values out of range
/// are ignored silently. For example, 500 is kept while disabled but ignored while enabled, so set
/// IsEnabled first. CopyFrom copies all three fields without these checks.
/// </summary>
internal class ViewSettings
    {
        private bool enabled;
        private bool visible;
        private int limit = 10;
        internal void CopyFrom(ViewSettings source)
            {
            enabled = source.enabled;
            visible = source.visible;
            limit = source.limit;
            }
        public bool IsEnabled
            {
            get
                {
                return enabled;
                }
            set
                {
                enabled = value;
                }
            }
        public bool IsVisible
            {
            get
                {
                return visible;
                }
            set
                {
                visible = value;
                }
            }
        public int Limit
            {
            get
                {
                return limit;
                }
            set
                {
                if (enabled)
                    {
                    if (value >= 0 && value <= 100)
                        limit = value;
                    }
                else
                    {
                    if (value > 0 && value <= 1000)
                        limit = value;
                    }
                }
            }
        
    }
