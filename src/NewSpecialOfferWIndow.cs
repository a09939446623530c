/*
 * Shows a time-limited store offer with four reward rows and its localized price, copying the
 * offer countdown text from the main UI every frame. Buying passes the product number to the IAP
 * manager and closes the window straight away.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewSpecialOfferWindow : MonoBehaviour
{
    #region VARIABLES

    //script references
    UI ui;
    MyIAPManager myIAPManager;
    StorePanelController storePanelController;

    public TextMeshProUGUI text_price;
    public TextMeshProUGUI text_time;

    public List<TextMeshProUGUI> text_profits_type;
    public List<TextMeshProUGUI> text_profits_amount;

    int number;

    #endregion

    #region METHODS

    private void Awake()
    {
        ui = FindObjectOfType<UI>();
        myIAPManager = MyIAPManager.Instance;
        storePanelController = StorePanelController.Instance;
    }

    private void Update()
    {
        // The timer text is copied from the main UI each frame rather than counted here.
        text_time.text = "TIME LEFT - " + ui.text_specialOfferTimer.text + " -";
    }

    public void SetWindow(StorePanelController.Product product)
    {
        // Set here as well so the text is correct before the first Update.
        text_time.text = "TIME LEFT - " + ui.text_specialOfferTimer.text + " -";

        number = product.number;

        storePanelController.ReloadAmouts();

        text_profits_type[0].text = product.profit_1_name;
        text_profits_type[1].text = product.profit_2_name;
        text_profits_type[2].text = product.profit_3_name;
        text_profits_type[3].text = product.profit_4_name;

        // The first amount is plain; rows 2 and 3 use IntegerSystem with true, row 4 with false.
        // Each list needs at least four entries.
        text_profits_amount[0].text = product.profit_1_amount.ToString();
        text_profits_amount[1].text = ui.IntegerSystem(product.profit_2_amount, true);
        text_profits_amount[2].text = ui.IntegerSystem(product.profit_3_amount, true);
        text_profits_amount[3].text = ui.IntegerSystem(product.profit_4_amount, false);

        text_price.text = myIAPManager.LocalizedPrice(number);
    }

    public void ButtonBuy()
    {
        // The window closes without waiting for the purchase result.
        myIAPManager.BuySomeProduct(number);
        ButtonExit();  
    }

    public void ButtonExit()
    {
        Destroy(gameObject);
    }

    #endregion
}
