using System;
using System.Collections.Generic;

namespace TalriTia {
	/// <summary>
	/// Class for storing day-month data
	/// </summary>
	public class MonthDayKey {
		/// <summary>
		/// The key keeps only day and month, so the same key matches that date in any year.
		/// </summary>
		private int _Day;
		private int _Month;

		/// <summary>
		/// Gets the day of the month
		/// </summary>
		public int Day { get { return _Day; } }

		/// <summary>
		/// Gets the month of the year
		/// </summary>
		public int Month { get { return _Month; } }

		/// <summary>
		/// Constructs a new class MonthDayKey
		/// </summary>
		/// <param name="D">Day</param>
		/// <param name="M">Month</param>
		/// <param name="Y">Year</param>
		public MonthDayKey (int D, int M, int Y) {
			if ((M < 1) || (M > 12)) throw new Exception ("Invalid date");
			// The day is checked against the given year, so 29 February is accepted only for leap
			// years.
			if ((D < 1) || (D > DateTime.DaysInMonth (Y, M))) throw new Exception ("Invalid date");

			_Month = M;
			_Day = D;
		}
		/// <summary>
		/// Constructs a new instance of MonthDayKey class.
		/// The day is validated against the current year.
		/// </summary>
		/// <param name="D">Day</param>
		/// <param name="M">Month</param>
		public MonthDayKey (int D, int M) : this(D, M, DateTime.Now.Year) { }

		/// <summary>
		/// Provides a hash code for this instance
		/// </summary>
		/// <returns>Integer that is the sum of the day and month hash codes</returns>
		public override int GetHashCode() {
			// Sums the two values, so e.g. 1/5 and 5/1 share a hash; Equals still tells them
			// apart.
			return _Month.GetHashCode () + _Day.GetHashCode ();
		}

		/// <summary>
		/// Checks if the passed object is the same as this instance
		/// of MonthDayKey
		/// </summary>
		/// <param name="obj">Object to be compared to this instance of MonthDayKey</param>
		/// <returns>True if obj is an instance of MonthDayKey and holds the same
		/// day and month value as this instance</returns>
		public override bool Equals (object obj) {
			MonthDayKey p = obj as MonthDayKey;
			return p != null && _Month == p._Month && _Day == p._Day;
		}

		/// <summary>
		/// Always returns 0: instances are not ordered
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Always 0</returns>
		public int CompareTo(object obj) {
			return 0;
		}
	}

	/// <summary>
	/// This class contains static methods for calculating holidays in Italy
	/// </summary>
	public class Holidays {
		/// <summary>
		/// Holds the fixed dates only; since keys ignore the year, they apply to every year asked
		/// about. Easter is worked out per year.
		/// </summary>
		private static Dictionary<MonthDayKey, List<string>> _Holidays;
		/// <summary>
		/// Caches Easter Monday per year, filled on first request for that year.
		/// </summary>
		private static Dictionary<int, MonthDayKey> _EastersMondays;

		/// <summary>
		/// Adds in the holiDict Dictionary the fixed-date holidays for year
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="holiDict">Dictionary to collect all holidays from year</param>
		private static void AddHoliInDictionary(int year, Dictionary<MonthDayKey, List<string>> holiDict) {
			// Dictionary.Add throws on a duplicate key, so each fixed date may appear only once
			// per dictionary.
			holiDict.Add (new MonthDayKey(1, 1, year), new List<string>(new String[] { "Capodanno" }));
			holiDict.Add (new MonthDayKey(6, 1, year), new List<string>(new String[] { "Epifania" }));
			holiDict.Add (new MonthDayKey(25, 4, year), new List<string>(new String[] { "Festa della liberazione" }));
			holiDict.Add (new MonthDayKey(1, 5, year), new List<string>(new String[] { "Festa dei lavoratori" }));
			holiDict.Add (new MonthDayKey(2, 6, year), new List<string>(new String[] { "Festa della repubblica" }));
			holiDict.Add (new MonthDayKey(15, 8, year), new List<string>(new String[] { "Ferragosto" }));
			holiDict.Add (new MonthDayKey(1, 11, year), new List<string>(new String[] { "Tutti i santi" }));
			holiDict.Add (new MonthDayKey(8, 12, year), new List<string>(new String[] { "Immacolata concezione" }));
			holiDict.Add (new MonthDayKey(25, 12, year), new List<string>(new String[] { "Natale" }));
			holiDict.Add (new MonthDayKey(26, 12, year), new List<string>(new String[] { "Santo Stefano" }));
			holiDict.Add (new MonthDayKey(31, 12, year), new List<string>(new String[] { "San Silvestro" }));
		}

