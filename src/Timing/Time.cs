using Oxford.Management;
using Oxford.Util;
using System;

namespace Oxford.Timing
{
	// How time is handled:
	// Our server sends us a time (m_server_now), as well as the Realtime (s since app started) of
	// when that time is (m_last_realtime). We then use that to interpolate the time of the game.
	// If we are not connected to the server, we will not be able to verify the time, and the
	// interpolated time keeps moving on from the cached value.
	public class Time : ManagerSingleton<Time.TimeState, IManagerData, Time>
	{
		public class TimeState : ManagerState
		{
			public DateTime last_interpolated;

			internal override void InitialSetup()
			{
				last_interpolated = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Late subscribers run at once if the first connection already happened; otherwise they
		/// wait for FireFirstConnected.
		/// </summary>
		public static event Action OnFirstConnected
		{
			add {
				if(connected) {
					value();
				} else {
					onFirstConnected += value;
				}
			}
			remove {
				onFirstConnected -= value;
			}
		}

		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check.
		/// </summary>
		private static event Action onFirstConnected = () => { };

		public static DockyardEvent<DayOfWeek> DayRollover = new DockyardEvent<DayOfWeek>();
		public static DockyardEvent ServerConnectionLost = new DockyardEvent();
		public static DockyardEvent ServerConnected = new DockyardEvent();

		// Wall clock time
		public static float DeltaTime { get; private set; }
		public static float SecondsSinceStart { get; private set; }

		// has a connection to the server
		public static bool HasConnection
		{
			get
			{
				return m_has_connection;
			}
		}

		// Flag to see if there has been a connection attempt yet
		private static bool ConnectionAttempted
		{
			set
			{
				connection_attempted = value;
			}
		}

		static bool connected;

		// The time we believe the server now is
		public static DateTime ServerNow
		{
			get
			{
				return m_interpolated_time;
			}
		}

		public static DateTime ServerToday
		{
			get
			{
				return ServerNow.Date;
			}
		}

		// The time we believe the server now is
		static DateTime m_interpolated_time;

		// Actual server time; will represent integer seconds. Here for data tracking specifically
		// should never be used within the game, since it affects by low ping/bad performance
		static DateTime m_server_now;

		// Realtime at the server when m_server_now was recieved.
		static float m_last_realtime;

		static bool m_has_connection;

		/// <summary>
		/// Offline start: records that a connection was tried and leaves the time to be filled from
		/// the cached state.
		/// </summary>
		public static void Init()
		{
			ConnectionAttempted = true;
			m_has_connection = false;
		}

		public static void Init(DateTime server_time, float real_time)
		{
			ConnectionAttempted = true;
			m_has_connection = true;
			m_server_now = server_time;
			m_last_realtime = real_time;
			// m_last_realtime was just set to real_time, so the offset is zero and the
			// interpolated time equals server_time.
			m_interpolated_time = m_server_now.AddSeconds(real_time - m_last_realtime);

			FireFirstConnected();
		}


		protected override void Start()
		{
			// If we dont have a connection, as soon as possible, we'll fill the interpolated_time in via the cache (State)
			if(!HasConnection) {
				m_interpolated_time = State.last_interpolated;
			}
		}

		/// <summary>
		/// Connected: seed the cache with server time. Offline: take m_server_now from the cache so
		/// the next day-rollover check compares against the cached date.
		/// </summary>
		internal override void Initialize(ManagerState state, IManagerData data)
		{
			base.Initialize(state, data);

			if(HasConnection) {
				State.last_interpolated = m_server_now;
			} else {
				m_server_now = State.last_interpolated;
			}
		}

		// Called when we get a new set of times
		public static void SetServerTime(DateTime server_time, float real_time)
		{
			// True when this call restores a lost or never-made connection; ServerConnected fires
			// only on that transition.
			bool wasDisconnected = !m_has_connection;

			m_has_connection = true;
			m_last_realtime = real_time;
			// The server time must be set before interpolating. DayRollover handlers run before
			// m_interpolated_time is updated, so ServerNow still shows the old time inside them.
			setNewTime(server_time);
			UpdateInterpolated(real_time);

			if(wasDisconnected) {
				ServerConnected.Fire();
				if(!connected) {
					FireFirstConnected();
				}
			}
		}

		private static void FireFirstConnected()
		{
			// Set before invoking, so a handler that subscribes from inside runs immediately
			// instead of joining a list that is about to be dropped.
			connected = true;
			onFirstConnected();
			onFirstConnected = () => { };
		}

		// Called when we don't connect, or when it times out
		public static void NoConnection()
		{
			bool hadconnection = m_has_connection;

			m_has_connection = false;

			// Cache and event only on losing a live connection, so repeated calls fire once.
			if(hadconnection) {
				// Lock in the last time in the connection to remove double time
				Instance.State.last_interpolated = m_interpolated_time;

				ServerConnectionLost.Fire();
			}
		}

		public static void Update(float delta_time, float real_time)
		{
			DeltaTime = delta_time;
			SecondsSinceStart += delta_time;

			if(HasConnection) {
				UpdateInterpolated(real_time);
			} else {
				// Timer keeps moving, time is not moved by real_time but by DeltaTime
				m_interpolated_time = m_interpolated_time.AddSeconds(delta_time);
				// Cached every frame so Start can resume from it. Example: 10:00:00.000 with
				// delta_time 0.25 becomes 10:00:00.250.
				Instance.State.last_interpolated = m_interpolated_time;
			}
		}

		private static void setNewTime(DateTime now)
		{
			// Compares calendar dates only. If m_server_now still holds its default value, the
			// first call fires a rollover.
			if(now.Date != m_server_now.Date) {
				// Day rollover aka midnight rollover
				m_server_now = now;
				DayRollover.Fire(m_server_now.DayOfWeek);
			} else {
				m_server_now = now;
			}
		}

		static void UpdateInterpolated(float real_time)
		{
			try {
				// Example: server 12:00:00 received at real_time 100, now real_time 130.5, gives
				// 12:00:30.5.
				m_interpolated_time = m_server_now.AddSeconds(real_time - m_last_realtime);

				// Time can be set before the manager instance exists; then only the static value
				// moves.
				if(Instance != null) {
					Instance.State.last_interpolated = m_interpolated_time;
				}
			} catch(Exception) {
				// AddSeconds throws when the result leaves the DateTime range; rethrown with all
				// inputs for diagnosis.
				throw new Exception("Had a bad time updating interpolated time. Real: "
					+ real_time + ", interpolated: " + m_interpolated_time + " server now: " + m_server_now
					+ " last real time: " + m_last_realtime + " Instance: " + Instance
					+ " State: " + (Instance != null ? "" + Instance.State : "Null Instance"));
			}
		}

		internal override string Key
		{
			get
			{
				return "Time";
			}
		}

		static bool connection_attempted;
	}

	public static class TimeTools
	{
		public static DateTime NextTimeOfDay(TimeSpan timeOfDay)
		{
			return NextTimeOfDay(timeOfDay, Time.ServerNow);
		}

		/// <summary>
		/// Example: at 14:00 asking for 09:00 gives tomorrow 09:00; at 08:00 gives today 09:00; at
		/// exactly 09:00 gives now itself.
		/// </summary>
		public static DateTime NextTimeOfDay(TimeSpan timeOfDay, DateTime now)
		{
			DateTime today = now.Date;
			if(now.TimeOfDay > timeOfDay) {
				return today + TimeSpan.FromDays(1d) + timeOfDay;
			}
			return today + timeOfDay;
		}
	}
}
