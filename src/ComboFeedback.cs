/*
 * Shows a combo message by activating the object, setting its text and firing the Animator "In"
 * trigger; Hide plays "Out" once per Spawn, while ForceHide deactivates immediately.
 */
using UnityEngine;
using TMPro;

public class ComboFeedback : MonoBehaviour
{
    public TextMeshProUGUI feedbackText;
    public bool visible = false;

    void Awake()
    {
        this.gameObject.SetActive(false);
    }

    public void Spawn(string text)
    {
        this.visible = true;
        this.gameObject.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("In");
        
        if(this.feedbackText != null)
        {
            this.feedbackText.text = text;
        }
    }

    public void Hide() {

        // The visible flag keeps repeated Hide calls from firing the Out trigger more than once.
        if(visible)
        {
            visible = false;
            this.GetComponent<Animator>().SetTrigger("Out");
        }
    }

    public void ForceHide()
    {
        this.gameObject.SetActive(false);
    }

}
