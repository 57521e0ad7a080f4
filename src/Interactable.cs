/*
 * Base for objects the player can interact with: each registers with Player in Start. Focus calls
 * set or clear the UI interaction prompt's target and track it in _hasFocus. Subclasses supply
 * Interact.
 */
using UnityEngine;

/// <summary>
/// An in game object the player can interact with by pressing X
/// </summary>
public abstract class Interactable : MonoBehaviour, IComponent {

    public float radius;

    private bool _hasFocus = false;

    protected virtual void Start() {
        Player.RegisterInteractable(this);
    }

    public abstract void Interact();

    public virtual bool CanPlayerInteract { get {
            return true;
        } }

    public bool HasFocus {
        get { return _hasFocus; }
    }

    public virtual void SetAsFocus() {
        Manager<UIManager>.Instance.interactionPrompt.Focus = this;
        _hasFocus = true;
    }

    public virtual void ClearFocus() {
        // Clears the prompt's target unconditionally, even if another Interactable has taken focus
        // since.
        Manager<UIManager>.Instance.interactionPrompt.Focus = null;
        Debug.Log(this + " lost focus");
        _hasFocus = false;
    }

    public GameObject GameObject {
        get { return gameObject; }
    }
}
