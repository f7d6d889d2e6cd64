/*
 * Models a time zone as an ordered list of period groups, each spanning a start and end Boundary
 * with a base offset and a rule code that keys a rule list in ZoneRegistry.GetRules(). UTC and
 * local conversion first builds, once per calendar year, a UTC-sorted list of transition
 * boundaries in yearCache. It then shifts the input by the first boundary after it, falling back
 * to FindTransition when none follows. FindTransition and SelectRule pick the most recent rule in
 * force, and GetPriorSavings supplies the savings in effect just before a rule fires so wall-clock
 * and UTC instants can be converted. BuildCalendarZone exports the group covering a date as a
 * TimeZoneDefinition2, and FromTimeZoneInfo builds a zone from STANDARD/DAYLIGHT components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal sealed class TimeZoneDefinition
{
	/// <summary>
	/// Result of FindTransition: the matched period group, the savings added on top of that group's
	/// Offset, and the matching rule's letter (empty if no rule matched).
	/// </summary>
	internal struct TransitionInfo
	{
		public ScheduleConfig Rule;

		/// <summary>
		/// Savings only; a value above zero is what IsDaylight and GetTransitionRange treat as
		/// daylight time.
		/// </summary>
		public TimeSpan Offset;

		public string Name;
	}

	internal struct TransitionRange
	{
		public DateTime Start;

		public DateTime End;
	}

	/// <summary>
	/// FindTransition and EnsureYear scan this list from last to first, so a later group wins where
	/// ranges overlap; BuildCalendarZone scans first to last instead.
	/// </summary>
	private readonly List<ScheduleConfig> periodGroups;

	/// <summary>
	/// Keyed by the calendar year of the converted value and also used as the lock object; a year's
	/// list is built once and never rebuilt, so later changes to groups or registry rules do not
	/// reach years already cached.
	/// </summary>
	private readonly Dictionary<int, List<Boundary>> yearCache;

	private string id;

	private string daylightName;

	private string standardName;

	private string location;

	private int revision;

	/// <summary>
	/// Created lazily on the first FromTimeZoneInfo call and reused afterwards.
	/// </summary>
	private static Comparison<TimeZoneRule> startComparison;

	internal TimeZoneDefinition()
	{
		this.periodGroups = new List<ScheduleConfig>();
		this.yearCache = new Dictionary<int, List<Boundary>>();
	}

	public string Id
	{
		get
		{
			return this.id;
		}
		internal set
		{
			this.id = value;
		}
	}

	public string DaylightName
	{
		get
		{
			return this.daylightName;
		}
		internal set
		{
			this.daylightName = value;
		}
	}

	public string StandardName
	{
		get
		{
			return this.standardName;
		}
		internal set
		{
			this.standardName = value;
		}
	}

	public string Location
	{
		get
		{
			return this.location;
		}
		internal set
		{
			this.location = value;
		}
	}

	public int Revision
	{
		get
		{
			return this.revision;
		}
		internal set
		{
			this.revision = value;
		}
	}

	internal List<ScheduleConfig> PeriodGroups
	{
		get
		{
			return this.periodGroups;
		}
	}

	public string DaylightDisplayName
	{
		get
		{
			return this.Id + " (Daylight)";
		}
	}

	public string StandardDisplayName
	{
		get
		{
			return this.Id + " (Standard)";
		}
	}

	public string DisplayName
	{
		get
		{
			return this.Id;
		}
	}

	/// <summary>
	/// Builds the boundary list for a year under the cache lock, so a reader that locks afterwards
	/// sees either no entry or a complete, sorted list.
	/// </summary>
	private void EnsureYear(int year)
	{
		lock (this.yearCache)
		{
			if (this.yearCache.ContainsKey(year))
			{
				return;
			}
			// Keyed by UTC instant so two rules or groups yielding the same instant produce one
			// boundary; the first one added is kept.
			Dictionary<DateTime, Boundary> boundaries = new Dictionary<DateTime, Boundary>();
			this.yearCache.Add(year, new List<Boundary>());
			for (int i = this.PeriodGroups.Count - 1; i >= 0; i--)
			{
				ScheduleConfig config = this.PeriodGroups[i];
				// A group qualifies if its span overlaps the year in either UTC or local terms, so
				// a group ending just after midnight UTC on 1 January but still on 31 December
				// locally is included.
				bool inRange = (config.StartBoundary.UtcTime.Year <= year && config.EndBoundary.UtcTime.Year >= year)
					|| (config.StartBoundary.LocalTime.Year <= year && config.EndBoundary.LocalTime.Year >= year);
				if (!inRange || !ZoneRegistry.GetRules().ContainsKey(config.Code))
				{
					continue;
				}
				List<RuleEntry> rules = ZoneRegistry.GetRules()[config.Code];
				foreach (RuleEntry rule in rules)
				{
					// Neighbouring years are included, so a December instant after the year's last
					// transition still finds the next year's first transition and the search in
					// ToLocal or ToUtc does not fall through.
					for (int ruleYear = year - 1; ruleYear <= year + 1; ruleYear++)
					{
						if (rule.From > ruleYear || rule.To < ruleYear || !CalendarText.MatchesYear(ruleYear, rule.YearType))
						{
							continue;
						}
						// The savings in force before this rule fires decide where its wall-clock
						// time lands in UTC, so they are stored with the boundary.
						TimeSpan savings = GetPriorSavings(ruleYear, rules, rule, config.StartBoundary, config.Offset);
						DateTime utcTime = CalendarText.GetTransitionTime(rule, ruleYear, config.Offset, savings, DateTimeKind.Utc);
						DateTime localTime = CalendarText.GetTransitionTime(rule, ruleYear, config.Offset, savings, DateTimeKind.Local);
						Boundary boundary = new Boundary(utcTime, localTime, config.Offset, savings);
						// Only occurrences inside the group's [start, end) span are kept; because
						// groups are scanned from the last, a later group's boundary wins a shared
						// UTC instant.
						if (Boundary.IsOnOrAfter(boundary, config.StartBoundary) && Boundary.IsBefore(boundary, config.EndBoundary) && !boundaries.ContainsKey(boundary.UtcTime))
						{
							boundaries.Add(boundary.UtcTime, boundary);
						}
					}
				}
			}
			// Group end boundaries falling in this year are added too, so the switch to the next
			// group is itself a boundary with that group's offset and savings.
			for (int i = this.PeriodGroups.Count - 1; i >= 0; i--)
			{
				ScheduleConfig config = this.PeriodGroups[i];
				if ((config.EndBoundary.UtcTime.Year == year || config.EndBoundary.LocalTime.Year == year) && !boundaries.ContainsKey(config.EndBoundary.UtcTime))
				{
					boundaries.Add(config.EndBoundary.UtcTime, config.EndBoundary);
				}
			}
			List<Boundary> sorted = new List<Boundary>();
			sorted.AddRange(boundaries.Values);
			sorted.Sort(Boundary.UtcComparer.Create());
			this.yearCache[year].AddRange(sorted);
		}
	}

	/// <summary>
	/// Unspecified kind throws and Local is returned unchanged; for UTC input the first cached
	/// boundary later than the input supplies the base offset and the savings in force up to it.
	/// </summary>
	public DateTime ToLocal(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Unspecified)
		{
			throw new ArgumentException("Date time kind error", "datetime");
		}
		if (dateTime.Kind == DateTimeKind.Local)
		{
			return dateTime;
		}
		// The cache key is the input's own year, so a boundary list from EnsureYear must exist
		// before the lookup below.
		this.EnsureYear(dateTime.Year);
		List<Boundary> boundaries;
		lock (this.yearCache)
		{
			boundaries = this.yearCache[dateTime.Year];
		}
		if (boundaries.Count > 0)
		{
			foreach (Boundary boundary in boundaries)
			{
				if (dateTime < boundary.UtcTime)
				{
					return CalendarText.ShiftTime(dateTime, boundary.BaseOffset, boundary.Savings, DateTimeKind.Local);
				}
			}
		}
		// Fallback when no boundary follows the input; e.g. group offset +1h with savings +1h
		// turns 10:00 UTC into 12:00 local.
		TransitionInfo transition = this.FindTransition(dateTime);
		TimeSpan offset = transition.Rule.Offset;
		DateTime shifted = dateTime.Add(offset + transition.Offset);
		// Rebuilding the value drops fractions of a second and marks the result Local.
		return new DateTime(shifted.Year, shifted.Month, shifted.Day, shifted.Hour, shifted.Minute, shifted.Second, DateTimeKind.Local);
	}

	/// <summary>
	/// Mirror of ToLocal: Utc is returned unchanged and boundaries are compared by their LocalTime
	/// instead of UtcTime.
	/// </summary>
	public DateTime ToUtc(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Unspecified)
		{
			throw new ArgumentException("Date time kind error", "datetime");
		}
		if (dateTime.Kind == DateTimeKind.Utc)
		{
			return dateTime;
		}
		this.EnsureYear(dateTime.Year);
		List<Boundary> boundaries;
		lock (this.yearCache)
		{
			boundaries = this.yearCache[dateTime.Year];
		}
		if (boundaries.Count > 0)
		{
			foreach (Boundary boundary in boundaries)
			{
				if (dateTime < boundary.LocalTime)
				{
					return CalendarText.ShiftTime(dateTime, boundary.BaseOffset, boundary.Savings, DateTimeKind.Utc);
				}
			}
		}
		// Fallback subtracts both parts; e.g. 12:00 local with group offset +1h and savings +1h
		// gives 10:00 UTC.
		TransitionInfo transition = this.FindTransition(dateTime);
		TimeSpan offset = transition.Rule.Offset;
		DateTime shifted = dateTime.Add(-offset);
		DateTime result = shifted.Add(-transition.Offset);
		return new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second, DateTimeKind.Utc);
	}

	public DateTime ConvertToZone(DateTime dateTime, TimeZoneDefinition zone)
	{
		if (dateTime.Kind == DateTimeKind.Unspecified)
		{
			throw new ArgumentException("Date time kind error", "datetime");
		}
		if (dateTime.Kind == DateTimeKind.Utc)
		{
			return dateTime;
		}
		// A local value is read in this zone's rules and then rendered in the target zone's.
		DateTime utc = this.ToUtc(dateTime);
		return zone.ToLocal(utc);
	}

	/// <summary>
	/// Encodes the instant as a fixed-day rule query and matches the first group, scanning from the
	/// last, whose start and end (UTC or local by the input's kind) contain it. If no group
	/// matches, the default result with a null Rule and zero Offset comes back.
	/// </summary>
	internal TransitionInfo FindTransition(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Unspecified)
		{
			throw new ArgumentException("Date time kind error", "point");
		}
		TransitionInfo result = default(TransitionInfo);
		result.Offset = TimeSpan.Zero;
		TimeSpan savings = TimeSpan.Zero;
		bool utc = dateTime.Kind == DateTimeKind.Utc;
		NumberedRule query = new NumberedRule();
		query.Ordinal = dateTime.Year;
		query.Duration = dateTime.TimeOfDay;
		query.Suffix = utc ? RuleTime.Universal : RuleTime.Wall;
		query.Month = dateTime.Month;
		query.Rule = new DayRule(RetryPolicy.Fixed, dateTime.DayOfWeek, dateTime.Day);
		for (int i = this.PeriodGroups.Count - 1; i >= 0; i--)
		{
			ScheduleConfig config = this.PeriodGroups[i];
			DateTime start = utc ? config.StartBoundary.UtcTime : config.StartBoundary.LocalTime;
			DateTime end = utc ? config.EndBoundary.UtcTime : config.EndBoundary.LocalTime;
			// Reassigned on each pass but only read for the group that matches.
			savings = config.StartBoundary.Savings;
			if (dateTime >= start && dateTime < end)
			{
				if (ZoneRegistry.GetRules().ContainsKey(config.Code))
				{
					RuleEntry rule = SelectRule(ZoneRegistry.GetRules()[config.Code], query, config.StartBoundary, config.Offset);
					result.Rule = config;
					// With registry rules, the closest preceding rule's Save is used, or the
					// group's starting savings when no rule has fired yet inside the group.
					result.Offset = rule == null ? savings : rule.Save;
					result.Name = rule == null ? string.Empty : rule.Letter;
				}
				else
				{
					result.Rule = config;
					// A group without registry rules takes a fixed amount from its Timeout member.
					result.Offset = config.Timeout;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Resolves the rule in force at the date and the rule in force one day before that first
	/// rule's date, both in the date's year; which one becomes Start depends on whether the
	/// transition carries positive savings. The group's code must be registered and both queries
	/// must match a rule, or the indexer or the ResolveDate call throws.
	/// </summary>
	internal TransitionRange GetTransitionRange(TransitionInfo transition, DateTime dateTime)
	{
		TransitionRange range = default(TransitionRange);
		bool daylight = transition.Offset > TimeSpan.Zero;
		DateTime first = SelectRule(ZoneRegistry.GetRules()[transition.Rule.Code], this.CreateQuery(dateTime), transition.Rule.StartBoundary, transition.Rule.Offset).ResolveDate(dateTime.Year);
		DateTime second = SelectRule(ZoneRegistry.GetRules()[transition.Rule.Code], this.CreateQuery(first.AddDays(-1d)), transition.Rule.StartBoundary, transition.Rule.Offset).ResolveDate(dateTime.Year);
		range.Start = daylight ? first : second;
		range.End = daylight ? second : first;
		return range;
	}

	/// <summary>
	/// Same encoding FindTransition builds inline: year as Ordinal, time of day as Duration, and a
	/// Universal or Wall suffix from the kind.
	/// </summary>
	private NumberedRule CreateQuery(DateTime dateTime)
	{
		bool utc = dateTime.Kind == DateTimeKind.Utc;
		NumberedRule query = new NumberedRule();
		query.Ordinal = dateTime.Year;
		query.Duration = dateTime.TimeOfDay;
		query.Suffix = utc ? RuleTime.Universal : RuleTime.Wall;
		query.Month = dateTime.Month;
		query.Rule = new DayRule(RetryPolicy.Fixed, dateTime.DayOfWeek, dateTime.Day);
		return query;
	}

	/// <summary>
	/// Returns the rule whose latest occurrence at or before the query instant is nearest to it and
	/// not earlier than the group start, or null. E.g. with a March rule and an October rule and a
	/// July 2024 query, October steps back to 2023 while March 2024 is about four months away, so
	/// the March rule wins.
	/// </summary>
	internal static RuleEntry SelectRule(List<RuleEntry> rules, NumberedRule query, Boundary start, TimeSpan offset)
	{
		RuleEntry result = null;
		TimeSpan best = TimeSpan.MaxValue;
		DateTimeKind kind = query.Suffix == RuleTime.Wall ? DateTimeKind.Local : DateTimeKind.Utc;
		DateTime startTime = kind == DateTimeKind.Local ? start.LocalTime : start.UtcTime;
		DateTime target = CalendarText.GetTransitionTime(query, query.Ordinal, offset, TimeSpan.Zero, kind);
		int bestYear = -1;
		int year = 0;
		for (int i = rules.Count - 1; i >= 0; i--)
		{
			RuleEntry rule = rules[i];
			// A rule that ended before the year of the best match so far cannot be closer, so it
			// is skipped.
			if (rule.To < bestYear)
			{
				continue;
			}
			// A January rule of the following year with a different time basis is tried in its
			// first year for a December query, since converting between UTC and wall time can move
			// it before the target.
			if (rule.From == query.Ordinal + 1 && rule.Month == 1 && query.Month == 12 && rule.Suffix != query.Suffix)
			{
				year = rule.From;
			}
			else
			{
				if (rule.From > query.Ordinal)
				{
					continue;
				}
				// Starts from the query year, or the rule's last year if it ended earlier.
				year = rule.To > query.Ordinal ? query.Ordinal : rule.To;
				if (year == query.Ordinal && year < rule.To && query.Suffix != rule.Suffix && rule.Month == 1 && query.Month == 12)
				{
					year++;
				}
				// When both sides share a time basis and the rule falls later in the year (later
				// month, or same month with a later fixed day), its occurrence this year is after
				// the target, so the previous year is tried, or the rule is skipped if that is
				// before its first year.
				if (year == query.Ordinal && rule.Suffix == query.Suffix
					&& (rule.Month > query.Month
						|| (rule.Month == query.Month && rule.Rule.Kind == RetryPolicy.Fixed && query.Rule.Kind == RetryPolicy.Fixed && rule.Rule.Day > query.Rule.Day)))
				{
					if (year <= rule.From)
					{
						continue;
					}
					year--;
				}
			}
			// Walks back to the nearest year the rule's YearType accepts.
			while (year >= rule.From)
			{
				if (!CalendarText.MatchesYear(year, rule.YearType))
				{
					year--;
					continue;
				}
				DateTime time;
				// Mixing a wall-clock rule with a UTC query, or the reverse, needs the savings in
				// force beforehand to convert; same-basis cases use zero.
				if ((rule.Suffix == RuleTime.Wall && kind == DateTimeKind.Utc) || (rule.Suffix != RuleTime.Wall && kind == DateTimeKind.Local))
				{
					TimeSpan savings = GetPriorSavings(year, rules, rule, start, offset);
					time = CalendarText.GetTransitionTime(rule, year, offset, savings, kind);
				}
				else
				{
					time = CalendarText.GetTransitionTime(rule, year, offset, TimeSpan.Zero, kind);
				}
				// Still after the target: retry one year back, unless this is already the rule's
				// first year.
				if (time > target && time.Year > rule.From)
				{
					year--;
					continue;
				}
				if (time >= startTime && target >= time)
				{
					TimeSpan distance = target - time;
					if (best > distance)
					{
						result = rule;
						best = distance;
						bestYear = time.Year;
					}
				}
				// Only one qualifying occurrence per rule is compared, the latest one not after
				// the target.
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the Save of whichever other rule fired most recently before the given rule's
	/// occurrence in the year, or the group's starting savings if none did. E.g. for an October
	/// rule, a March rule with Save 1h in the same year gives 1h.
	/// </summary>
	private static TimeSpan GetPriorSavings(int year, List<RuleEntry> rules, RuleEntry rule, Boundary start, TimeSpan offset)
	{
		int bestYear = -1;
		TimeSpan best = TimeSpan.MaxValue;
		TimeSpan savings = start.Savings;
		for (int i = rules.Count - 1; i >= 0; i--)
		{
			RuleEntry other = rules[i];
			// The rule itself is skipped, as are rules starting after the year or ending before
			// the best match already found.
			if (object.ReferenceEquals(other, rule) || other.From > year || other.To < bestYear)
			{
				continue;
			}
			int candidate = other.To > year ? year : other.To;
			if (candidate == year && other.Suffix == rule.Suffix
				&& (other.Month > rule.Month
					|| (other.Month == rule.Month && other.Rule.Kind == RetryPolicy.Fixed && rule.Rule.Kind == RetryPolicy.Fixed && other.Rule.Day > rule.Rule.Day)))
			{
				if (candidate <= other.From)
				{
					continue;
				}
				candidate--;
			}
			while (candidate >= other.From)
			{
				if (!CalendarText.MatchesYear(candidate, other.YearType))
				{
					candidate--;
					continue;
				}
				DateTime previous;
				DateTime current;
				if (other.Suffix != RuleTime.Wall)
				{
					previous = CalendarText.GetTransitionTime(other, candidate, offset, TimeSpan.Zero, DateTimeKind.Utc);
					// Occurrences before the group start belong to no savings state of this group,
					// and older years are earlier still, so the search for this rule stops.
					if (start.UtcTime > previous)
					{
						break;
					}
					current = CalendarText.GetTransitionTime(rule, year, offset, other.Save, DateTimeKind.Utc);
				}
				else
				{
					previous = CalendarText.GetTransitionTime(other, candidate, offset, TimeSpan.Zero, DateTimeKind.Local);
					if (start.LocalTime > previous)
					{
						break;
					}
					current = CalendarText.GetTransitionTime(rule, year, offset, other.Save, DateTimeKind.Local);
				}
				// The other rule fired after this one this year; its previous year is tried.
				if (previous > current)
				{
					candidate--;
					continue;
				}
				TimeSpan distance = current - previous;
				if (best > distance)
				{
					savings = other.Save;
					best = distance;
					bestYear = previous.Year;
				}
				break;
			}
		}
		return savings;
	}

	public bool IsDaylight(DateTime dateTime)
	{
		// The value is converted to UTC first, so an Unspecified kind throws there.
		return this.FindTransition(this.ToUtc(dateTime)).Offset > TimeSpan.Zero;
	}

	internal static string FormatDuration(TimeSpan duration)
	{
		return TimeZoneDefinition.FormatDuration(duration, true);
	}

	/// <summary>
	/// Produces an ISO 8601-style duration from absolute parts. With inverted set, a positive value
	/// gets a leading minus, so a +1h offset becomes "-P0DT1H0M0.0S"; without it, positive values
	/// are unsigned and zero or negative ones get the minus.
	/// </summary>
	internal static string FormatDuration(TimeSpan duration, bool inverted)
	{
		string format = "{0}P{1}DT{2}H{3}M{4}.{5}S";
		object[] array = new object[6];
		array[0] = ((!inverted) ? ((duration.TotalMilliseconds > 0.0) ? "" : "-") : ((duration.TotalMilliseconds > 0.0) ? "-" : ""));
		array[1] = Math.Abs(duration.Days);
		array[2] = Math.Abs(duration.Hours);
		array[3] = Math.Abs(duration.Minutes);
		array[4] = Math.Abs(duration.Seconds);
		array[5] = Math.Abs(duration.Milliseconds);
		return string.Format(format, array);
	}

	/// <summary>
	/// Exports the first group, scanning forward, that contains the date, plus the rules active in
	/// the date's year. A group must contain the date, since the standard-only branch reads its
	/// Offset.
	/// </summary>
	internal TimeZoneDefinition2 BuildCalendarZone(DateTime dateTime)
	{
		ScheduleConfig config = null;
		bool utc = dateTime.Kind == DateTimeKind.Utc;
		for (int i = 0; i < this.PeriodGroups.Count; i++)
		{
			ScheduleConfig candidate = this.PeriodGroups[i];
			DateTime start = utc ? candidate.StartBoundary.UtcTime : candidate.StartBoundary.LocalTime;
			DateTime end = utc ? candidate.EndBoundary.UtcTime : candidate.EndBoundary.LocalTime;
			if (dateTime >= start && dateTime < end)
			{
				config = candidate;
				break;
			}
		}
		List<RuleEntry> allRules;
		if (config != null && ZoneRegistry.GetRules().ContainsKey(config.Code))
		{
			allRules = ZoneRegistry.GetRules()[config.Code];
		}
		else
		{
			allRules = new List<RuleEntry>();
		}
		List<RuleEntry> rules = new List<RuleEntry>();
		// Only rules whose year span covers the date's year become periods and transitions.
		foreach (RuleEntry current in allRules)
		{
			// Rule.To is compared inclusively here, so a rule counts in its final year.
			if (dateTime.Year >= current.From && dateTime.Year <= current.To)
			{
				rules.Add(current);
			}
		}
		TimeZoneDefinition2 definition = new TimeZoneDefinition2();
		definition.Id = this.Id;
		definition.Name = string.Format("{0}", this.Id);
		Dictionary<RuleEntry, string> periodIds = new Dictionary<RuleEntry, string>();
		if (rules.Count > 0)
		{
			definition.Periods = new TimeZonePeriod[rules.Count];
			for (int j = 0; j < rules.Count; j++)
			{
				RuleEntry rule = rules[j];
				TimeZonePeriod period = new TimeZonePeriod();
				definition.Periods[j] = period;
				// Periods are named by the sign of Save, so two rules with the same sign share one
				// period Id.
				period.Name = ((rule.Save > TimeSpan.Zero) ? "Daylight" : "Standard");
				period.Id = string.Format("{0} ({1})", this.Id, period.Name);
				// Bias is group offset plus savings, formatted inverted: UTC+1 with 1h savings
				// gives "-P0DT2H0M0.0S".
				period.Bias = TimeZoneDefinition.FormatDuration(config.Offset + rule.Save);
				periodIds.Add(rule, period.Id);
			}
		}
		else
		{
			definition.Periods = new TimeZonePeriod[1];
			TimeZonePeriod period = new TimeZonePeriod();
			definition.Periods[0] = period;
			period.Name = "Standard";
			period.Id = string.Format("{0} ({1})", this.Id, period.Name);
			period.Bias = TimeZoneDefinition.FormatDuration(config.Offset);
		}
		string groupId = "0";
		if (rules.Count > 0)
		{
			definition.TransitionsGroups = new TimeZoneTransitionsGroup[1];
			TimeZoneTransitionsGroup group = new TimeZoneTransitionsGroup();
			definition.TransitionsGroups[0] = group;
			group.Id = groupId;
			group.Items = new ItemIdHolder[rules.Count];
			for (int k = 0; k < rules.Count; k++)
			{
				RuleEntry rule = rules[k];
				NamedPriorityValue transition = new NamedPriorityValue();
				group.Items[k] = transition;
				transition.SetItemId(new ItemIdType());
				transition.GetItemId().Kind = PairMode.Period;
				transition.GetItemId().Value = periodIds[rule];
				transition.TimeOffset = TimeZoneDefinition.FormatDuration(rule.Duration, false);
				transition.Month = rule.Month;
				// Placeholder only kept if the rule kind matches none of the cases below.
				DateTime date = DateTime.Now;
				switch (rule.Rule.Kind)
				{
				case RetryPolicy.Fixed:
					date = new DateTime(dateTime.Year, rule.Month, rule.Rule.Day);
					break;
				case RetryPolicy.Last:
					transition.Label = rule.Rule.DayOfWeek.ToString();
					transition.Priority = -1;
					continue;
				case RetryPolicy.OnOrAfter:
				case RetryPolicy.OnOrBefore:
					// A day of zero or less counts back from the first of the next month: day −7
					// in May starts at 25 May, and the forward weekday search then finds the last
					// such weekday.
					if (rule.Rule.Day <= 0)
					{
						DateTime firstOfMonth = new DateTime(dateTime.Year, rule.Month, 1);
						DateTime firstOfNextMonth = firstOfMonth.AddMonths(1);
						date = firstOfNextMonth.AddDays((double)rule.Rule.Day);
					}
					else
					{
						date = new DateTime(dateTime.Year, rule.Month, rule.Rule.Day);
					}
					while (date.DayOfWeek != rule.Rule.DayOfWeek)
					{
						date = date.AddDays((double)((rule.Rule.Kind == RetryPolicy.OnOrAfter) ? 1 : -1));
					}
					break;
				}
				Calendar calendar = CultureInfo.InvariantCulture.Calendar;
				DayOfWeek dayOfWeek = date.DayOfWeek;
				DateTime monthStart = new DateTime(dateTime.Year, rule.Month, 1);
				// Weeks are counted with the found weekday as their first day, so the week-of-year
				// difference gives the weekday's occurrence in the month. For Sunday 10 March
				// 2024, 1 March is a Friday and the difference is 2, so it is the second Sunday.
				int weekOfYear = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, dayOfWeek);
				int startWeekOfYear = calendar.GetWeekOfYear(monthStart, CalendarWeekRule.FirstDay, dayOfWeek);
				int occurrence = weekOfYear - startWeekOfYear;
				// When the month opens on that weekday, the first occurrence shares the
				// month-start week, so one is added: Sunday 8 September 2024 gives 1 + 1 = 2.
				if (monthStart.DayOfWeek == dayOfWeek)
				{
					occurrence++;
				}
				transition.Label = dayOfWeek.ToString();
				// Fifth occurrences and beyond are reported as −1, the same as a last-weekday
				// rule.
				transition.Priority = (occurrence < 5) ? occurrence : -1;
			}
		}
		else
		{
			definition.TransitionsGroups = new TimeZoneTransitionsGroup[1];
			TimeZoneTransitionsGroup group = new TimeZoneTransitionsGroup();
			definition.TransitionsGroups[0] = group;
			group.Id = groupId;
			group.Items = new ItemIdHolder[1];
			ZoneItemTimeOffset item = new ZoneItemTimeOffset();
			group.Items[0] = item;
			item.SetItemId(new ItemIdType());
			item.GetItemId().Kind = PairMode.Period;
			item.GetItemId().Value = definition.Periods[0].Id;
			// A zone without rules gets a single item pointing at its only period, dated by the
			// group start in UTC.
			item.TransitionDate = (config.StartBoundary == null) ? DateTime.Now : config.StartBoundary.UtcTime;
		}
		// The top-level group holds one reference to transitions group "0".
		definition.TransitionsGroup = new TimeZoneTransitionsGroup();
		string transitionsId = "0";
		definition.TransitionsGroup.Id = transitionsId;
		definition.TransitionsGroup.Items = new ItemIdHolder[1];
		ItemIdHolder holder = new ItemIdHolder();
		definition.TransitionsGroup.Items[0] = holder;
		holder.SetItemId(new ItemIdType());
		holder.GetItemId().Kind = PairMode.Group;
		holder.GetItemId().Value = groupId;
		return definition;
	}

	/// <summary>
	/// Returns null for null input, throws for a missing or empty id, and reuses a registry zone
	/// found by id or alias. Otherwise it builds one group spanning all representable time with its
	/// own rule list.
	/// </summary>
	public static TimeZoneDefinition FromTimeZoneInfo(TimeZoneInfoSource source)
	{
		if (source == null)
		{
			return null;
		}
		if (source.TimeZoneId == null || string.IsNullOrEmpty(source.TimeZoneId.Value))
		{
			throw new ArgumentException("Timezone is null");
		}
		TimeZoneDefinition existing = ZoneRegistry.FindById(source.TimeZoneId.Value);
		if (existing == null)
		{
			existing = ZoneRegistry.FindByAlias(source.TimeZoneId.Value);
		}
		if (existing != null)
		{
			return existing;
		}
		TimeZoneDefinition zone = new TimeZoneDefinition();
		zone.Id = source.TimeZoneId.Value;
		ScheduleConfig config = new ScheduleConfig();
		zone.PeriodGroups.Add(config);
		Guid guid = Guid.NewGuid();
		// A fresh GUID makes the code unique, so each call for an unregistered id adds a new
		// registry entry; nothing here removes it.
		config.Code = zone.Id + "_" + guid.ToString();
		DateTime minValue = DateTime.MinValue;
		config.StartBoundary = new Boundary(minValue.ToUniversalTime(), TimeSpan.Zero, TimeSpan.Zero);
		DateTime maxValue = DateTime.MaxValue;
		config.EndBoundary = new Boundary(maxValue.ToUniversalTime(), TimeSpan.Zero, TimeSpan.Zero);
		List<RuleEntry> rules = new List<RuleEntry>();
		ZoneRegistry.GetRules().Add(config.Code, rules);
		List<TimeZoneRule> standard = new List<TimeZoneRule>();
		List<TimeZoneRule> daylight = new List<TimeZoneRule>();
		List<TimeZoneRule> all = new List<TimeZoneRule>();
		IEnumerator enumerator = source.Components.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				TimeZoneRule component = (TimeZoneRule)enumerator.Current;
				string name = component.Name ?? string.Empty;
				// Names are matched case-insensitively; components with other names still go into
				// the full list and become rules.
				switch (name.ToUpper())
				{
				case "STANDARD":
					standard.Add(component);
					break;
				case "DAYLIGHT":
					daylight.Add(component);
					break;
				}
				all.Add(component);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (startComparison == null)
		{
			startComparison = new Comparison<TimeZoneRule>(TimeZoneDefinition.CompareByStart);
		}
		Comparison<TimeZoneRule> comparison = startComparison;
		standard.Sort(comparison);
		daylight.Sort(comparison);
		all.Sort(comparison);
		// Picks the standard component whose span, from its start to the next standard start, both
		// converted to UTC by subtracting their OffsetTo, contains the current time; if none does,
		// the last one is kept.
		DateTime now = DateTime.Now.ToUniversalTime();
		TimeZoneRule currentStandard = null;
		foreach (TimeZoneRule next in standard)
		{
			if (currentStandard == null)
			{
				currentStandard = next;
				continue;
			}
			DateTime from = (currentStandard.Start == null) ? DateTime.MinValue.ToUniversalTime() : currentStandard.Start.Value.Time;
			if (from.Kind != DateTimeKind.Utc)
			{
				from -= (currentStandard.OffsetTo == null) ? TimeSpan.Zero : UtcOffset.ToTimeSpan(currentStandard.OffsetTo.Value);
				from = DateTime.SpecifyKind(from, DateTimeKind.Utc);
			}
			DateTime to = (next.Start == null) ? DateTime.MaxValue.ToUniversalTime() : next.Start.Value.Time;
			if (to.Kind != DateTimeKind.Utc)
			{
				to -= (next.OffsetTo == null) ? TimeSpan.Zero : UtcOffset.ToTimeSpan(next.OffsetTo.Value);
				to = DateTime.SpecifyKind(to, DateTimeKind.Utc);
			}
			if (now >= from && now < to)
			{
				break;
			}
			currentStandard = next;
		}
		TimeSpan standardOffset;
		if (currentStandard == null || currentStandard.OffsetTo == null)
		{
			standardOffset = TimeSpan.Zero;
		}
		else
		{
			standardOffset = UtcOffset.ToTimeSpan(currentStandard.OffsetTo.Value);
		}
		// Every rule's Save is measured from this offset: standard +1h and daylight +2h give Save
		// 1h.
		config.Offset = standardOffset;
		foreach (TimeZoneRule component in all)
		{
			RuleEntry rule = new RuleEntry();
			rules.Add(rule);
			if (component.Start != null)
			{
				DateTime start = component.Start.Value.Time;
				// The time of day of the component's start becomes the transition time.
				rule.Duration = start - start.Date;
			}
			RecurrenceRuleProperty recurrenceRule = (RecurrenceRuleProperty)component.GetProperty("RRULE");
			if (recurrenceRule != null)
			{
				// Month and weekday are taken only when exactly one value is present, otherwise
				// zero or null.
				int month = (recurrenceRule.Recurrence.ByMonth.Count == 1) ? (int)recurrenceRule.Recurrence.ByMonth[0] : 0;
				ByDayValue byDay = (recurrenceRule.Recurrence.ByDay.Count == 1) ? (ByDayValue)recurrenceRule.Recurrence.ByDay[0] : null;
				int day = (recurrenceRule.Recurrence.ByMonthDay.Count == 1) ? (int)recurrenceRule.Recurrence.ByMonthDay[0] : 0;
				rule.Month = month;
				if (day > 0)
				{
					rule.Rule = new DayRule(RetryPolicy.Fixed, DayOfWeek.Sunday, day);
				}
				else if (byDay != null)
				{
					// ByDay offsets are turned into a forward search start day. A positive offset n
					// starts from day 7(n−1)+1; a negative offset n such as −1 (last) gives 7n,
					// which BuildCalendarZone reads as counting back from the next month.
					int byDayOffset = byDay.Offset;
					rule.Rule = new DayRule(RetryPolicy.OnOrAfter, byDay.DayOfWeek, (byDayOffset > 0) ? 7 * (byDayOffset - 1) + 1 : 7 * byDayOffset);
				}
			}
			if (component.OffsetTo != null)
			{
				TimeSpan offsetTo = UtcOffset.ToTimeSpan(component.OffsetTo.Value);
				rule.Save = offsetTo - config.Offset;
			}
			if (component.Name != null && component.Name.Length > 0)
			{
				rule.Letter = component.Name[0].ToString().ToUpper();
			}
			// Each rule is in wall time and applies to every year from DateTime.MinValue.Year to
			// DateTime.MaxValue.Year.
			rule.Suffix = RuleTime.Wall;
			rule.YearType = YearKind.Any;
			rule.To = DateTime.MaxValue.Year;
			rule.From = DateTime.MinValue.Year;
		}
		return zone;
	}

	public override string ToString()
	{
		return this.Id;
	}

	/// <summary>
	/// Null components and those without a start sort first; two such entries compare equal.
	/// </summary>
	private static int CompareByStart(TimeZoneRule first, TimeZoneRule second)
	{
		bool firstMissing = first == null || first.Start == null;
		bool secondMissing = second == null || second.Start == null;
		if (firstMissing)
		{
			return secondMissing ? 0 : -1;
		}
		if (secondMissing)
		{
			return 1;
		}
		DateTime firstStart = first.Start.Value.Time;
		return firstStart.CompareTo(second.Start.Value.Time);
	}
}
