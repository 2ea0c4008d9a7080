/*
 * Animates the _BurnOut shader value on every child mesh renderer each frame.
 */
using UnityEngine;

public class F3DBurnoutExample : MonoBehaviour
{

private MeshRenderer[] turretParts;
private int BurnoutID;

void Start()
{
    BurnoutID = Shader.PropertyToID("_BurnOut");
    turretParts = GetComponentsInChildren<MeshRenderer>();
}

void Update()
{
    for (int i = 0; i < turretParts.Length; i++)
    {
        // Sin/2 lies in -0.5..0.5 and Lerp clamps t to 0..1, so the value moves between 0 and 1.
        turretParts[i].material.SetFloat(BurnoutID, Mathf.Lerp(0f, 2f, Mathf.Sin(Time.time)/2f));
    }
}

}
