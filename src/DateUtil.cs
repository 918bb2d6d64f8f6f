/// <summary>
/// Formats a count of seconds as "HH:MM:SS", prefixed with "Nd " when it is at least one day, with
/// each clock field padded to two digits; for example, 90061 becomes "1d 01:01:01". The int and
/// uint overloads widen to ulong and share one formatter, and getSpanDay returns whole days.
/// </summary>
public class DateUtil
{

	private const string PAD_ZERO = "0";
	private const string DAY_SUFFIX = "d ";
	private const string TIME_SEPARATOR = ":";

	public static string getTimeStr (int nValue)
	{
		return getTimeStr ((ulong)nValue);
	}

	public static string getTimeStr (uint uValue)
	{
		return getTimeStr ((ulong)uValue);
	}

	public static string getTimeStr (ulong ulValue)
	{
		string str = string.Empty;
		
		var minute = (ulong)UnityEngine.Mathf.Floor (ulValue / 60);
		var second = ulValue - minute * 60;
		var hour = (ulong)UnityEngine.Mathf.Floor (minute / 60);
		var day = (ulong)UnityEngine.Mathf.Floor (hour / 24);
		hour -= day * 24;
		// Takes away the minutes already counted as hours and days: with 90061 seconds, 1501 - (60
		// + 1440) = 1.
		minute -= hour * 60 + day * 24 * 60;

		if (day > 0) {
			str += day + DAY_SUFFIX;
		}
		if (hour < 10) {
			str += PAD_ZERO;
		}
		str = str + hour + TIME_SEPARATOR;
		if (minute < 10) {
			str += PAD_ZERO;
		}
		str = str + minute + TIME_SEPARATOR;
		if (second < 10) {
			str += PAD_ZERO;
		}
		str += second;
		return str;
	}

	public static int getSpanDay(int sec){
		// Integer division truncates, so 172799 seconds gives 1 day.
		return sec/60/60/24;
	}
}
