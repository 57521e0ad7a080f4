// Stand-in for UnityEngine.UI.Button: onClick with persistent listeners from data.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        // A click as the pointer would deliver it: only when active and interactable.
        internal bool Press()
        {
            if (!isActiveAndEnabled || !IsInteractable())
                return false;
            if (m_OnClick != null)
                m_OnClick.Invoke();
            return true;
        }
    }
}
