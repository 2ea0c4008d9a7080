/*
 * Moves the object in a horizontal circle of radius Mult around its start position, at TimeMult
 * radians per second.
 */
using UnityEngine;

public class F3DTrailExample : MonoBehaviour {

public float Mult;
public float TimeMult;
private Vector3 defaultPos;

void Start () {
    defaultPos = transform.position;
}

void Update () {
    transform.position = defaultPos + new Vector3(Mathf.Sin(Time.time*TimeMult)*Mult, 0, Mathf.Cos(Time.time*TimeMult)*Mult);
}

}
