using UnityEngine;

public class InGameTextScript : MonoBehaviour
{
	/// <summary>
	/// Text rises 1.5 units per second for 3 seconds.
	/// </summary>
	private float fLifeTime = 3f;
	private TextMesh tm;
	
	// Use this for initialization
	void Start()
	{
		tm = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3 pos = transform.position;
		pos.y += 1.5f * Time.deltaTime;
		transform.position = pos;
		
		fLifeTime -= Time.deltaTime;
		if(fLifeTime < 1f)
		{
			Color col = tm.color;
			// Fades out over the last second, e.g. 0.5s left gives alpha 0.5.
			col.a = fLifeTime/1f;
			tm.color = col;
		}
		if(fLifeTime < 0f)
			Destroy(gameObject);
	}
}
