using UnityEngine;

public class LanguageController : MonoBehaviour {
    // Start is called before the first frame update
    void Start () {
        GameObject[] objects = GameObject.FindGameObjectsWithTag ("langspecific");
        if (objects == null) {
            return;
        }
        foreach (GameObject obj in objects) {
            // Objects stay active only if their name holds "_" plus the upper-cased language; "en"
            // keeps "Title_EN".
            string lang = "_" + GameManagerScript.language.ToUpper ();
            if (!obj.name.Contains (lang)) {
                obj.SetActive (false);

            } else {
                obj.SetActive (true);
            }
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
