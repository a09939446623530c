/*
 * Drives the rewarded TV-ad popup. Each time the window is enabled it rebuilds its description,
 * the watch button state and the count of ads left today from the shared singletons. Watching
 * starts a rewarded ad and closes the window shortly after. The countdown label changes only
 * through UpdateTimerText, which other code may call; here it is reset only when the saved counter
 * is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using GameAnalyticsSDK;

public class NewTVadWindow : MonoBehaviour {
	UI ui;
	SavingScript savingScript;
	MyADManager myADManager;

	public TextMeshProUGUI text_description;
	public TextMeshProUGUI text_profitTime2;
	public TextMeshProUGUI text_availableAds;
	public Button button_watch;

	string txt;

	void Awake(){
		savingScript = SavingScript.Instance;
		ui = UI.Instance;
		myADManager = MyADManager.Instance;
	}

	public void SetWindow(){
		// A counter of 0 resets the countdown to 00:00:00 and also selects the second description
		// text below.
		if(savingScript.tvADCounter == 0){
			UpdateTimerText(0, 0, 0);
		}
		if(savingScript.tvADCounter > 0){
			txt = I2.Loc.LocalizationManager.GetTranslation("TV AD DESCRIPTION");
			LocalizationManager.ApplyLocalizationParams (ref txt);
			text_description.text = txt;
		}else{
			txt = I2.Loc.LocalizationManager.GetTranslation("TV AD DESCRIPTION 2");
			LocalizationManager.ApplyLocalizationParams (ref txt);
			text_description.text = txt;
		}
		if(ui.tvADAvailableADS > 0){
			button_watch.interactable = true;
		}else{
			button_watch.interactable = false;
		}
		text_availableAds.text = ui.tvADAvailableADS + " " + I2.Loc.LocalizationManager.GetTranslation("TIMES AVAILABLE TODAY");
	}

	public void UpdateTimerText(int hours, int minutes, int seconds){
        // D2 pads each part to two digits, so 5 h 3 min 9 s shows as " 05:03:09".
        text_profitTime2.text = " " + hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
	}

	public void WatchAD(){
        GameAnalytics.NewDesignEvent("ADStarted:01-TV");
		myADManager.m_placementName = "rewarded_tvAD";
		myADManager.ShowRewardedAd("rewarded_tvAD");
		// The close is delayed 0.3 s through Invoke, which finds ExitWindow by its name, so
		// renaming that method stops the window from closing.
		Invoke("ExitWindow", 0.3f);
	}
	public void ExitWindow(){
		gameObject.SetActive(false);
	}

	void OnEnable(){
		SetWindow();
	}
}