		/// <summary>
		/// Adds in holiDict passed, the Easter monday
		/// </summary>
		/// <param name="year">Year that the new Easter monday refers to</param>
		/// <param name="holiDict">Dictionary that will contain the Easter monday</param>
		private static void AddEasterMondayInDictionary(int year, Dictionary<MonthDayKey, List<string>> holiDict) {
			// Easter Monday falls between late March and late April, so it cannot hit a fixed date
			// listed above.
			DateTime temp = GetEastersMonday (year);
			MonthDayKey easterKey = new MonthDayKey (temp.Day, temp.Month, temp.Year);
			if (!holiDict.ContainsKey (easterKey)) holiDict.Add (easterKey, new List<string> (new String[] { "Lunedì dell'Angelo" }));
			else holiDict[easterKey].Add ("Lunedì dell'Angelo");
		}

		/// <summary>
		/// Adds in holiDict passed, the Easter
		/// </summary>
		/// <param name="year">Year that the new Easter refers to</param>
		/// <param name="holiDict">Dictionary that will contain the Easter</param>
		private static void AddEasterInDictionary(int year, Dictionary<MonthDayKey, List<string>> holiDict) {
			// Easter Sunday falls between late March and late April and never matches a fixed date
			// or Easter Monday, so a new key is normally added.
			DateTime temp = GetEaster (year);
			MonthDayKey easterKey = new MonthDayKey (temp.Day, temp.Month, temp.Year);
			if (!holiDict.ContainsKey (easterKey)) holiDict.Add (easterKey, new List<string> (new String[] { "Pasqua" }));
			else holiDict[easterKey].Add ("Pasqua");
		}

		/// <summary>
		/// Adds the fixed holiday-keys and holiday names for year Y
		/// in the _Holidays collection.
		/// _Holiday is a static dictionary.
		/// </summary>
		/// <param name="Y">The year</param>
		private static void AddHolidays(int Y) {
			AddHoliInDictionary (Y, _Holidays);
		}

		/// <summary>
		/// The static constructor of the Holidays class is called to instanziate
		/// all the static objects
		/// </summary>
		static Holidays() {
			// The dictionary holds only the fixed dates; Easter is worked out per year.
			int Y = DateTime.Now.Year;
			_Holidays = new Dictionary<MonthDayKey, List<string>> ();
			_EastersMondays = new Dictionary<int, MonthDayKey> ();
			AddHolidays (Y);
		}

		/// <summary>
		/// Calculates Easter day in a given year according to current
		/// gregorian calendar
		/// </summary>
		/// <param name="Year">Year in wich to calcuate Easter</param>
		/// <returns>DateTime Object that represents Easter in the given Year</returns>
		public static DateTime GetEaster(int Year) {
			//Calcolo la pasqua in base ai calcoli di Gauss
			int Giorno, Mese;
			// Gauss-style computation on integer division; Year must be a positive Gregorian year.
			int a = Year % 19;
			int b = Year / 100;
			int c = Year % 100;
			int d = b / 4;
			int e = b % 4;
			int f = (b + 8) / 25;
			int g = (b - f + 1) / 3;
			int h = (19 * a + b - d - g + 15) % 30;
			int i = c / 4;
			int k = c % 4;
			int L = (32 + 2 * e + 2 * i - h - k) % 7;
			// Correction term m is 0 or 1 and moves a late date back by a week.
			int m = (a + 11 * h + 22 * L) / (451);
			// For 2024 the sum (h + L - 7m + 114) is 96, giving month 96 / 31 = 3 and day 96 % 31
			// + 1 = 31, so 31 March.
			Giorno = (h + L - 7*m + 114) % 31 + 1;
			Mese = (h + L - 7*m + 114) / 31;
			return new DateTime (Year, Mese, Giorno);
		}

