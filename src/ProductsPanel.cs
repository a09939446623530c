/*
 * Shows a store item's price. With currency 1 it shows the price after a sprite icon; with
 * currency 2 it asks the IAP manager for the localized price of listNumber. While enabled it is
 * subscribed to StorePanelController.setPrices, so prices refresh whenever the store raises that
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ProductsPanel : MonoBehaviour{
    MyIAPManager myIAPManager;
    public Button button_buy;
    public double price;
    public int listNumber;
    public int currency;
    public TextMeshProUGUI text_price;

    void Awake(){
    }

    void Start(){
	    SetPrice();
    }

    public void SetPrice(){
        myIAPManager = MyIAPManager.Instance;
        if(currency == 1){
            text_price.text = "<sprite=0>" + price.ToString();
        }else if(currency == 2){
            text_price.text = myIAPManager.LocalizedPrice(listNumber);//returns price with currency
        }
    }
    void OnEnable(){
        StorePanelController.setPrices += SetPrice;//Delegate from the store panel
    }
    void OnDisable(){
        StorePanelController.setPrices -= SetPrice;
    }
}
