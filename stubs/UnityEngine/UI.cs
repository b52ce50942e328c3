// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			_listeners.Add(call);
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in _listeners.ToArray()) {
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems {
	public enum EventTriggerType {
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerClick = 4
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {
		}
	}

	/// <summary>The UI event system: the host points at UI elements with Engine.PointAtUI / Engine.ClickUI.</summary>
	public class EventSystem : MonoBehaviour {
		internal static EventSystem currentValue;

		/// <summary>Always exists.</summary>
		public static EventSystem current {
			get {
				if (currentValue is null) {
					currentValue = (EventSystem)Activator.CreateInstance(typeof(EventSystem), true);
				}
				return currentValue;
			}
		}

		/// <summary>True while the host points at an active UI element.</summary>
		public bool IsPointerOverGameObject() {
			return Engine.IsPointerOverUI();
		}
	}

	/// <summary>Calls the callbacks of its entries whose eventID matches a pointer event on this object.</summary>
	public class EventTrigger : MonoBehaviour {
		[SerializeField]
		List<Entry> m_Delegates = new List<Entry>();

		public List<Entry> delegates {
			get { return m_Delegates; }
		}

		public class TriggerEvent : UnityEvent<BaseEventData> {
		}

		[Serializable]
		public class Entry {
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
	}
}

namespace UnityEngine.UI {
	/// <summary>Base of the visible UI elements (nothing is drawn here).</summary>
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text;
		public int fontSize = 14;
	}
}
