/*
 * Makes a boss that cannot be hurt directly: each hit is passed on to a random attached gun, and
 * the boss parents each gun to itself. Guns register through AttachGunToMe, and Update prunes
 * destroyed ones. When none are left, Update bursts 20 particles, calls Died and awards a
 * wave-scaled bonus. Between those events the boss wanders toward a new random point every 1 to 5
 * seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossNose : EnemyController
{
    public List<GameObject> attachedGuns;
    Vector3 bossDest;
    float fTimeTillNewDest;

    public GameObject ParticleOnTurretsFromDamageTransfer;

    public string[] ShipNameList;

    public string strShipName;

    /// <summary>
    /// A gun already in the list is ignored. After wave 10, a new gun's health rises by 3 for every
    /// 5 whole waves; wave 12 adds (12 / 5) * 3 = 6. The ship name is re-rolled each time a new gun
    /// attaches.
    /// </summary>
    public void AttachGunToMe(GameObject newGun)
    {
        if (attachedGuns == null)
        {
            attachedGuns = new List<GameObject>();
        }

        if (attachedGuns.Contains(newGun))
        {
            return;
        }

        attachedGuns.Add(newGun);

        newGun.transform.parent = transform;


        // Looked up here because a gun can be attached while mcs is still null.
        if (mcs == null)
        {
            mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();
        }

        EnemyController ctrl = newGun.GetComponent<EnemyController>();

        if (mcs.iWhatWaveIsIt > 10)
        {
            ctrl.SetMaxHealth(ctrl.Health + (mcs.iWhatWaveIsIt / 5) * 3);
        }

        strShipName = ShipNameList[Random.Range(0, ShipNameList.Count())];

    }

    public override void UpdateMotion()
    {
        fTimeTillNewDest  -= Time.deltaTime;
        if (fTimeTillNewDest < 0)
        {
            // The destination x falls in -1 to 8 and y in -1 to 1.5; the boss moves toward it at a
            // constant 2 units per second.
            fTimeTillNewDest = 1 + Random.value * 4;
            bossDest.x = -1 + Random.value * 9;
            bossDest.y = -1 + Random.value * 2.5f;

          
        }

        Vector3 dir = bossDest - transform.position;
        dir.Normalize();
        Vector3 pos = transform.position;
        pos += dir * 2.0f * Time.deltaTime;
        transform.position = pos;
    }


    public override void Update()
    {
        base.Update();

        // i-- after RemoveAt re-checks the index that the next element has shifted into.
        for (int i = 0; i < attachedGuns.Count; ++i)
        {
            if (attachedGuns[i] == null)
                attachedGuns.RemoveAt(i--);
        }

        if (attachedGuns.Count == 0)
        {
            for (int i = 0; i < 20; ++i)
            {
                GameObject boom = Instantiate(ParticleOnTurretsFromDamageTransfer);

                Vector3 pos = transform.position;
                pos.x += Random.value * 3;
                pos.y += -2.0f + Random.value * 4;

                boom.transform.position = pos;


                Destroy(boom, 2.0f);
            }

            Died();
            // Checking ActiveBoss before clearing it pays the bonus (60000 on wave 10) only while
            // it is still set. This block keeps running on later frames, because base.Update
            // returning early does not stop the rest of this method.
            if (mcs.ActiveBoss != null)
            {
                mcs.AddScore(50000 + mcs.iWhatWaveIsIt * 1000);
            }
            mcs.ActiveBoss = null;
        }

    }

    public override void TakeDamage(Projectile p)
    {
        TakeDamage(p.DamageOnHit);
    }

    /// <summary>
    /// The boss's own health never drops. The damage goes to one random gun, a particle burst plays
    /// there, and a gun that died from it is removed from the list at once.
    /// </summary>
    public override void TakeDamage(float fDamage)
    {
        if (attachedGuns == null || attachedGuns.Count == 0)
        {
            return;
        }

        GameObject gunOnBack = attachedGuns[Random.Range(0,attachedGuns.Count)];

        if (gunOnBack != null)
        {
            EnemyController enemy = gunOnBack.GetComponent<EnemyController>();

            enemy.TakeDamage(fDamage);

            GameObject boom = Instantiate(ParticleOnTurretsFromDamageTransfer);

            boom.transform.position = enemy.transform.position;

            Destroy(boom, 2.0f);


            if (enemy.bHandledDead)
            {
                attachedGuns.Remove(enemy.gameObject);
            }
        }




            
    }
}
