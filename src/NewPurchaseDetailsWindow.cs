/*
 * Shows a store product's title, description and up to six reward rows with names, formatted
 * amounts and icons. It also sets a header image chosen by window type and shows the localized
 * price. Buying passes the product number to the IAP manager and closes the window at once.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewPurchaseDetailsWindow : MonoBehaviour
{
    #region VARIABLES

    //script references
    UI ui;
    MyIAPManager myIAPManager;
    StorePanelController storePanelController;

    //windows refernces
    public TextMeshProUGUI text_title;
    public TextMeshProUGUI text_description;
    public TextMeshProUGUI text_price;

    /// <summary>
    /// All three lists are indexed 0 to 5 directly, so each needs at least six entries.
    /// </summary>
    public List<TextMeshProUGUI> text_profits_type;
    public List<TextMeshProUGUI> text_profits_amount; 
    public List<Image> img_profits;

    int number;
    int type;

    public Image img_main;

    public Sprite sprite_tv;
    public Sprite sprite_ad;

    #endregion

    #region METHODS

    private void Awake()
    {
        ui = FindObjectOfType<UI>();
        myIAPManager = MyIAPManager.Instance;
        storePanelController = StorePanelController.Instance;
    }

    public void SetWindow(StorePanelController.Product product, int windowType)
    {
        // ReloadAmouts is called before the product's fields are read.
        storePanelController.ReloadAmouts();

        number = product.number;

        text_title.text = product.title;
        text_description.text = product.description;

        text_profits_type[0].text = product.profit_1_name;
        text_profits_type[1].text = product.profit_2_name;
        text_profits_type[2].text = product.profit_3_name;
        text_profits_type[3].text = product.profit_4_name;
        text_profits_type[4].text = product.profit_5_name;
        text_profits_type[5].text = product.profit_6_name;

        // The first amount is a plain number; rows 2 and 3 use IntegerSystem with true, rows 4 to
        // 6 with false.
        text_profits_amount[0].text = product.profit_1_amount.ToString();
        text_profits_amount[1].text = ui.IntegerSystem(product.profit_2_amount, true);
        text_profits_amount[2].text = ui.IntegerSystem(product.profit_3_amount, true);
        text_profits_amount[3].text = ui.IntegerSystem(product.profit_4_amount, false);
        text_profits_amount[4].text = ui.IntegerSystem(product.profit_5_amount, false);
        text_profits_amount[5].text = ui.IntegerSystem(product.profit_6_amount, false);

        // An icon is replaced only when both the image slot and the product icon are set;
        // otherwise the slot keeps its sprite. SetNativeSize resizes the image to the sprite's own
        // size.
        if (img_profits[0] != null && product.profit_1_icon != null)
        {
            img_profits[0].sprite = product.profit_1_icon;
            img_profits[0].SetNativeSize();
        }

        if (img_profits[1] != null && product.profit_2_icon != null)
        {
            img_profits[1].sprite = product.profit_2_icon;
            img_profits[1].SetNativeSize();
        }

        if (img_profits[2] != null && product.profit_3_icon != null)
        {
            img_profits[2].sprite = product.profit_3_icon;
            img_profits[2].SetNativeSize();
        }

        if (img_profits[3] != null && product.profit_4_icon != null)
        {
            img_profits[3].sprite = product.profit_4_icon;
            img_profits[3].SetNativeSize();
        }

        if (img_profits[4] != null && product.profit_5_icon != null)
        {
            img_profits[4].sprite = product.profit_5_icon;
            img_profits[4].SetNativeSize();
        }

        if (img_profits[5] != null && product.profit_6_icon != null)
        {
            img_profits[5].sprite = product.profit_6_icon;
            img_profits[5].SetNativeSize();
        }

        for (int i = 2; i < 6; i ++)
        {
            if(img_profits[i] == null)
            {
                img_profits[i].gameObject.SetActive(false);
                text_profits_type[i].gameObject.SetActive(false);
                text_profits_amount[i].gameObject.SetActive(false);
            }
        }

        // windowType 1 shows the ad sprite and 2 the TV sprite; any other value leaves img_main
        // unchanged.
        if(img_main != null)
        {
            if(windowType == 1)
            {
                img_main.sprite = sprite_ad;
                img_main.SetNativeSize();
            }
            else if(windowType == 2)
            {
                img_main.sprite = sprite_tv;
                img_main.SetNativeSize();
            }
            
        }

        text_price.text = myIAPManager.LocalizedPrice(number);
    }

    public void ButtonBuy()
    {
        // The window closes right after the purchase request, without waiting for its result.
        myIAPManager.BuySomeProduct(number);
        ButtonExit();  
    }

    public void ButtonExit()
    {
        Destroy(gameObject);
    }

    #endregion
}
