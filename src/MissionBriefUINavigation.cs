/*
 * Moves UI focus to a given object through the EventSystem, which Awake finds by tag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MissionBriefUINavigation : MonoBehaviour
{
    private EventSystem es;
    public MissionBriefController MissionBriefControl;
    // Use this for initialization
    void Awake()
    {
        es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();

    }

    public void SetSelected(GameObject ObjectToSelect)
    {
        es.SetSelectedGameObject(ObjectToSelect);
        // Also fires OnSelect on the object's Selectable, which must exist or this throws.
        ObjectToSelect.GetComponent<Selectable>().OnSelect(null);
    }
}
