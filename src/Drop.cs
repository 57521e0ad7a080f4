/*
 * Base for collectible objects, where subclasses supply the pickup message and the pickup rules
 * and effects live here. The base check accepts any living module. PickedUp plays a sound and logs
 * the message only for the player's ship, then adds a fade effect and turns off every child
 * collider.
 */
using UnityEngine;

public abstract class Drop : MonoBehaviour
{
    Collider _collider;
    Rigidbody _rigid;
    /// <summary>
    /// Cached after the first non-null lookup, which searches this object and its children.
    /// </summary>
    public Collider Collider
    {
        get
        {
            if(_collider == null)
            {
                _collider = GetComponentInChildren<Collider>();
            }

            return _collider;
        }
    }
    public Rigidbody Rigid
    {
        get
        {
            if(_rigid == null)
            {
                _rigid = GetComponent<Rigidbody>();
            }

            return _rigid;
        }
    }

    /// <summary>
    /// Subclasses can add conditions, and the base only refuses null and dead modules.
    /// </summary>
    public virtual bool CanBePickedUpBy(ShipModule module)
    {
        if(module == null) {
            return false;
        }
        if(!module.IsAlive) {
            return false;
        }
        return true;
    }

    public virtual void PickedUp(Ship ship)
    {
        if(ship == Player.PlayerShip)
        {
            SoundManager.PlaySound(SoundManager.GameSound.PICKUP_DEFAULT, transform.position, 0.5f);
            Manager<UIManager>.Instance.log.LogItem(PickUpMessage);
        }
        gameObject.AddComponent<EffectFade>();
        // Disables every collider on the drop and its children so it cannot be collected twice
        // while fading.
        foreach(Collider c in GetComponentsInChildren<Collider>()) {
            c.enabled = false;
        }
    }

    public abstract string PickUpMessage {
        get;
    }

}