		/// <summary>
		/// Calculates Easter monday (pasquetta) in a given year according to
		/// current gregorian calendar
		/// </summary>
		/// <param name="Year">Year in wich to calcuate Easter Monday</param>
		/// <returns>DateTime Object that represents Easter Monday in the given Year</returns>
		public static DateTime GetEastersMonday(int Year) {
			//Semplificato di molto il calcolo
			return GetEaster(Year).Add(new TimeSpan(24, 0, 0));
		}

		/// <summary>
		/// Calculates and adds Easter Monday of a given year to foundamental structures
		/// </summary>
		/// <param name="Year">Postive integer representing the year</param>
		private static void AddEasterMonday(int Year) {
			// Adding the same year twice would throw from Dictionary.Add, so callers check
			// ContainsKey first.
			DateTime Data = GetEastersMonday(Year);
			MonthDayKey m = new MonthDayKey(Data.Day, Data.Month, Data.Year);
			_EastersMondays.Add(Year, m);
		}

		/// <summary>
		/// Gets a list of all holidays in the day, month, year specified
		/// </summary>
		/// <param name="Year">Year.</param>
		/// <param name="Month">Month.</param>
		/// <param name="Day">Day.</param>
		/// <returns>Names of the holidays falling on the given day</returns>
		public static List<string> GetHolidayName(int Year, int Month, int Day) {
			List<string> All = new List<string>();
			try {
				if (IsHoliday(Year, Month, Day)) {
					//Date così la prendo in considerazione direttamente
					if (_Holidays.ContainsKey(new MonthDayKey(Day, Month)))
						All.AddRange(_Holidays[new MonthDayKey(Day, Month)]);
					// Easter or Easter Monday can also fall on a stored date, such as 25 April.
					{
						if (!_EastersMondays.ContainsKey(Year))
							AddEasterMonday(Year);

						// At most one of the two Easter names matches.
						if (Day == _EastersMondays[Year].Day && Month == _EastersMondays[Year].Month)
							All.Add("Lunedì dell'Angelo");
						else
						{
							MonthDayKey tmp = _EastersMondays[Year];

							//Lunedì dell'Angelo è 24 ore dopo della Pasqua quindi
							DateTime Easter = new DateTime(Year, tmp.Month, tmp.Day).Subtract(new TimeSpan(24, 0, 0));
							if (Easter.Month == Month && Easter.Day == Day)
								All.Add("Pasqua");
						}
					}
				}
			} catch {
				throw;
			}
			return All;
		}//Metodo GetHolidayName(Year, Month, Day)

		/// <summary>
		/// Gets a list of all holidays in the day specified
		/// </summary>
		/// <param name="D">The Date</param>
		/// <returns>Names of the holidays falling on the given date</returns>
		public static List<string> GetHolidayName(DateTime D) {
			return GetHolidayName(D.Year, D.Month, D.Day);
		}

		/// <summary>
		/// Checks if a given day is an Holiday (in Italy) in a given year
		/// </summary>
		/// <param name="Year">Year in wich to calcuate Easter</param>
		/// <param name="Month">Month (from 1 to 12)</param>
		/// <param name="Day">Day of Month</param>
		/// <returns>True if IsHoliday, false if it isn't</returns>
		public static bool IsHoliday(int Year, int Month, int Day) {
			bool IsHoliday = false;
			try {
				//Date così è più facile la ricerca in key di un dizionario
				IsHoliday = _Holidays.ContainsKey(new MonthDayKey(Day, Month, Year));

				if (!IsHoliday) {
					MonthDayKey k = null;
					// Fills the cache for this year the first time the year is queried.
					if (!_EastersMondays.ContainsKey(Year)) AddEasterMonday(Year);

					k = _EastersMondays[Year];
					IsHoliday = (k.Day == Day && k.Month == Month);

					if (!IsHoliday) {
						//Lunedì dell'Angelo è 24 ore dopo della Pasqua quindi
						DateTime Easter = new DateTime(Year, k.Month, k.Day).Subtract(new TimeSpan(24, 0, 0));
						IsHoliday = (Easter.Day == Day && Easter.Month == Month);
					}
				}
			} catch {
				throw;
			}
			return IsHoliday;
		}//Metodo IsHoliday(Year, Month, Day)

