using UnityEngine;

public class F3DTurnTable : MonoBehaviour {

	public float speed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Right-multiplying spins about the local Y axis at speed degrees per second, whatever the
		// frame rate.
		transform.rotation *= Quaternion.Euler(0f, speed * Time.deltaTime , 0f);
	}
}
