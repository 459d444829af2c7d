/*
 * Decides whether a keyed piece of content is shown now, and for how long, from a block of rule
 * text. LoadData turns each line into one rule object for each constraint name the line contains
 * (Period, Day, Time, ConditionClear). It caches the resulting array under the key in one shared
 * instance. IsActivated reads the clock once and requires every rule for the key to pass.
 * GetRemainTime returns the shortest time any rule has left. A key must be loaded, through
 * LoadData or the overload that takes data, before the two-argument IsActivated is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ExposureRule
{
	/// <summary>
	/// Created on the first read of Instance; Instance_noneCreate returns it without creating it,
	/// so that property yields null until then.
	/// </summary>
	private static ExposureRule m_instance = null;
	/// <summary>
	/// Maps each key to its parsed rules; an empty array means the key has no rules and is always
	/// active.
	/// </summary>
	private Dictionary<string, RuleData[]> m_dicRules = new Dictionary<string, RuleData[]>();
	
	public static ExposureRule Instance
	{
		get {
			if ( m_instance == null )
				m_instance = new ExposureRule();
			return m_instance;
		}
	}
	public static ExposureRule Instance_noneCreate
	{
		get {
			return m_instance;
		}
	}

	/// <summary>
	/// Drops every cached key, so the next LoadData or three-argument IsActivated parses its text
	/// again.
	/// </summary>
	public void Clear()
	{
		m_dicRules.Clear();
	}

	/// <summary>
	/// The first text loaded for a key wins: later calls with the same key are ignored until Clear,
	/// even if the data differs.
	/// </summary>
	public void LoadData( string key, string data )
	{
		if ( m_dicRules.ContainsKey(key) ) return;

		List<RuleData> list = new List<RuleData>();
		ParseData( data, list );
		m_dicRules.Add( key, list.ToArray() );
	}

	private void ParseData( string data, List<RuleData> listResult )
	{
		// Null, empty or "." produce no rules, which IsActivated treats as always active.
		if ( string.IsNullOrEmpty(data) || data == "." ) return;

		// Normalising CRLF first keeps a trailing carriage return out of each line's value before
		// it is parsed.
		data = data.Replace( "\r\n", "\n" );
		string[] arrData = data.Split( '\n' );
		if ( arrData.Length == 0 ) return;

		for ( int i=0 ; i < arrData.Length ; ++i )
		{
			string attrData = arrData[i];
			// Each line is tested against every constraint name by substring, so a line naming two
			// constraints yields two rules built from the same value.
			for ( int k=0 ; k < (int)ExposureContraint.Max ; ++k )
			{
                ExposureContraint type = (ExposureContraint)k;
                if (!attrData.Contains(type.ToString())) continue;

                // The value is everything after the first '='; a line without '=' keeps its whole
                // text, because IndexOf returns -1 and Remove(0, 0) removes nothing.
                string tempdata = attrData.Remove( 0, attrData.IndexOf("=")+1 );
                RuleData parserData = null;
                switch ( type )
                {
                    case ExposureContraint.Period: 			parserData = PeriodRuleData.GetEmpty( tempdata ); break;
                    case ExposureContraint.Day: 			parserData = DayRuleData.GetEmpty( tempdata ); break;
                    case ExposureContraint.Time: 			parserData = TimeRuleData.GetEmpty( tempdata ); break;
                    case ExposureContraint.ConditionClear:  parserData = ConditionClearRuleData.GetEmpty( tempdata ); break;
                }
                // A null from a parser means the value did not parse; that rule is dropped and the
                // key's other rules still apply.
                if ( parserData != null ) listResult.Add( parserData );
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException if the key was never loaded. One clock reading is shared so all
	/// rules judge the same instant, and the first failing rule ends the check.
	/// </summary>
	public bool IsActivated( string key, bool use_utc )
	{
		DateTime curr_time = use_utc ? DateTime.UtcNow : DateTime.Now;
		int count = m_dicRules[key].Length;

		for ( int i=0 ; i < count ; ++i )
		{
			bool activation = m_dicRules[key][i].IsActivated( curr_time, key );
            if (activation == false)
            {
                return false;
            }
		}
		return true;
	}

	/// <summary>
	/// Parses the data only on the key's first use; afterwards the data argument is ignored.
	/// </summary>
	public bool IsActivated( string key, string data, bool use_utc )
    {
        if (!m_dicRules.ContainsKey(key))
        {
            LoadData( key, data );
        }
		return IsActivated( key, use_utc );
	}

	/// <summary>
	/// Returns a zero span for a null key, an unloaded key or a key that is not active now.
	/// </summary>
	public TimeSpan GetRemainTime( string key, bool use_utc )
	{
		if ( key == null )return new TimeSpan();
		if ( !m_dicRules.ContainsKey(key) ) return new TimeSpan();
		if ( !IsActivated(key,use_utc) ) return new TimeSpan();

		DateTime curr_time = use_utc ? DateTime.UtcNow : DateTime.Now;
		// A zero minTime counts as not yet set, so a rule reporting zero is replaced by the next
		// rule's value; for rules reporting 5 h and 2 h the result is 2 h.
		TimeSpan minTime = new TimeSpan();
		int count = m_dicRules[key].Length;

		for ( int i=0 ; i < count ; ++i )
		{
			TimeSpan _remaintime = m_dicRules[key][i].GetRemainTime( curr_time, key );
			if ( minTime == new TimeSpan() ) minTime = _remaintime;
			else if ( _remaintime.TotalSeconds < minTime.TotalSeconds ) minTime = _remaintime;
		}
		return minTime;
	}

    enum ExposureContraint
    {
        Period = 0,
        Day,
        Time,
        ConditionClear,
        Max,
    }

    /// <summary>
    /// Base rule that never blocks and reports no remaining time. isRangeType is set by each parser
    /// to choose between the start~end form and the comma-list form.
    /// </summary>
    class RuleData
    {
        protected bool isRangeType = false;

        public RuleData()
        {
        }

        public virtual bool IsActivated( DateTime curr_time, string arg )
        {
            return true;
        }
        public virtual TimeSpan GetRemainTime( DateTime curr_time, string arg )
        {
            return new TimeSpan();
        }
    }
	/// <summary>
	/// Calendar-date rule: either an inclusive range of dates or a list of single dates.
	/// </summary>
	class PeriodRuleData : RuleData
	{
		List<DateTime> listTime = new List<DateTime>();

		public PeriodRuleData() : base() {}
		public override TimeSpan GetRemainTime( DateTime curr_time, string arg )
		{
			// The range form lasts until midnight after the end date: with the end on the 12th and
			// now the 12th at 18:00, 6 hours remain.
			if ( isRangeType==true ) return listTime[1].AddDays(1) - curr_time;
			else
			{
				// Truncates to midnight by printing and re-parsing the short date in the current
				// culture.
				DateTime _curr_time = DateTime.Parse( curr_time.ToString("d") );
				DateTime pivot = listTime.Find( (r)=>{ return (r - _curr_time).TotalDays == 0; } );
				// Walks forward a day at a time through consecutive listed dates and stops on the
				// first unlisted one. With the 10th, 11th and 12th listed and now the 10th at
				// 20:00, pivot ends at midnight of the 13th, leaving 2 days 4 hours.
				while ( true )
				{
					DateTime _temp = pivot.AddDays( 1 );
					if ( listTime.Exists( (r)=>{ return (r - _temp).TotalDays == 0; } ) == false ) { pivot = _temp; break;}
					else pivot = _temp;
				}
				return pivot - curr_time;
			}
		}
		public override bool IsActivated( DateTime curr_time, string arg )
		{
			// The range form is inclusive at both ends; the list form needs an entry exactly equal
			// to today's midnight.
			DateTime _curr_time = DateTime.Parse( curr_time.ToString("d") );
			if ( isRangeType==true )
			{
				if ( (_curr_time - listTime[0]).TotalDays < 0 ) return false;
				if ( (listTime[1] - _curr_time).TotalDays < 0 ) return false;
			}
			else
			{
				bool same = false;
				for ( int i=0, iCount=listTime.Count ; i < iCount ; ++i )
				{
					if ( (listTime[i] - _curr_time).TotalDays == 0 ) { same=true; break; }
				}
				if ( same==false ) return false;
			}
			return true;
		}
		public static PeriodRuleData GetEmpty( string data )
		{
			PeriodRuleData parser = new PeriodRuleData();
			// "a~b" builds a range and must split into exactly two parseable dates; otherwise the
			// value is a comma list, and any unparseable entry discards the whole rule.
			if ( data.Contains("~") )
			{
				parser.isRangeType = true;
				string[] tempArr = data.Split( '~' );
				if ( tempArr.Length != 2 ) return null;

				DateTime date_1;
				if ( DateTime.TryParse( tempArr[0], out date_1 ) == false ) return null;
				
				DateTime date_2;
				if ( DateTime.TryParse( tempArr[1], out date_2 ) == false ) return null;

				parser.listTime.Add( date_1 );
				parser.listTime.Add( date_2 );
			}
			else
			{
				parser.isRangeType = false;
				string[] tempArr = data.Split( ',' );
				for ( int i=0, iCount=tempArr.Length ; i < iCount ; ++i )
				{
					DateTime date_1;
					if ( DateTime.TryParse( tempArr[i], out date_1 ) == false ) return null;
					parser.listTime.Add( date_1 );
				}
			}
			return parser;
		}
	}
	
	/// <summary>
	/// Weekday rule on DayOfWeek numbers, Sunday = 0 to Saturday = 6, either as a range that may
	/// wrap past Saturday or as a list.
	/// </summary>
	class DayRuleData : RuleData
	{
		List<int> listDay = new List<int>();

		public DayRuleData() : base() {}
		public override TimeSpan GetRemainTime( DateTime curr_time, string arg )
		{
			int day = (int)curr_time.DayOfWeek;
			if ( isRangeType )
			{
				// For a range that does not wrap, e.g. Monday(1)~Friday(5) on Wednesday(3) at
				// 15:00, dif = 5-3+1 = 3, so the end is Saturday's midnight and 2 days 9 hours
				// remain.
				int _day2 = listDay[0] > listDay[1] ? listDay[1]+7 : listDay[1];
				if ( listDay[0] > listDay[1] && day < listDay[0] ) day += 7;
				int dif = _day2 - day + 1;		// ex(토~월) -> 6~8 -> 8-6 = 2일남음 -> +1 = 남은 날짜는 2-3일 가능
				DateTime temp = DateTime.Parse( curr_time.ToString("d") );
				// End is midnight after the range's last day; on Sunday(0) in a Saturday~Monday
				// range the weekday is shifted to 7 too, so this uses 8-7+1=2 days.
				DateTime end = temp.AddDays( dif );
				return end - curr_time;
			}
			else
			{
				// The list form starts at today's midnight and stops at the midnight that begins
				// the first unlisted day: with Monday and Tuesday listed, on Monday at 10:00 it
				// reaches Wednesday's midnight, 1 day 14 hours away.
				DateTime pivot = DateTime.Parse( curr_time.ToString("d") );
				for ( int n=0 ; n < 7 ; ++n )
				{
					DateTime _temp = pivot.AddDays( 1 );
					// Skips forward through consecutive listed weekdays; if all seven are listed
					// this stops a week on.
					if ( listDay.Exists( (r)=>{ return r==(int)_temp.DayOfWeek; } ) == false ) { pivot=_temp; break; }
					else pivot = _temp;
				}
				return pivot - curr_time;
			}
		}
		public override bool IsActivated( DateTime curr_time, string arg )
		{
			int day = (int)curr_time.DayOfWeek;
			if ( isRangeType )
			{
				// A start later than the end wraps the week: Saturday~Monday is inactive only from
				// Tuesday to Friday, the days strictly between the end and the start.
				if ( listDay[0] > listDay[1] )
				{
					if ( day<listDay[0] && day>listDay[1] ) return false;
				}
				else
				{
					if ( day<listDay[0] || day>listDay[1] ) return false;
				}
			}
			else
			{
				if ( listDay.Contains(day) == false ) return false;
			}
			return true;
		}

		public static DayRuleData GetEmpty( string data )
		{
			DayRuleData parser = new DayRuleData();
			if ( data.Contains("~") )
			{
				parser.isRangeType = true;
				string[] tempArr = data.Split( '~' );
				if ( tempArr.Length != 2 ) return null;

				for ( int i=0 ; i<=6 ; ++i )
				{
					string dayStr_1 = ((DayOfWeek)i).ToString();
					// Each side is matched by substring against English DayOfWeek names, so "Mon"
					// or "Monday" work; an unmatched side fails the rule.
					if ( dayStr_1.Contains(tempArr[0]) ) { parser.listDay.Add(i); break; }
				}
				for ( int i=0 ; i<=6 ; ++i )
				{
					string dayStr_2 = ((DayOfWeek)i).ToString();
					if ( dayStr_2.Contains(tempArr[1]) ) { parser.listDay.Add(i); break; }
				}
				if ( parser.listDay.Count != 2 ) return null;
			}
			else
			{
				parser.isRangeType = false;
				string[] tempArr = data.Split( ',' );
				for ( int i=0, iCount=tempArr.Length ; i < iCount ; ++i )
				{
					for ( int j=0 ; j<=6 ; ++j )
					{
						string dayStr = ((DayOfWeek)j).ToString();
						// The first name, counted from Sunday, that contains the token wins, so
						// "T" gives Tuesday and "Th" Thursday. Unlike the range form, an unmatched
						// token is skipped, which can leave the list empty so the rule never
						// activates.
						if ( dayStr.Contains(tempArr[i]) ) { parser.listDay.Add(j); break; }
					}
				}
			}
			return parser;
		}
	}
	
	/// <summary>
	/// Time-of-day rule: an inclusive start~end range within one day, or a list of hours.
	/// </summary>
	class TimeRuleData : RuleData
	{
		List<DateTime> listTime = new List<DateTime>();

		public TimeRuleData() : base() {}
		public override TimeSpan GetRemainTime( DateTime curr_time, string arg )
		{
			// Time of day is put onto the date the rule was parsed on, so both sides of the
			// subtraction share a date on any later day.
			DateTime _curr_time = listTime[0].Date + curr_time.TimeOfDay;
			// The range form counts down to the end time: 09:00~18:00 at 17:15 leaves 45 minutes.
			if ( isRangeType ) return listTime[1] - _curr_time;
			else
			{
				// The list form matches by hour only and keeps the found entry's minutes: with
				// 10:00 and 11:00 listed and now 10:20, it walks to 12:00 and leaves 1 hour 40
				// minutes.
				DateTime pivot = listTime.Find( (r)=>{ return r.Hour==_curr_time.Hour; } );
				// With all 24 hours listed it stops a day on.
				for ( int n=0 ; n < 24 ; ++n )
				{
					DateTime _temp = pivot.AddHours( 1 );
					if ( listTime.Exists( (r)=>{ return r.Hour==_temp.Hour; } ) == false ) { pivot = _temp; break; }
					else pivot = _temp;
				}
				return pivot - _curr_time;
			}
		}
		public override bool IsActivated( DateTime curr_time, string arg )
		{
			DateTime _curr_time = listTime[0].Date + curr_time.TimeOfDay;
			if ( isRangeType )
			{
				// Both bounds are checked on the same date, so the start must not be later than
				// the end for any time to pass.
				if ( (listTime[1] - _curr_time).TotalHours < 0 ) return false;
				if ( (_curr_time - listTime[0]).TotalHours < 0 ) return false;
			}
			else
			{
				bool same = false;
				for ( int i=0, iCount=listTime.Count ; i < iCount ; ++i )
				{
					// Any listed entry in the current hour activates the rule, so "10:30" counts
					// for all of 10:00 to 10:59.
					if ( (listTime[i].Hour-_curr_time.Hour) == 0 ) { same=true; break; }
				}
				if ( same==false ) return false;
			}
			return true;
		}
		public static TimeRuleData GetEmpty( string data )
		{
			TimeRuleData parser = new TimeRuleData();
			// Same two forms as the period parser, with time strings; any value that fails to
			// parse discards the rule.
			if ( data.Contains("~") )
			{
				parser.isRangeType = true;
				string[] tempArr = data.Split( '~' );
				if ( tempArr.Length != 2 ) return null;

				DateTime date_1;
				if ( DateTime.TryParse( tempArr[0], out date_1 ) == false ) return null;

				DateTime date_2;
				if ( DateTime.TryParse( tempArr[1], out date_2 ) == false ) return null;

				parser.listTime.Add( date_1 );
				parser.listTime.Add( date_2 );
			}
			else
			{
				parser.isRangeType = false;
				string[] tempArr = data.Split( ',' );
				for ( int i=0, iCount=tempArr.Length ; i < iCount ; ++i )
				{
					DateTime date_1;
					if ( DateTime.TryParse( tempArr[i], out date_1 ) == false ) return null;
					parser.listTime.Add( date_1 );
				}
			}
			return parser;
		}
	}

    /// <summary>
    /// Active while the schedule named by the key has not been open longer than m_ts. The schedule
    /// index is the key's last '_'-separated segment: key "deal_3" reads schedule 3.
    /// </summary>
    class ConditionClearRuleData : RuleData
    {
        TimeSpan m_ts = new TimeSpan();

        public ConditionClearRuleData() : base() { }
        public override TimeSpan GetRemainTime(DateTime curr_time, string arg)
        {
            string[] tempArr = arg.Split('_');
            int targetIndex = 0;
            if (int.TryParse( tempArr[tempArr.Length-1], out targetIndex))
            {
                NetworkCommon.HotdealScedule sdl = Singleton<UserManager>.Instance.GetHotdealSchedule(targetIndex);
                if (sdl != null)
                {
                    // Remaining time is createDateTime + m_ts - now, computed in ticks.
                    return new TimeSpan(this.m_ts.Ticks + sdl.createDateTime.Ticks - curr_time.Ticks);
                }
            }
            return new TimeSpan();
        }
        public override bool IsActivated(DateTime curr_time, string arg)
        {
            string[] tempArr = arg.Split('_');
            int targetIndex = 0;
            if (int.TryParse(tempArr[tempArr.Length - 1], out targetIndex))
            {
                NetworkCommon.HotdealScedule sdl = Singleton<UserManager>.Instance.GetHotdealSchedule(targetIndex);
                // A key without a numeric last segment, or one whose schedule is not found, is
                // inactive.
                if ( sdl==null ) return false;
                if ( (sdl.createDateTime.Ticks + this.m_ts.Ticks) >= curr_time.Ticks)
                {
                    return true;
                }
            }
            return false;
        }
        public static ConditionClearRuleData GetEmpty(string data)
        {
            ConditionClearRuleData parser = new ConditionClearRuleData();
            // The duration comes from StringToTimeSpan; this parser never returns null.
            parser.m_ts = NetworkCommon.StaticUtil.StringToTimeSpan(data);

            return parser;
        }
    }
}
