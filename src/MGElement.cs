/*
 * A single tile in the games list. SetInfo fills the tile, or hides it when the name is empty, and
 * a click opens its link only while it is active. The activity flag also marks the tile as busy
 * for the panel's pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGElement:MonoBehaviour{
	public Image mainFace;
	public Text mainText;
	public Button mainButton;
    public GameObject myObject;
    public string myLink;
	public bool activity;


    void Awake(){
    }

    public void SetInfo(MGElementData data)
    {
        if (data.gameName == string.Empty)
        {
            HideMe();
            return;
        }
        activity = true;
        myObject.SetActive(true);
        Debug.Log("Activate MGElement");
        mainFace.sprite = data.gameFace;
        mainText.text = data.gameName;
        myLink = data.gameLink;
    }

	public void ClickOnMe(){
        if (activity)
        {
            Application.OpenURL(myLink);
        }
	}

    public void HideMe()
    {
        Debug.Log("HideMe MGElement");
        activity = false;
        myObject.SetActive(false);
    }
}
