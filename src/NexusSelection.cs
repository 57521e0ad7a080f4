/*
 * Moves a highlight onto the selected map icon, copying its position and scale every frame. The
 * object is active only while a selection is set, so Update runs only then.
 */
using UnityEngine;

public class NexusSelection : MonoBehaviour
{
    MapIcon _selection;
    public MapIcon Selection
    {
        set
        {
            _selection = value;

            if (_selection != null)
                gameObject.SetActive(true);
            else
                gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(_selection != null){
            transform.position = _selection.transform.position;
            transform.localScale = _selection.transform.localScale;
        }
    }
}
