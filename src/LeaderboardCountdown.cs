/*
 * Shows the time left until the next leaderboard term as localized days, hours and minutes,
 * refreshed once a minute. OnEnable records the term end and the current epoch time. The coroutine
 * then advances its own clock by 60 seconds per real minute instead of reading the system time
 * again.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardCountdown : MonoBehaviour {
	private static readonly long SECONDS_PER_MINUTE = 60;
	private static readonly long SECONDS_PER_HOUR = SECONDS_PER_MINUTE * 60;
	private static readonly long SECONDS_PER_DAY = SECONDS_PER_HOUR * 24;

	public string countdownFormatString;

	public UILabel label;

	private long nextTerm;
	/// <summary>
	/// Epoch seconds the countdown treats as now. It is set on enable and after that only advanced
	/// by the loop.
	/// </summary>
	private long counterStart;
	
	private void OnEnable() {
		this.nextTerm = LeaderboardManager.CurrentTermStart() + LeaderboardManager.TermLength();
		this.counterStart = Utils.TimeSinceEpoch();
		StartCoroutine(Countdown());
	}

	private IEnumerator Countdown() {
		yield return null;
		string formatString = Localization.instance.Get(this.countdownFormatString);

		string daySingular = Localization.instance.Get("DaySingular");
		string dayPlural = Localization.instance.Get("DayPlural");
		string hourSingular = Localization.instance.Get("HourSingular");
		string hourPlural = Localization.instance.Get("HourPlural");
		string minuteSingular = Localization.instance.Get("MinuteSingular");
		string minutePlural = Localization.instance.Get("MinutePlural");
		
		while(true) {
			long delta = this.nextTerm - this.counterStart;
			// Once the term end has passed, it is recomputed from the manager's current term.
			if(delta < 0) {
				this.nextTerm = LeaderboardManager.CurrentTermStart() + LeaderboardManager.TermLength();
				delta = this.nextTerm - this.counterStart;
			}
			
			// Example: a delta of 90,061 seconds gives 1 day (86,400), 1 hour (3,600) and 1
			// minute, and the leftover second is dropped.
			long remainingDays = delta / SECONDS_PER_DAY;
			long daySeconds = remainingDays * SECONDS_PER_DAY;
			long remainingHours = (delta - daySeconds) / SECONDS_PER_HOUR;
			long hourSeconds = remainingHours * SECONDS_PER_HOUR;
			long remainingMinutes = (delta - daySeconds - hourSeconds) / SECONDS_PER_MINUTE;
			
			string days = string.Empty;
			// Only exactly 1 takes the singular form; 0 uses the plural.
			if(remainingDays == 1) {
				days = string.Format(daySingular, remainingDays);
			} else {
				days = string.Format(dayPlural, remainingDays);
			}
			
			string hours = string.Empty;
			if(remainingHours == 1) {
				hours = string.Format(hourSingular, remainingHours);
			} else {
				hours = string.Format(hourPlural, remainingHours);
			}
			
			string minutes = string.Empty;
			if(remainingMinutes == 1) {
				minutes = string.Format(minuteSingular, remainingMinutes);
			} else {
				minutes = string.Format(minutePlural, remainingMinutes);
			}
			
			this.label.text = string.Format(formatString, days, hours, minutes);
			
			// realtimeSinceStartup ignores Time.timeScale. The loop yields every frame until 60
			// real seconds have passed.
			float oneMinuteFromNow = Time.realtimeSinceStartup + 1 * SECONDS_PER_MINUTE;
			while(Time.realtimeSinceStartup < oneMinuteFromNow) {
				yield return null;
			}
			
			this.counterStart += SECONDS_PER_MINUTE;
		}
	}
}
