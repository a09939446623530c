/*
 * Offers the UFO reward. Claim adds ten times the total income as money. ClaimX5 logs an analytics
 * event and starts a rewarded ad under the plane placement. Both destroy the window at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using GameAnalyticsSDK;

public class NewUFOWindow : MonoBehaviour {
	UI ui;
	DataContainer dataC;
	MyADManager myADManager;

	public TextMeshProUGUI text_description;

	void Awake(){
		dataC = DataContainer.Instance;
		ui = UI.Instance;
		myADManager = MyADManager.Instance;
	}

	public void SetWindow(){
	}
	public void Claim(){
        dataC.AddMoney(dataC.income_all * 10d);
		Destroy(gameObject);
	}
	public void ClaimX5(){
        GameAnalytics.NewDesignEvent("ADStarted:03-UFO");
        myADManager.ShowRewardedAd("rewarded_plane");
		Destroy(gameObject);
	}
}
