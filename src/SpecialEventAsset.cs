/*
 * Shows its object on wake only while the matching special event is on.
 */
using UnityEngine;

public class SpecialEventAsset : MonoBehaviour {
    public SpecialEvent specialEvent;

    void Awake() {
        bool showIcon = false;
        if(specialEvent != null) {            
            // Only the assigned event's type is used; the manager's own instance of that type
            // decides the status.
            SpecialEvent actualSpecialEvent = Manager<SpecialEventManager>.Instance.GetSpecialEvent(specialEvent.GetType());
            if(actualSpecialEvent != null && actualSpecialEvent.eventStatus == SpecialEvent.EVENT_STATUS_ON) {
                showIcon = true;
            }
        }
        gameObject.SetActive(showIcon);
    }
}
