/*
 * Gives an ally a recurring lightning beam. After an initial 5 second wait, it picks a random
 * enemy or cage. For the next 1 second (0.8 on later cycles) it stretches the child quad from
 * laserBone to that target and deals 1 damage every 0.2 seconds, but only while attached. It then
 * hides the beam, drops the target and waits 3 seconds. Start overwrites any inspector value of
 * purpleLaserQuad with the first child MeshFilter.
 */
using UnityEngine;

public class AllyPurpleonian : AllyController
{
    public MeshFilter purpleLaserQuad;
    GameObject lightningTarget;

    float fActiveLightningTimer = 1;
    float fTimeUntilNextLightning = 5;

    float fDamageTimer = 0.2f;

    public GameObject laserBone;

    protected override void Start()
    {
        base.Start();
        purpleLaserQuad = GetComponentInChildren<MeshFilter>();
    }

    public override void Update()
    {
        base.Update();

        fTimeUntilNextLightning -= Time.deltaTime;

        if (fTimeUntilNextLightning < 0)
        {



            // A target is picked once per active phase; if it is destroyed mid-beam, Unity's null
            // check becomes true and a new one is picked on the next frame.
            if (lightningTarget == null)
            {
                lightningTarget = PickSomethingToShootAt();
            }

            fActiveLightningTimer -= Time.deltaTime;

            if (fActiveLightningTimer > 0)
            {

                // The active timer keeps running even when the ally is not attached, so an
                // unattached ally uses up the phase without drawing or damaging.
                if (CurrentState == AllyState.attached)
                {
                    DrawLaserBetweenSelfAnd(lightningTarget);

                    fDamageTimer -= Time.deltaTime;

                    if (fDamageTimer <= 0)
                    {
                        PulseDamageOnTarget();
                        fDamageTimer = 0.2f;
                    }
                }
            }
            else
            {
                HideLaser();
                lightningTarget = null;
                fTimeUntilNextLightning = 3;
                fActiveLightningTimer = 0.8f;
            }
        }
    }

    /// <summary>
    /// Centres the quad midway between laserBone and the target, points its x axis at the target
    /// and sets x scale to the full distance. For example, a target 6 units away gives a quad
    /// centred 3 units out with x scale 6. Height jitters between 0.1 and 0.3 each frame.
    /// </summary>
    void DrawLaserBetweenSelfAnd(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        MeshRenderer r = purpleLaserQuad.GetComponent<MeshRenderer>();
        r.enabled = true;
        Vector3 distance = target.transform.position - laserBone.transform.position;

        float mag = distance.magnitude;

        Vector3 position = laserBone.transform.position;

        distance.Normalize();

        position += distance * mag * 0.5f;
        purpleLaserQuad.transform.position = position;
        purpleLaserQuad.transform.right = distance;

        Vector3 scale = purpleLaserQuad.transform.localScale;
        scale.x = mag;
        scale.y = 0.1f + Random.value * 0.2f;

        purpleLaserQuad.transform.localScale = scale;
                                                     
        // Reading .material gives this renderer its own material instance, so the tiling (one
        // repeat per 4 units) and the random leftward scroll affect only this beam.
        Material m = purpleLaserQuad.GetComponent<MeshRenderer>().material;

        m.mainTextureScale = new Vector2(mag / 4, 1);

        Vector2 vTextureOffset = m.mainTextureOffset;
        vTextureOffset.x += Time.smoothDeltaTime * Random.value * -12.05f;
        m.mainTextureOffset = vTextureOffset;

    }

    void PulseDamageOnTarget()
    {
        if (lightningTarget != null)
        {
            EnemyController enemy = lightningTarget.GetComponent<EnemyController>();

            if (enemy != null)
            {
                enemy.TakeDamage(1);
            }
        }
    }

    void HideLaser()
    {
        MeshRenderer r = purpleLaserQuad.GetComponent<MeshRenderer>();
        r.enabled = false;
    }

    /// <summary>
    /// Samples up to 100 random scene objects and keeps the first one that is on the Monster or
    /// Cage layer, lies at x ≤ 14 and y ≥ -5, and has an EnemyController; it returns null if every
    /// try fails. On a hit it spawns a LaserImpact prefab from Resources and parents it to the
    /// target so the effect follows it.
    /// </summary>
    GameObject PickSomethingToShootAt()
    {
        GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
        int tries = 100;
        GameObject randomGo = null;
        int objCount = objs.Length;

        while ( tries-- > 0 && randomGo == null)
        {
            randomGo = objs[Random.Range(0, objCount)];

            if (randomGo.layer != LayerMask.NameToLayer("Monster") && randomGo.layer != LayerMask.NameToLayer("Cage"))
                randomGo = null;
             else
            { 
                if (randomGo.transform.position.x > 14 || randomGo.transform.position.y < -5)
                    randomGo = null;
                else
                {
                    EnemyController enemy = randomGo.GetComponent<EnemyController>();
                    if (enemy == null)
                        randomGo = null;
                }
            }
        }


        if (randomGo != null)
        {
            GameObject impactGo = Instantiate<GameObject>(Resources.Load("LaserImpact") as GameObject);
            impactGo.transform.position = randomGo.transform.position;
            impactGo.transform.parent = randomGo.transform ;
        }

        return randomGo;
    }
}
