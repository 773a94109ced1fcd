using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text is chosen once at Start; changing gameLanguage later does not update it.
/// </summary>
public class LanguageScript : MonoBehaviour
{
    public List<string> multi_text = new List<string>();
    public Text this_text;

    // Start is called before the first frame update
    void Start()
    {
        // multi_text needs an entry at every language index or this throws.
        this_text.text = multi_text[GlobalGameSettings.SharedInstance.gameLanguage];
    }

    // Update is called once per frame
    void Update()
    {
        
    }


}