		/// <summary>
		/// Checks if a given day is an Holiday (in Italy)
		/// </summary>
		/// <param name="D">The date to check</param>
		/// <returns>True if IsHoliday, false if not</returns>
		public static bool IsHoliday(DateTime D) {
			return IsHoliday(D.Year, D.Month, D.Day);
		}

		/// <summary>
		/// Indicates whether the date is a weekend day (Saturday or Sunday)
		/// </summary>
		/// <param name="Year">The year</param>
		/// <param name="Month">The month</param>
		/// <param name="Day">The day</param>
		/// <returns>True if is Saturday or Sunday, false if isn't</returns>
		public static bool IsWeekEnd(int Year, int Month, int Day) {
			bool Result = false;
			// Month and day are checked first so bad input gives ArgumentException, not a DateTime
			// exception.
			if (Month < 1 || Month > 12)
				throw new ArgumentException("Incorrect month", "Month");
			if (Day < 1 || Day > DateTime.DaysInMonth(Year, Month))
				throw new ArgumentException("Incorrect day", "Day");
			DateTime tmp = new DateTime(Year, Month, Day);
			if (tmp.DayOfWeek == DayOfWeek.Sunday || tmp.DayOfWeek == DayOfWeek.Saturday) Result = true;
			return Result;
		}

		/// <summary>
		/// Indicates whether the date is a weekend day (Saturday or Sunday)
		/// </summary>
		/// <param name="D">The date to check</param>
		/// <returns>True if is Saturday or Sunday, false if isn't</returns>
		public static bool IsWeekEnd(DateTime D) {
			return IsWeekEnd(D.Year, D.Month, D.Day);
		}

		/// <summary>
		/// Get all the holidays between the dates passed.
		/// Only the holyday and month are valid in the output.
		/// </summary>
		/// <param name="dateStart">Period beginning</param>
		/// <param name="dateEnd">Period Ending</param>
		/// <returns>Dictionary of all holidays between the given dates</returns>
		public static Dictionary<MonthDayKey, List<String>> GetHolidays(DateTime dateStart, DateTime dateEnd) {
			Dictionary<MonthDayKey, List<String>> Result = new Dictionary<MonthDayKey, List<String>>();
			for (int i = dateStart.Year; i <= dateEnd.Year; i++) {
				// Each year's dates are merged in, so the fixed dates and any name appear once.
				foreach (KeyValuePair<MonthDayKey, List<String>> p in GetHolidays(i)) {
					if (!Result.ContainsKey(p.Key)) Result.Add(p.Key, p.Value);
					else foreach (String n in p.Value) if (!Result[p.Key].Contains(n)) Result[p.Key].Add(n);
				}
			}
			return Result;
		}

		/// <summary>
		/// Get all the holidays in the year passed.
		/// Only the holyday and month are valid in the output.
		/// </summary>
		/// <param name="year">Year</param>
		/// <returns>Get all holidays for the given year specified</returns>
		public static Dictionary<MonthDayKey, List<String>> GetHolidays(int year) {
			Dictionary<MonthDayKey, List<String>> Result = new Dictionary<MonthDayKey, List<String>>();
			AddHoliInDictionary (year, Result);
			// Easter dates go through the merging helpers because they can coincide with a date
			// already present.
			AddEasterMondayInDictionary (year, Result);
			AddEasterInDictionary (year, Result);
			return Result;
		}
	}//Classe Holidays
}//Namespace
