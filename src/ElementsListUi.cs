/*
 * Shows one sprite from elementsList at a time and slides to the previous or next one, wrapping
 * around at the ends. It uses two image slots that swap roles after each slide. A click picks the
 * new index, SetCurElement loads that sprite into the idle slot at one edge, and Update drives
 * MooveElements each frame until both slots have moved. The finished choice then goes to
 * uiCon.ChangeMGraphick with myElement, and clicks during a slide are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ElementsListUi : MonoBehaviour {

	public UIController uiCon;
	public GraphicElement myElement;
	[Header("Current shoved element index")]
	[SerializeField]
	int currentElementShowe;
	[Header("Used elements")]
	[SerializeField]
	RectTransform[] elementsRect = new RectTransform[2];
	[SerializeField]
	Image[] elementsImage = new Image[2];
	[Header("Imput source images")]
	[SerializeField]
	List<Sprite> elementsList = new List<Sprite>();
	//private
	Vector2 midPos = Vector2.zero;
	Vector2 lefPos = new Vector2(-145,0);
	Vector2 rigPos = new Vector2(145,0);
	int curIndexShove = 0;
	int nextIndexShove = 1;
	bool isLeftDir = false;
	bool mooveComplete = true;
	float speed = 5;
	float mooveCounter = 0;

	public List<Sprite> ElementsList {
		get {
			return elementsList;
		}
		set {
			elementsList = value;
		}
	}
	public int CurrentElementShowe {
		get {
			return currentElementShowe;
		}
		private set {
			currentElementShowe = value;
		}
	}


	void Start () {
		SetStartElement ();
	}

	public void ClickLeft () {
		if(!mooveComplete) return;
		currentElementShowe --;
		if(currentElementShowe < 0)
			currentElementShowe = elementsList.Count - 1;
		SetCurElement (currentElementShowe, true);
	}
	public void ClickRight () {
		if(!mooveComplete) return;
		currentElementShowe ++;
		if(currentElementShowe >= elementsList.Count)
			currentElementShowe = 0;
		SetCurElement (currentElementShowe, false);
	}
	void SetCurElement (int index, bool left) {
		// 0*(-1)+1 = 1 and 1*(-1)+1 = 0, so the new sprite always goes into the slot that is not
		// on screen.
		nextIndexShove = curIndexShove * (-1) + 1;
		// A left click brings the new image in from x = 145, and a right click brings it in from x
		// = -145.
		elementsRect[nextIndexShove].anchoredPosition = left? rigPos : lefPos;
		elementsImage[nextIndexShove].sprite = elementsList[index];
		isLeftDir = left;
		mooveComplete = false;
	}
	void Update () {
		if(!mooveComplete) {
			mooveComplete = MooveElements ();
		}
	}
	bool MooveElements () {
		// At speed 5 a slide ends after about 0.2 s; Lerp clamps at 1, so any overshoot lands
		// exactly on the end points.
		mooveCounter += Time.deltaTime * speed;		
		if (isLeftDir) {
			elementsRect [nextIndexShove].anchoredPosition = Vector2.Lerp (rigPos, midPos, mooveCounter);
			elementsRect [curIndexShove].anchoredPosition = Vector2.Lerp (midPos, lefPos, mooveCounter);
		} else {
			elementsRect [nextIndexShove].anchoredPosition = Vector2.Lerp (lefPos, midPos, mooveCounter);
			elementsRect [curIndexShove].anchoredPosition = Vector2.Lerp (midPos, rigPos, mooveCounter);
		}
		if (mooveCounter >= 1) {
			curIndexShove = curIndexShove * (-1) + 1;
			mooveCounter = 0;
			uiCon.ChangeMGraphick (myElement, currentElementShowe);
			return true;
		}
		return false;
	}

	public void SetStartElement () {
		curIndexShove = 0;
		nextIndexShove = 1;
		// An index past the end falls back to 0; with an empty list no slot is filled or moved.
		currentElementShowe = (elementsList.Count > 0 && currentElementShowe < elementsList.Count)? currentElementShowe : 0;
		if(elementsList.Count > 0 && currentElementShowe < elementsList.Count) {
		elementsImage [curIndexShove].sprite = elementsList [currentElementShowe];
		elementsRect [nextIndexShove].anchoredPosition = rigPos;
		elementsRect [curIndexShove].anchoredPosition = midPos;
		}
	}
	public void SetStartElement (int startElement) {
		currentElementShowe = startElement;
		SetStartElement ();
	}
}
