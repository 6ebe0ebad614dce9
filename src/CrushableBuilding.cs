/*
 * Makes a building that destroys itself 12 seconds after Start. It can be knocked down once
 * through Died, which swaps in the crushed sprite, disables its box collider, leaves particles and
 * awards 1000 plus 100 per wave.
 */
using UnityEngine;

public class CrushableBuilding : MonoBehaviour
{
    public int Health;
    int iRemainingHealth;

    public Sprite CrushedSprite;

    public bool bHandledDead;

    public GameObject CrushedParticle;
    

	// Use this for initialization
	void Start ()
    {
        iRemainingHealth = Health;

        Destroy(gameObject, 12);
	}

    public void Died(bool bWasCrushed)
    {
        if (bHandledDead)
        {
            return;
        }

        bHandledDead = true;

        SpriteRenderer r = GetComponent<SpriteRenderer>();
        r.sprite = CrushedSprite;

        BoxCollider2D c = GetComponent<BoxCollider2D>();
        c.enabled = false;

        Vector3 pos = transform.position;
        // A crush places four particles 0.5 units apart, starting 1 unit left of centre (x offsets
        // -1, -0.5, 0, +0.5), with y jitter of up to ±0.2 that accumulates. Otherwise one particle
        // sits at the centre. Particles are parented to the building and removed after 2 seconds.
        if (bWasCrushed)
        {
            pos.x -= 1.0f;

            for(int i = 0; i < 4; ++i)
            {
                GameObject go = Instantiate(CrushedParticle);
                go.transform.position = pos;
                pos.x += 0.5f;
                pos.y += -0.2f + 0.4f * Random.value; 
                go.transform.parent = transform;
                Destroy(go, 2.0f);
            }
        }
        else
        {
            GameObject go = Instantiate(CrushedParticle);
           go.transform.position = pos;
           pos.x += 0.5f;
           pos.y += -0.2f + 0.4f * Random.value; 
           go.transform.parent = transform;
           Destroy(go, 2.0f);
        }




        // Looked up by name on every call; on wave 3, for example, the score is 1300.
        MasterControllerScript mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();

        mcs.AddScore(1000 + mcs.iWhatWaveIsIt * 100);   
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.LogWarning("omg touched by layer " + other.gameObject.layer + "and player is " + LayerMask.NameToLayer("PlayerProjectile"));

        if (other.gameObject.layer == LayerMask.NameToLayer("Player") || other.gameObject.layer == LayerMask.NameToLayer("PlayerProjectile"))
        {
            Debug.LogWarning("Shot or player'd!!");
        }
    }

}
