/*
 * Empty component: Awake does nothing, so attaching it has no effect.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour {

	void Awake() {
	}
}
