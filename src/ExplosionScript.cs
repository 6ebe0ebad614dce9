/*
 * Animates an explosion by swapping in a random sprite, spin and position every tenth of a second,
 * then hides its renderer once the lifetime runs out.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour
{
	public float fLifeTime;
	public float fFrameTime;

	public Sprite[] FoomSprites;


	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		
		// Fast REMOVE
		fLifeTime -= Time.deltaTime;
		if(fLifeTime < 0)
		{
			renderer.enabled = false;
			return;
		}
		
		// Foom!
		if(fFrameTime >= 0)
			fFrameTime -= Time.deltaTime;
		
		// Each swap nudges the position by up to 0.1 units per axis, and the nudges add up from
		// one swap to the next.
		if(fFrameTime <= 0)
		{
			fFrameTime = 0.1f;
			renderer.sprite = FoomSprites[Random.Range(0, FoomSprites.Length)];
			
			Vector3 rot = transform.rotation.eulerAngles;
			rot.z = Random.value * 360f;
			transform.rotation = Quaternion.Euler(rot);
			
			Vector3 pos = transform.position;
			pos.x += -0.1f + 0.2f*Random.value;
			pos.y += -0.1f + 0.2f*Random.value;
			transform.position = pos;
		}
		
		fLifeTime -= Time.deltaTime;
		if(fLifeTime < 0)
		{
			renderer.enabled = false;
		}
	}
}
