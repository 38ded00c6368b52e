/*
 * Scales the object from minSize up to maxSize over time seconds; Mathf.Lerp clamps t, so the
 * growth stops at maxSize.
 */
using UnityEngine;

public class GrowLogo : MonoBehaviour {

	public float minSize, t, diff, size;
	public float maxSize = 0.8f;
	public float time = 2.0f;
	
	void Start () {
		transform.localScale = new Vector3(minSize, minSize);
		diff = 1/time;
	}

	
	void Update () {
		t += diff * Time.deltaTime;
		size = Mathf.Lerp(minSize, maxSize, t); 
		transform.localScale = new Vector3(size, size, 1);
	}
}
