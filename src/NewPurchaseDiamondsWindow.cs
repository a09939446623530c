/*
 * Runs the diamond store window, with in-app product prices and a rewarded-ad button. Store
 * buttons and price labels share an index, and adding 12 to it gives the product number. SetWindow
 * starts a coroutine that polls Appodeal every half second. When an ad is ready, the ad button
 * shows its icon and is clickable; otherwise it shows text and is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class NewPurchaseDiamondsWindow : MonoBehaviour
{
    private UI ui;
    private MyIAPManager myIAPManager;
    private StorePanelController storePanelController;
    private MyADManager myADManager;

    public GameObject offlineAdButton_icon;
    public GameObject offlineAdButton_text;

    public List<TextMeshProUGUI> text_prices;

    public Button button_ad;

    private void Awake()
    {
        ui = FindObjectOfType<UI>();
        myIAPManager = MyIAPManager.Instance;
        storePanelController = StorePanelController.Instance;
        myADManager = FindObjectOfType<MyADManager>();
    }


    public void SetWindow()
    {
        StartCoroutine(CheckADAvailibility());

        // The loop starts at 1, so text_prices[0] is never filled here. Label 3 shows product 15,
        // which matches ButtonBuy(3).
        for (int i = 1; i < text_prices.Count; i++)
        {
            text_prices[i].text = myIAPManager.LocalizedPrice(i + 12);
        }
    }

    public void ButtonBuy(int number)
    {
        myIAPManager.BuySomeProduct(number + 12);
        ButtonExit();
    }

    public void ButtonAD()
    {
        GameAnalytics.NewDesignEvent("ADStarted:06-DiamondsPack");
        // The placement name is stored on the manager before the ad is shown under that same name.
        myADManager.m_placementName = "rewarded_DiamondsPack";
        myADManager.ShowRewardedAd("rewarded_DiamondsPack");
    }

    public void ButtonExit()
    {
        StopCoroutine(CheckADAvailibility());
        // Deactivating the window instead of destroying it keeps it for reuse. It also halts
        // coroutines running on this object.
        gameObject.SetActive(false);
    }

    private IEnumerator CheckADAvailibility()
    {
        // The wait object is created once and reused on every poll.
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        while (true)
        {
            if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO) || AppodealAds.Unity.Api.Appodeal.isPrecache(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
            {
                offlineAdButton_icon.SetActive(true);
                offlineAdButton_text.SetActive(false);

                button_ad.interactable = true;

                StopCoroutine(CheckADAvailibility());
            }
            else
            {
                offlineAdButton_icon.SetActive(false);
                offlineAdButton_text.SetActive(true);

                button_ad.interactable = false;
            }
            yield return wait;
        }
    }
}
