// Stand-in for the on-screen keyboard that KeyboardViewerScript hands its field to: a small working replacement.
using UnityEngine;
using UnityEngine.UI;

public class OnScreenKeyboard : MonoBehaviour
{
    /// <summary>The field that its keys type into.</summary>
    public InputField focus { get; private set; }

    public void SetActiveFocus(InputField field)
    {
        focus = field;
    }
}
