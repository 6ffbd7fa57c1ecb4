using UnityEngine;
using System.Collections.Generic;

public class Events {
	static Events instance;
	public static Events Instance {
		get {
			if(instance == null) {
				instance = new Events();
			}
			return instance;
		}
	}

	public delegate void EventDelegate<T>(T e) where T : GameEvent;

	private class Listener {
		public System.Delegate handler;
		public System.Action<GameEvent> invoke;
	}

	private Dictionary<System.Type, List<Listener>> listeners = new Dictionary<System.Type, List<Listener>>();

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent {
		List<Listener> list;
		if(!listeners.TryGetValue(typeof(T), out list)) {
			list = new List<Listener>();
			listeners[typeof(T)] = list;
		}
		Listener listener = new Listener();
		listener.handler = del;
		listener.invoke = e => del((T)e);
		list.Add(listener);
	}

	// Delegates built from the same method group are equal, so a new delegate removes the one added before.
	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent {
		List<Listener> list;
		if(listeners.TryGetValue(typeof(T), out list)) {
			list.RemoveAll(l => l.handler.Equals(del));
		}
	}

	public void Send(GameEvent e) {
		List<Listener> list;
		if(!listeners.TryGetValue(e.GetType(), out list)) {
			return;
		}
		// Listeners may add or remove listeners while the event is sent: walk a copy.
		foreach(Listener listener in list.ToArray()) {
			if(!list.Contains(listener)) {
				continue;
			}
			listener.invoke(e);
		}
	}
}
