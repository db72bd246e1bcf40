/*
 * At start, turns on Chartboost ad auto-caching and requests a home-screen interstitial if none is
 * cached yet. OpenBaner then shows that interstitial.
 */
using UnityEngine;

public class Market : MonoBehaviour{
	// Use this for initialization
	void Start () {

				ChartboostSDK.Chartboost.setAutoCacheAds(true);
				if(!ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen)){
					
					ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
					}
		}
		
		// Update is called once per frame
		void Update () {
		if(Input.GetKeyDown(KeyCode.S)){

				}
		}

	public void OpenBaner(){
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
		Debug.Log("BanerIsOpen");
		}

}
