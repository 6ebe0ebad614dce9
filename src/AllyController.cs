/*
 * Moves an ally through four states. A caged ally does no motion of its own. Once freed, it flies
 * straight at the player. On reaching the player it attaches in one of three styles, and Died
 * switches it to wild_and_free. UpdateMotion dispatches on CurrentState each frame from the
 * inherited Update. HeadTowardPlayer switches to attached and registers the ally in the player's
 * listAttachedAllies, and AttachedMotion then eases it toward a target that depends on the style.
 * Attacks are only updated here; firing happens only when CheckBurstFire or TryAttack is called.
 */
using System.Linq;
using UnityEngine;

public class AllyController : EnemyController
{
    public enum AllyState
    {
        caged,
        wild_and_free,
        heading_to_player,
        attached
    }

    public enum AttachStyle
    {
        orbit_player,
        stick_to_player,
        stack_on_head
    }

    public AllyState CurrentState;
    public AttachStyle AttachToPlayerStyle;

    public Vector2 DirectionToFire = new Vector2(1, 0);

    float fTimeTillNextFloat;
    Vector3 vOrbitDest;

    public bool AddsJumpPower = false;
    public bool AddPeachFloatTime = false;

    public Vector3 vStackOnHeadPosition;

    /// <summary>
    /// Calls Update on each attack but never TryFire, unlike the base version, so this ally fires
    /// only through CheckBurstFire or TryAttack.
    /// </summary>
    public override void UpdateAttacks()
    {
        for (int i = 0; i < Attacks.Count(); ++i)
        {
            Attacks[i].Update();
        }

    }

    public override void UpdateMotion()
    {
        switch(CurrentState)
        {
            case AllyState.caged:
                break;
            case AllyState.heading_to_player:
                HeadTowardPlayer();
                break;
            case AllyState.wild_and_free:
                base.UpdateMotion();
                break;
            case AllyState.attached:
                AttachedMotion();
                break;
        }
    }

    public override void Died()
    {
        base.Died();
        CurrentState = AllyState.wild_and_free;
    }

    /// <summary>
    /// Moves at MoveTowardPlayerSpeed per second with no enemy speed multiplier. The attach test
    /// uses the squared distance taken before this frame's step, so the ally attaches once it
    /// starts a frame within 0.25 units (0.0625 squared).
    /// </summary>
    void HeadTowardPlayer()
    {
        Vector3 vPlayer = playerScript.transform.position;

        Vector3 vToPlayer = vPlayer - transform.position;
        

        float fDist = vToPlayer.sqrMagnitude;

        vToPlayer.Normalize();

        Vector3 vCurrent = transform.position;
        vCurrent += vToPlayer * MoveTowardPlayerSpeed * Time.deltaTime;
        transform.position = vCurrent;

        float radius = .25f;

        if (fDist < radius * radius)
        {
            CurrentState = AllyState.attached;



            // orbit_player waits 2 seconds at the player's centre before AttachedMotion picks its
            // first random offset. stick_to_player parents the ally to the player and picks one
            // fixed offset with z -1.5, which it eases toward for 1 second.
            if (AttachToPlayerStyle == AttachStyle.orbit_player)
            {
                fTimeTillNextFloat = 2;
                vOrbitDest = Vector3.zero;
            }
            else if (AttachToPlayerStyle == AttachStyle.stick_to_player)
            {
                transform.parent = playerScript.transform;
                fTimeTillNextFloat = 1;
                vOrbitDest = Random.onUnitSphere;
                vOrbitDest.z = -1.5f;
            }
            else if (AttachToPlayerStyle == AttachStyle.stack_on_head)
            {
                playerScript.StackAllyOnHead(gameObject);
            }


            // The Contains check keeps the same ally from being listed twice.
            if (!playerScript.listAttachedAllies.Contains(this))
                playerScript.listAttachedAllies.Add(this);
        }

       


        
    }

    /// <summary>
    /// Fires only attacks whose ShouldAutoFire returns true, along DirectionToFire at speed 8.
    /// </summary>
    public void CheckBurstFire()
    {

        for (int i = 0; i < Attacks.Count(); ++i)
        {
            if (Attacks[i].ShouldAutoFire())
                Attacks[i].TryFire(transform.position, DirectionToFire, 8f);
        }
    }

    /// <summary>
    /// Each style closes a fixed fraction of the remaining gap per frame, rate times deltaTime.
    /// With rate 3.5 at 60 fps that is about 5.8% of the distance each frame, so the ally slows as
    /// it nears the target.
    /// </summary>
    virtual public void AttachedMotion()
    {
        StayVertical();
        fTimeTillNextFloat -= Time.deltaTime;


        switch(AttachToPlayerStyle)
        {
            case AttachStyle.orbit_player:


                // Every 0.5 to 2 seconds it picks a new offset: a random unit vector with y
                // mirrored upward and z set to -1.5, then doubled. This gives points up to 2 units
                // beside or above the player, at z -3.
                if (fTimeTillNextFloat <= 0)
                {
                    fTimeTillNextFloat += Random.value * 1.5f + 0.5f;
                    vOrbitDest = Random.onUnitSphere;
                    vOrbitDest.z = -1.5f;
                    if (vOrbitDest.y < 0)
                    {
                        vOrbitDest.y *= -1;
                    }

                    vOrbitDest *= 2.0f;

                    Debug.Log("wanna float here! " + vOrbitDest) ;
                }


                Vector3 cur = transform.position;

                Vector3 d = playerScript.transform.position + vOrbitDest;

                cur += 3.5f * Time.deltaTime * (d - cur);

                transform.position = cur;
                break;
            
            case AttachStyle.stick_to_player:
                {
                    // Eases only during the 1 second set on attachment; after that the ally just
                    // rides along as a child of the player.
                    if (fTimeTillNextFloat > 0)
                    {
                        Vector3 cur2 = transform.position;

                        Vector3 d2 = playerScript.transform.position + vOrbitDest;

                        cur2 += 1.5f * Time.deltaTime * (d2 - cur2);

                        transform.position = cur2;
                    }
                    break;
                }

            case AttachStyle.stack_on_head:
                {
                    // vStackOnHeadPosition is used as a world-space point, not as an offset added
                    // to the player's position like the other styles.
                    Vector3 cur3 = transform.position;

                    cur3 += 3.5f * Time.deltaTime * (vStackOnHeadPosition - cur3);

                    transform.position = cur3;
                    break;
                }
        }


        
    }

    /// <summary>
    /// Fires every attack along DirectionToFire at speed 8, without the ShouldAutoFire filter that
    /// CheckBurstFire applies.
    /// </summary>
    public virtual void TryAttack()
    {
        for (int i = 0; i < Attacks.Count(); ++i)
        {
            Attacks[i].TryFire(transform.position, DirectionToFire, 8.0f);
        }
    }
}
