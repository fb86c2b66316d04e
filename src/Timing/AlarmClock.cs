/*
 * Runs one-shot callbacks at a server time. AlarmClockState holds nothing, so alarms live only in
 * the list Start creates and are not kept across loads. Update walks the list backwards so
 * RemoveAt does not skip entries. Each entry is removed before its action runs, so an action that
 * sets a new alarm appends past the current index, and that alarm is not checked until the next
 * Update.
 */
using Oxford.Management;
using Oxford.Util.LitJson;
using System;
using System.Collections.Generic;

namespace Oxford.Timing
{
	public class AlarmClockState : ManagerState
	{

		internal override void InitialSetup()
		{
		}
	}

	public class AlarmClock : ManagerSingleton<AlarmClockState, AlarmClock>
	{
		private List<AlarmEntry> entries;

		#region Class Setup

		protected override void Start()
		{
			entries = new List<AlarmEntry>();
		}

		#endregion

		#region API

		public static void SetAlarm(TimeSpan span, Action action)
		{
			SetAlarm(Time.ServerNow + span, action);
		}

		public static void SetAlarm(DateTime time, Action action)
		{
			Instance.entries.Add(new AlarmEntry(time, action));
		}

		#endregion

		internal override void Update()
		{
			for(var i = entries.Count - 1; i > -1; i--)
			{
				var entry = entries[i];

				// Strict comparison: an alarm goes off on the first Update after its time, not at
				// it.
				if(Time.ServerNow > entry.Time)
				{
					entries.RemoveAt(i);
					entry.Action();
				}
			}
		}

		#region Manager

		internal override string Key { get { return "alarm-clock"; } }

		#endregion
	}

	internal class AlarmEntry
	{
		public AlarmEntry(DateTime time, Action action)
		{
			Time = time;
			Action = action;
		}

		public DateTime Time { get; private set; }
		public Action Action { get; private set; }
	}
}
