using UnityEngine;
using UnityEngine.UI;

public class KeyboardViewerScript : MonoBehaviour {
    public InputField inputfield;
    public GameObject OSK;
    // Start is called before the first frame update
    void Start () {
        // Only when a keyboard is assigned is the field focused and handed to it to type into.
        if (OSK != null) {
            inputfield.ActivateInputField ();
            OSK.GetComponent<OnScreenKeyboard> ().SetActiveFocus (inputfield);
        }
    }
}
