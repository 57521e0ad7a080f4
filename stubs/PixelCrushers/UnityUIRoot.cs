// Stand-in for PixelCrushers.DialogueSystem.UnityUIRoot: a UI root that activates its GameObject.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class UnityUIRoot : AbstractUIRoot
    {
        // The object shown on Open and hidden on Close; none leaves it to the dialogue UI.
        public GameObject root;

        public override void Show()
        {
            if (root != null)
                root.SetActive(true);
        }

        public override void Hide()
        {
            if (root != null)
                root.SetActive(false);
        }
    }
}
