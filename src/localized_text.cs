/*
 * On Start, fills the sibling Text with the current language's font and the string chosen by
 * stringType. OnValidate, which runs in the editor, only logs when no Text is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class localized_text : MonoBehaviour
{

    public localization.localized_strings_enum stringType;
    void Start()
    {
        Text myText = GetComponent<Text>();
        if (myText == null)
        {
            Debug.LogError("cant find Text");
            return;
        }

        myText.font = localization.Instance.GetFont();
        myText.text = localization.Instance.GetString(stringType);

    }

    void OnValidate()
    {
        Text myText = GetComponent<Text>();
        if (myText == null)
        {
            Debug.LogError("cant find Text");
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
