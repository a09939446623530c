/*
 * Runs the in-game store panel: it switches between the basic and special tabs, keeps the diamond,
 * ticket and boost labels in step with the shared DataContainer, and applies purchase rewards.
 * BasicProductBuy pays for basic products in diamonds. It checks the balance, deducts the price
 * and then applies AddEffectBasic. Special products are started through MyIAPManager in
 * SpecialProductBuy, and their rewards are granted separately by AddEffectSpecial. The UI,
 * DataContainer, SavingScript and MyIAPManager instances are read once in Awake and cached, so
 * they must be set by then. Most state changes end with UpdateDiamondsText so the labels follow
 * the new balances.
 */
using System.Collections.Generic;
using UnityEngine;
using SubjectNerd.Utilities;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StorePanelController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton references, filled once in Awake and used by every later method; a later
    /// change of those instances is not picked up here.
    /// </summary>
    DataContainer dataC;
    UI ui;
    SavingScript savingScript;
    MyIAPManager myIAPManager;
    public delegate void Delegate();
    /// <summary>
    /// Static event raised from Awake, SetPricesEvent and OpenSpecialPanel; being static, handlers
    /// can subscribe without holding a reference to this component.
    /// </summary>
    public static event Delegate setPrices;

    [Reorderable]
    public Product[] products;

    [System.Serializable]
    public class Product
    {
        public int number;
        public string title;
        public string description;
        public double price;
        public int currency;
        /// <summary>
        /// Six parallel reward slots: the amount, name and icon with the same digit describe one
        /// reward. ReloadAmouts overwrites the slot 2 and slot 3 amounts from current income and
        /// the prestige target.
        /// </summary>
        public double profit_1_amount;
        public double profit_2_amount;
        public double profit_3_amount;
        public double profit_4_amount;
        public double profit_5_amount;
        public double profit_6_amount;
        public string profit_1_name;
        public string profit_2_name;
        public string profit_3_name;
        public string profit_4_name;
        public string profit_5_name;
        public string profit_6_name;
        public Sprite profit_1_icon;
        public Sprite profit_2_icon;
        public Sprite profit_3_icon;
        public Sprite profit_4_icon;
        public Sprite profit_5_icon;
        public Sprite profit_6_icon;
    }

    public GameObject productPanelPrefab;
    public GameObject panel_basic;
    public GameObject panel_special;
    public GameObject hud;
    public GameObject window;
    public GameObject n_dot;

    public GameObject iapWindow_TicketPack_prefab;
    public GameObject iapWindow_StarterPack_prefab;
    public GameObject iapWindow_DailyTicketsPack_prefab;
    public GameObject iapWindow_DailyDiamondsPack_prefab;
    public GameObject iapWindow_UltraPack_prefab;
    public GameObject iapWindow_EmployeeIPack_prefab;

    public float yOffset;
    public float b0yOffset;
    public RectTransform contentParent_special;
    public RectTransform contentParent_basic;
    public TextMeshProUGUI text_diamonds;
    public TextMeshProUGUI text_remainingTickets;
    public TextMeshProUGUI text_boost_1;
    public TextMeshProUGUI text_boost_2;
    public TextMeshProUGUI text_boost_3;
    public Button claimButton;
    /// <summary>
    /// Diamond cost of each basic product, indexed by the same number that BasicProductBuy and
    /// AddEffectBasic take.
    /// </summary>
    public List<int> basicProductsPrices;
    /// <summary>
    /// Labels filled in list order with the translation keys IAP_DESC_0, IAP_DESC_1 and so on, one
    /// key per index.
    /// </summary>
    public List<TextMeshProUGUI> text_descriptions_special;

    //PRIVATES
    private CanvasGroup basic_cg;
    private CanvasGroup special_cg;
    /// <summary>
    /// Backing field for Instance, overwritten in Awake, so the most recently awakened store panel
    /// is the one returned.
    /// </summary>
    private static StorePanelController instance = null;

    //SINGLETON
    public static StorePanelController Instance
    {
        get { return instance; }
    }

    //AWAKE
    void Awake()
    {
        instance = this;
        ui = UI.Instance;
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        myIAPManager = MyIAPManager.Instance;
        // Both panels need a CanvasGroup, because all tab switching goes through these two groups.
        basic_cg = panel_basic.GetComponent<CanvasGroup>();
        special_cg = panel_special.GetComponent<CanvasGroup>();

        // The basic tab starts hidden and unclickable; the special panel's group is left as set up
        // in the scene.
        basic_cg.alpha = 0;
        basic_cg.interactable = false;
        basic_cg.blocksRaycasts = false;

        // Titles and descriptions are filled before the first setPrices is raised below.
        LocalizeTexts();

        setPrices();
    }

    //START
    void Start()
    {
        // Labels are first drawn in Start, after every Awake has run; the daily free-diamond check
        // is left to UI.
        UpdateDiamondsText();
        ui.CheckDayForFreeDiamonds();
    }

    /// <summary>
    /// Public entry point for raising the static setPrices event from outside this class.
    /// </summary>
    public void SetPricesEvent ()
    {
        setPrices();
    }

    public void UpdateDiamondsText()
    {
		// Income is recounted first because the three boost labels below are multiples of
		// income_all.
		dataC.CountAllIncome();
        // <sprite=0> is a TextMeshPro inline sprite tag placed in front of the formatted diamond
        // count.
        text_diamonds.text = "<sprite=0>" + ui.IntegerSystem(dataC.diamonds, false); 
        text_remainingTickets.text = I2.Loc.LocalizationManager.GetTranslation("REMAINING TICKETS") + ": " + dataC.ad_tickets.ToString();
        // 21600, 43200 and 86400 are 6, 12 and 24 hours in seconds, matching AddEffectBasic cases
        // 1 to 3. With income_all at 10, this label shows 216000 as formatted by IntegerSystem.
        text_boost_1.text = I2.Loc.LocalizationManager.GetTranslation("GET") + " <sprite=2> " + ui.IntegerSystem(dataC.income_all * 21600, true) + " " + I2.Loc.LocalizationManager.GetTranslation("INSTANTLY");
        text_boost_2.text = I2.Loc.LocalizationManager.GetTranslation("GET") + " <sprite=2> " + ui.IntegerSystem(dataC.income_all * 43200, true) + " " + I2.Loc.LocalizationManager.GetTranslation("INSTANTLY");
        text_boost_3.text = I2.Loc.LocalizationManager.GetTranslation("GET") + " <sprite=2> " + ui.IntegerSystem(dataC.income_all * 86400, true) + " " + I2.Loc.LocalizationManager.GetTranslation("INSTANTLY");
    }

    /// <summary>
    /// Shows the basic tab and hides the special one. Alpha, interactable and blocksRaycasts are
    /// switched together so the hidden tab neither shows nor catches clicks meant for the visible
    /// one.
    /// </summary>
    public void OpenBasicPanel()
    {
        basic_cg.alpha = 1;
        basic_cg.interactable = true;
        basic_cg.blocksRaycasts = true;
        special_cg.alpha = 0;
        special_cg.interactable = false;
        special_cg.blocksRaycasts = false;
        UpdateDiamondsText();
    }

    /// <summary>
    /// Mirror of OpenBasicPanel that also clears this tab's notification dot and raises setPrices
    /// so handlers refresh the special product prices.
    /// </summary>
    public void OpenSpecialPanel()
    {
        basic_cg.alpha = 0;
        basic_cg.interactable = false;
        basic_cg.blocksRaycasts = false;
        special_cg.alpha = 1;
        special_cg.interactable = true;
        special_cg.blocksRaycasts = true;
        UpdateDiamondsText();
        n_dot.SetActive(false);

        setPrices();
    }
    

    /// <summary>
    /// Opens the detail window for a special product. The first chain picks the prefab and the
    /// second calls SetWindow on the matching window component. Both chains use the numbers 0 to 3,
    /// 5 and 6, so adding a product means extending both.
    /// </summary>
    public void ButtonDetails(int number)
    {
        if(number == 0)
        {
            window = Instantiate(iapWindow_TicketPack_prefab, Vector2.zero, Quaternion.identity);
        }
        else if(number == 1)
        {
            window = Instantiate(iapWindow_StarterPack_prefab, Vector2.zero, Quaternion.identity);
        }
        else if(number == 2)
        {
            window = Instantiate(iapWindow_DailyTicketsPack_prefab, Vector2.zero, Quaternion.identity);
        }
        else if(number == 3)
        {
            window = Instantiate(iapWindow_DailyDiamondsPack_prefab, Vector2.zero, Quaternion.identity);
        }
        else if(number == 5)
        {
            window = Instantiate(iapWindow_UltraPack_prefab, Vector2.zero, Quaternion.identity);
        }
        else if(number == 6)
        {
            window = Instantiate(iapWindow_EmployeeIPack_prefab, Vector2.zero, Quaternion.identity);
        }

        // Passing false keeps the prefab's local layout under the canvas instead of its world
        // placement. The anchored position is then zeroed so the window sits on its anchor.
        window.transform.SetParent(this.ui.canvas.transform, false);
        window.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

        if(number == 0)
        {
            window.GetComponent<NewPurchaseDetailsWindowTicketPack>().SetWindow();
        }
        else if(number == 1)
        {
            window.GetComponent<NewPurchaseDetailsWindowStarterPack>().SetWindow();
        }
        else if(number == 2)
        {
            window.GetComponent<NewPurchaseDetailsWindowDailyTicketPack>().SetWindow();
        }
        else if(number == 3)
        {
            window.GetComponent<NewPurchaseDetailsWindowDailyDiamondPack>().SetWindow();
        }
        else if(number == 5)
        {
            window.GetComponent<NewPurchaseDetailsWindowUltraPack>().SetWindow();
        }
        else if(number == 6)
        {
            window.GetComponent<NewPurchaseDetailsWindowEmployeeIPack>().SetWindow();
        }
    }

    /// <summary>
    /// Refreshes reward amounts for display: slot 2 becomes money scaled from current income and
    /// slot 3 the prestige target. With income_all at 5, entry 11 gets 300000 and every other entry
    /// gets 200000.
    /// </summary>
    public void ReloadAmouts()
    {
        dataC.CountAllIncome();
        for (int i = 0; i < products.Length; i++)
        {
            if(i == 11) //especial offer
            {
                products[i].profit_2_amount = dataC.income_all * 60000;
            }
            else
            {
                products[i].profit_2_amount = dataC.income_all * 40000;
            }
            products[i].profit_3_amount = dataC.target_prestige;
        }
    }

    public void ClaimDiamonds()
    {
        // The button is disabled before the grant, so a second tap cannot add daily_diamonds
        // twice; SetClaimButtonInteractible turns it back on.
        claimButton.interactable = false;
        ui.AddDiamonds(dataC.daily_diamonds);
        UpdateDiamondsText();
    }

    /// <summary>
    /// Re-enables claiming and lights both notification dots, the one on this panel and
    /// ui.n_dot_b5.
    /// </summary>
    public void SetClaimButtonInteractible()
    {
        claimButton.interactable = true;
        ui.n_dot_b5.SetActive(true);
        this.n_dot.SetActive(true);
    }

    /// <summary>
    /// Diamond purchase: the price is read by productNumber from basicProductsPrices, which must
    /// contain that index. A balance exactly equal to the price is enough. The diamonds are removed
    /// before the effect is applied. When the balance is short, nothing changes and UI shows its
    /// not-enough-diamonds message.
    /// </summary>
    public void BasicProductBuy(int productNumber)
    {
        if(dataC.diamonds >= basicProductsPrices[productNumber])
        {
            dataC.RemoveDiamonds(basicProductsPrices[productNumber]);
            AddEffectBasic(productNumber);
			UpdateDiamondsText();
        }else
        {
            this.ui.NotEnoughDiamondsShow();
        }
    }

    /// <summary>
    /// Only starts the store purchase; no reward is given here, because rewards come from
    /// AddEffectSpecial.
    /// </summary>
    public void SpecialProductBuy(int productNumber)
    {
       myIAPManager.BuySomeProduct(productNumber);
    }

    /// <summary>
    /// Grants the rewards of a special product and logs a GameAnalytics design event for it. Packs
    /// 0 to 11 add diamonds, money equal to income_all times a pack multiplier, and the current
    /// prestige target, while 12 to 17 add diamonds only. Any other number grants nothing, but the
    /// labels are still refreshed.
    /// </summary>
    public void AddEffectSpecial(int productNumber)
    {
        switch (productNumber) 
        {
            case 0: //ticket pack
                dataC.AddDiamonds(120);
                // Money uses income_all as last computed by CountAllIncome; with income_all at 5,
                // this pack adds 200000.
                dataC.AddMoney(dataC.income_all * 40000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 1;
                dataC.ad_tickets += 100;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:01-Tickets/Pack");
                break;
            case 1: //starter pack
                dataC.AddDiamonds(500);
                dataC.AddMoney(dataC.income_all * 60000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 1;
                // tvadMultiplier is assigned, not increased, so a second purchase leaves it at 2.
                dataC.tvadMultiplier = 2;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:02-Starter/Pack");
                break;
            case 2: //TICKETS-DAILY PACK 
                dataC.AddDiamonds(500);
                dataC.AddMoney(dataC.income_all * 60000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 2;
                // skipTicketsPerDay stacks: each purchase of this pack adds 2 more.
                dataC.skipTicketsPerDay += 2;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:03-Tickets/Daily/Pack");
                break;
            case 3: //DIAMONDS-DAILY PACK 
                dataC.AddDiamonds(1200);
                dataC.AddMoney(dataC.income_all * 80000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 2;
                // daily_diamonds is the amount ClaimDiamonds grants, so after this pack each claim
                // gives 20.
                dataC.daily_diamonds = 20;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:04-Diamonds/Daily/Pack");
                break;
            case 4: //GAMER PACK
                dataC.AddDiamonds(3200);
                dataC.AddMoney(dataC.income_all * 100000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 3;
                dataC.p100Box = 1;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:05-Gamer/Pack");
                break;
            case 5: //ULTRA PACK
                dataC.AddDiamonds(15000);
                dataC.AddMoney(dataC.income_all * 200000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 5;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:06-Ultra/Pack");
                break;
            case 6: //EMPLOYEE I PACK
                dataC.AddDiamonds(500);
                dataC.AddMoney(dataC.income_all * 60000);
                dataC.prestige_added += dataC.target_prestige;
                // The two additions give 4 employee boxes in total; packs 7 to 10 follow the same
                // pattern with totals of 8, 14, 22 and 33.
                dataC.boxes_employee += 1;
                dataC.boxes_employee += 3;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:07-Employee/Pack/1");
                break;
            case 7: //EMPLOYEE II PACK
                dataC.AddDiamonds(1200);
                dataC.AddMoney(dataC.income_all * 80000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 2;
                dataC.boxes_employee += 6;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:08-Employee/Pack/2");
                break;
            case 8: //EMPLOYEE III PACK
                dataC.AddDiamonds(3100);
                dataC.AddMoney(dataC.income_all * 100000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 4;
                dataC.boxes_employee += 10;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:09-Employee/Pack/3");
                break;
            case 9: //EMPLOYEE IV PACK
                dataC.AddDiamonds(6500);
                dataC.AddMoney(dataC.income_all * 120000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_employee += 7;
                dataC.boxes_employee += 15;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:10-Employee/Pack/4");
                break;
            case 10: //EMPLOYEE V PACK
                dataC.AddDiamonds(14000);
                dataC.AddMoney(dataC.income_all * 180000);
                dataC.prestige_added += dataC.target_prestige;
                dataC.boxes_bonus += 5;
                dataC.boxes_employee += 12;
                dataC.boxes_employee += 21;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:11-Employee/Pack/5");
                break;
            case 11: //SPECIAL OFFER PACK
                dataC.AddDiamonds(3500);
                dataC.AddMoney(dataC.income_all * 100000);
                dataC.ad_tickets += 50;
                dataC.prestige_added += dataC.target_prestige;
                // Records on UI that the offer was bought and the local time of purchase.
                ui.specialOfferBuyed = true;
                ui.specialOfferBuyDate = System.DateTime.Now;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:18-SpecialPack");
                break;
            case 12: //180 diamonds
                dataC.AddDiamonds(180);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:12-Diamonds/1");
                break;
            case 13: //500 diamonds
                dataC.AddDiamonds(500);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:13-Diamonds/2");
                break;
            case 14: //1200 diamonds
                dataC.AddDiamonds(1200);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:14-Diamonds/3");
                break;
            case 15: //3100 diamonds
                dataC.AddDiamonds(3100);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:15-Diamonds/4");
                break;
            case 16: //6500 diamonds
                dataC.AddDiamonds(6500);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:16-Diamonds/5");
                break;
            case 17: //14000 diamonds
                dataC.AddDiamonds(14000);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpecialPurchases:17-Diamonds/6");
                break;
            default:
                break;
        }
        UpdateDiamondsText();
    }

    /// <summary>
    /// Applies a basic product after BasicProductBuy has taken the diamonds. Cases 1 to 3 recount
    /// income first so the money matches the current rate. Cases 4 to 6 add 6, 12 or 24 hours'
    /// worth of seconds to the x2 bonus counter.
    /// </summary>
    void AddEffectBasic(int productNumber)
    {
        switch (productNumber) 
        {
            case 0: //5 Ad Tickets
                dataC.ad_tickets += 5;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:01-Ad/Tickets");
                break;
            case 1: //6h Boost
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 21600);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:02-6H/Boost");
                break;
            case 2: //12 Boost
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 43200);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:03-12/HBoost");
                break;
            case 3: //24 B00st 
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 86400);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:04-24H/Boost");
                break;
            case 4: //X2 6H
                // Time adds up, so buying this twice leaves 43200 seconds on the counter. The
                // countdown coroutine is started only when UI reports it is not already running,
                // so a second one is never started alongside it.
                savingScript.x2BonusCounter += 6 * 3600;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:05-X2/6H/Boost");
                
                if(!ui.x2CoroutineStarted)
                {
                    ui.StartX2IAPCounterCoroutine();
                }
                break;
            case 5: //X2 12H
                savingScript.x2BonusCounter += 12 * 3600;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:06-X2/12H/Boost");
                
                if(!ui.x2CoroutineStarted)
                {
                    ui.StartX2IAPCounterCoroutine();
                }
                break;
            case 6: //X2 24H
                savingScript.x2BonusCounter += 24 * 3600;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BasicPurchases:07-X2/24H/Boost");
                
                if(!ui.x2CoroutineStarted)
                {
                    ui.StartX2IAPCounterCoroutine();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills translated texts. products needs at least 11 entries, because indices 0 to 10 are
    /// written directly.
    /// </summary>
    private void LocalizeTexts()
    {
        for(int i = 0; i < text_descriptions_special.Count; i++)
        {
            text_descriptions_special[i].text = I2.Loc.LocalizationManager.GetTranslation("IAP_DESC_" + i.ToString ());
        }

        //SHOP PRODUCTS
        products[0].title = I2.Loc.LocalizationManager.GetTranslation("TICKETS PACK");
        products[1].title = I2.Loc.LocalizationManager.GetTranslation("STARTER PACK");
        products[2].title = I2.Loc.LocalizationManager.GetTranslation("TICKETS DAILY PACK");
        products[3].title = I2.Loc.LocalizationManager.GetTranslation("DIAMONDS DAILY PACK");
        products[4].title = I2.Loc.LocalizationManager.GetTranslation("GAMER PACK");
        products[5].title = I2.Loc.LocalizationManager.GetTranslation("ULTRA PACK");
        products[6].title = I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE PACK I");
        products[7].title = I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE PACK II");
        products[8].title = I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE PACK III");
        products[9].title = I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE PACK IV");
        products[10].title = I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE PACK V");

        products[0].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_0");
        products[1].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_1");
        products[2].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_2");
        products[3].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_3");
        products[4].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_4");
        products[5].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_5");
        products[6].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_6");
        products[7].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_7");
        products[8].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_8");
        products[9].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_9");
        products[10].description = I2.Loc.LocalizationManager.GetTranslation("IAP_DESCRIPTION_LONG_10");
    }
}
