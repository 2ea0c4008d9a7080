/*
 * On start, sends OnSpawned to this object and its children, and no receiver is required.
 */
using UnityEngine;

public class F3DDummyEvent : MonoBehaviour {

	void Start () {
		BroadcastMessage("OnSpawned",SendMessageOptions.DontRequireReceiver);
	}
}
