using UnityEngine;

public class GlowColorAnimation : MonoBehaviour {

	public Color colorA;    //first color you want to lerp between
	public Color colorB;    //second color you wnat to lerp between
	public float speed;     //changes how fast your lerp goes
	public Material glowMaterial;
	
	void Update () {

		// PingPong runs 0→1→0; at speed 0.5 one full cycle takes 4 seconds.
		Color color = Color.Lerp(colorA, colorB, Mathf.PingPong(Time.time * speed, 1));
		glowMaterial.SetColor("_GlowColorMult", color);
	}
}
