/*
 * Shows the detail window for one in-app pack. SetWindow fills in the localized price and the
 * money and prestige amounts. ButtonBuy requests product 1, and the window destroys itself after a
 * buy or an exit.
 */
using UnityEngine;
using TMPro;

public class NewPurchaseDetailsWindowStarterPack : MonoBehaviour
{
    private UI ui;
    private DataContainer dataC;
    private MyIAPManager myIAPManager;
    private StorePanelController storePanelController;

    public TextMeshProUGUI text_price;
    public TextMeshProUGUI text_moneyAmount;
    public TextMeshProUGUI text_prestigeAmount;

    private int type = 0;

    private int number = 1; //pak, 2-tickets

    private void Awake()
    {
        ui = FindObjectOfType<UI>();
        myIAPManager = MyIAPManager.Instance;
        storePanelController = StorePanelController.Instance;
        dataC = DataContainer.Instance;
    }


    public void SetWindow()
    {
        storePanelController.ReloadAmouts();
        dataC.CountAllIncome();
        // The money shown is income_all times 60000, read after CountAllIncome runs. For example,
        // 150 becomes 9,000,000 before IntegerSystem formats it.
        text_moneyAmount.text = ui.IntegerSystem(dataC.income_all * 60000, true);
        text_prestigeAmount.text = ui.IntegerSystem(dataC.target_prestige, true);

        text_price.text = myIAPManager.LocalizedPrice(number);
    }

    public void ButtonBuy()
    {
        myIAPManager.BuySomeProduct(number);
        // The window closes as soon as the purchase request has been made.
        ButtonExit();
    }

    public void ButtonExit()
    {
        Destroy(gameObject);
    }
}
