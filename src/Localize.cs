/*
 * Fills a UI Text or a TextMesh on this object with localized strings from Lang.mess. It writes
 * the first key's text, optionally forced to upper or lower case, plus BetweenText, then
 * optionally the second key's text plus BetweenText2. OnEnable does this each time the object is
 * enabled. If the table is still empty it leaves isInit false, so Start tries once more.
 */
using UnityEngine;
using UnityEngine.UI;


public class Localize : MonoBehaviour
{
    [SerializeField]
    private TypeText typeText;

    public string LocalizeText;
    public string BetweenText;

    public string LocalizeText2;
    public string BetweenText2;

    public bool ToUpper;
    public bool ToLower;
    private bool isInit;

    /// <summary>
    /// Assigned only when LocalizeText is non-empty, so with no first key the case conversion and
    /// output start from whatever an earlier enable left here.
    /// </summary>
    private string end_text = string.Empty;

    public void OnEnable()
    {
        if (Lang.mess.Count > 0)
        {
            isInit = true;
            if (LocalizeText.Length > 0)
            {
                end_text = string.Empty + Lang.mess[LocalizeText];
            }

            // ToUpper runs first, so with both flags set the text ends lowercase; neither
            // conversion touches BetweenText or the second key's text.
            if (ToUpper)
            {
                end_text = end_text.ToUpper();
            }
            if (ToLower)
            {
                end_text = end_text.ToLower();
            }

            switch (typeText)
            {
                case TypeText.CanvasText:
                    gameObject.GetComponent<Text>().text = end_text + BetweenText;
                    break;
                case TypeText.TextMesh:
                    gameObject.GetComponent<TextMesh>().text = end_text + BetweenText;
                    break;
            }

            // The second part is appended after the first, e.g. keys giving "Fuel" and "Litres"
            // with BetweenText " " and BetweenText2 ":" give "Fuel Litres:".
            if (LocalizeText2.Length > 0)
            {
                switch (typeText)
                {
                    case TypeText.CanvasText:
                        gameObject.GetComponent<Text>().text += Lang.mess[LocalizeText2] + BetweenText2;
                        break;
                    case TypeText.TextMesh:
                        gameObject.GetComponent<TextMesh>().text += Lang.mess[LocalizeText2] + BetweenText2;
                        break;
                }
            }
        }
        else
        {
            isInit = false;
        }
    }

    private void Start()
    {
        if (!isInit)
        {
            OnEnable();
        }
    }

    private enum TypeText
    {
        CanvasText,
        TextMesh
    }
}
