/*
 * Keeps a spawned alert marker at the right edge of the view, level with the jet, while the jet is
 * beyond x 20, and removes the marker once the jet comes closer.
 */
using UnityEngine;

public class EnemyJet : EnemyController
{
	public GameObject ALART;
	private GameObject m_alart;

	private Vector3 vAlartPos;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		m_alart = GameObject.Instantiate(ALART);
		vAlartPos = Vector3.zero;
	}

	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		Vector3 viewPos = transform.position;
		if (viewPos.x > 20f)
		{
			// Zero means the edge position is not yet computed; the search starts at x 13 and
			// steps left by 0.5 until the viewport x is at most 0.9.
			if (vAlartPos == Vector3.zero)
			{
				vAlartPos = transform.position;
				vAlartPos.x = 13f;
				
				do
				{
					vAlartPos.x -= 0.5f;
				}
				while (Camera.main.WorldToViewportPoint(vAlartPos).x > 0.9f);
			}

			if (m_alart != null)
			{
				vAlartPos.y = transform.position.y;
				m_alart.transform.position = vAlartPos;
			}
		}
		else
		{
			Destroy(m_alart);
			m_alart = null;
		}

		if(transform.position.x < -10)
			Destroy(gameObject);
	}
}
