using UnityEngine;

public static class MonoBehaviourExtensions {
	public static T AddChild<T>(this MonoBehaviour self) where T : Component {
		GameObject child = new GameObject(typeof(T).Name);
		child.transform.parent = self.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		return child.AddComponent<T>();
	}

	public static void SubscribeToEvent<T>(this MonoBehaviour self, Events.EventDelegate<T> handler) where T : GameEvent {
		Events.Instance.AddListener<T>(handler);
	}

	public static void UnsubscribeFromEvent<T>(this MonoBehaviour self, Events.EventDelegate<T> handler) where T : GameEvent {
		Events.Instance.RemoveListener<T>(handler);
	}
}
