/*
 * Each frame eases the object's local rotation toward yaw 30.
 */
using UnityEngine;

public class SlowTurn : MonoBehaviour {

	void Start () {
	}

	void Update () {
		transform.localEulerAngles=Vector3.Lerp(transform.localEulerAngles, new Vector3(0,30,0), Time.deltaTime*1);
	}
}
