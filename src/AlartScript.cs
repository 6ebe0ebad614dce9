/*
 * Cycles the SpriteRenderer through alartSprites, moving one frame every 0.1 seconds and wrapping
 * to index 0 after the last sprite.
 */
using UnityEngine;

public class AlartScript : MonoBehaviour
{
    SpriteRenderer m_sr;
    public Sprite[] alartSprites;
    int iAlartIdx;
    float fTimer;

	// Use this for initialization
	void Start ()
    {
        m_sr = GetComponent<SpriteRenderer>();
        fTimer = 0.1f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        fTimer -= Time.deltaTime;
        if (fTimer >= 0)
        {
            return;
        }

        // Adding 0.1 instead of resetting keeps any overshoot, so a long frame does not shift the
        // cadence.
        fTimer += 0.1f;  
        iAlartIdx++;

        if (iAlartIdx >= alartSprites.Length) {
            iAlartIdx = 0;
        }

        m_sr.sprite = alartSprites[iAlartIdx];


    }
}
