/*
 * Shows a popup by instantiating the CanvasPopUp prefab and filling its title and description from
 * Lang.mess, keyed by the fields of a PopUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMessage : SingletonBehaviour<GameMessage>
{
    [SerializeField] GameObject CanvasPopUp;


    /// <summary>
    /// Does nothing unless the title or text is longer than one character. The title row is turned
    /// on only for a title that long, and each call creates a new popup instance.
    /// </summary>
    public void ShowPopUp(PopUp popUp){
        if(popUp.title.Length > 1 || popUp.text.Length > 1){
            Transform win = Instantiate(CanvasPopUp).transform.Find("Win").Find("win");
            if(popUp.title.Length > 1){
                win.Find("ScrollView/Viewport/Content").Find("title").gameObject.SetActive(true);
                win.Find("ScrollView/Viewport/Content").Find("title").Find("text").GetComponent<Text>().text = Lang.mess[popUp.title];
            }
            win.Find("ScrollView/Viewport/Content").Find("desc").Find("text").GetComponent<Text>().text = Lang.mess[popUp.text];
            win.parent.parent.GetComponent<WindowPage>().EnableWin();
        }
    }

    [System.Serializable]
    public class PopUp{
        public string title;
        public string text;
    }

}
