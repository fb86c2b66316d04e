using System.Collections.Generic;
using System.Linq;

namespace Oxford.Management
{
	/// <summary>
	/// Untyped view of a manager, so that ManagerPack can run every manager's life cycle.
	/// </summary>
	public abstract class Manager
	{
		internal abstract string Key { get; }

		internal abstract ManagerState SavedState { get; }

		/// <summary>
		/// Gives the manager its saved state, or a new one, and the first host data of its type.
		/// </summary>
		internal abstract void Load(IDictionary<string, ManagerState> saved, IEnumerable<IManagerData> data);

		internal virtual void Initialize(ManagerState state, IManagerData data)
		{
		}

		internal void RunStart()
		{
			Start();
		}

		protected virtual void Start()
		{
		}

		internal virtual void PostLoad()
		{
		}

		internal virtual void Update()
		{
		}

		internal virtual void Prestige()
		{
		}
	}

	/// <summary>
	/// A manager with a saved state and the host's data.
	/// </summary>
	public abstract class Manager<TState, TData> : Manager where TState : ManagerState, new() where TData : IManagerData
	{
		public TState State { get; private set; }

		protected TData Data { get; private set; }

		internal override ManagerState SavedState { get { return State; } }

		internal override void Load(IDictionary<string, ManagerState> saved, IEnumerable<IManagerData> data)
		{
			ManagerState state;
			if(saved == null || !saved.TryGetValue(Key, out state))
			{
				state = new TState();
				state.InitialSetup();
			}
			Initialize(state, data.OfType<TData>().FirstOrDefault());
		}

		internal override void Initialize(ManagerState state, IManagerData data)
		{
			State = (TState)state;
			Data = (TData)data;
		}
	}

	/// <summary>
	/// A manager whose running instance is reachable through Instance.
	/// </summary>
	public abstract class ManagerSingleton<TState, TData, TSelf> : Manager<TState, TData>
		where TState : ManagerState, new() where TData : IManagerData where TSelf : ManagerSingleton<TState, TData, TSelf>
	{
		public static TSelf Instance { get; private set; }

		internal override void Initialize(ManagerState state, IManagerData data)
		{
			base.Initialize(state, data);
			Instance = (TSelf)this;
		}
	}

	/// <summary>
	/// A singleton manager that takes no host data.
	/// </summary>
	public abstract class ManagerSingleton<TState, TSelf> : ManagerSingleton<TState, IManagerData, TSelf>
		where TState : ManagerState, new() where TSelf : ManagerSingleton<TState, IManagerData, TSelf>
	{
	}
}
