/*
 * Moves the object toward negative z at 1000 units per second. Past -2150 it jumps back to z 2150
 * with a random rotation and an integer uniform scale from 200 to 799.
 */
using UnityEngine;

public class F3DNebula : MonoBehaviour {

	void Start () {
	
	}

	void Update ()
    {
        transform.position -= Vector3.forward * Time.deltaTime * 1000;
        if (transform.position.z < -2150)
        {
            var pos = transform.position;
            pos.z = 2150;
            transform.position = pos;
            transform.rotation = Random.rotation;
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * Random.Range(200,800);
        }
	}
}
