// Stand-in for the Android plug-ins' event dispatcher and their singleton base: not the plug-ins, only
// what the game calls. Each plug-in object lives in the scene, so a new launch gets new ones.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventHandlers
{
	public class CEvent
	{
		public object dispatcher;
		public object data;
	}

	/// <summary>Listeners by event name, with or without the event; a listener may remove itself while called.</summary>
	public class EventDispatcher : MonoBehaviour
	{
		readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

		public void addEventListener(string eventName, Action handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }
		public void addEventListener(string eventName, Action<CEvent> handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }
		public void removeEventListener(string eventName, Action<CEvent> handler) { listeners.Remove(new KeyValuePair<string, Delegate>(eventName, handler)); }

		public void dispatch(string eventName, object data = null)
		{
			foreach (KeyValuePair<string, Delegate> listener in listeners.ToArray())
				if (listener.Key != eventName) continue;
				else if (listener.Value is Action handler) handler();
				else ((Action<CEvent>)listener.Value)(new CEvent { dispatcher = this, data = data });
		}
	}
}

public class SA_Singleton<T> : EventHandlers.EventDispatcher where T : EventHandlers.EventDispatcher, new()
{
	static T current;

	public static T instance
	{
		get
		{
			if (current == null) current = new GameObject(typeof(T).Name).AddComponent<T>();
			return current;
		}
	}
}
