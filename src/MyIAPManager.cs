/*
 * Sells consumable products through Unity IAP and turns each completed purchase into an in-game
 * reward. Products are identified by their position in three parallel name lists: a shared product
 * id, an App Store id and a Google Play id. A UI button calls BuySomeProduct with an index, which
 * shows a processing window and starts the purchase. ProcessPurchase later maps the bought id back
 * to its index, passes it to the store panel, saves and reports success. The store controller is
 * kept in static fields, so initialization runs once even if the object is created again.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class MyIAPManager : MonoBehaviour, IStoreListener
{
    public static MyIAPManager Instance
    {
        get
        {
            return instance;
        }
    }

    private static MyIAPManager instance = null;
    /// <summary>
    /// Null until OnInitialized runs; IsInitialized needs both fields, so purchases and localized
    /// prices wait for store setup.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Index order is the product number used by BuySomeProduct, LocalizedPrice, standardPrices and
    /// AddEffectSpecial; all three lists and standardPrices must keep the same order and length.
    /// </summary>
    private List<string> iapNames = new List<string> { "tickets_pack", "starter_pack", "tickets_daily_pack", "diamonds_daily_pack", "gamer_pack", "ultra_pack", "employee_1", "employee_2", "employee_3", "employee_4", "employee_5", "special_offer", "diamonds_1", "diamonds_2", "diamonds_3", "diamonds_4", "diamonds_5", "diamonds_6"};
    private List<string> iapNames_iOS = new List<string>{ "TICKETS_PACK", "STARTER_PACK", "TICKETS_DAILY_PACK", "DIAMONDS_DAILY_PACK", "GAMER_PACK", "ULTRA_PACK", "EMPLOYEE_PACK_1", "EMPLOYEE_PACK_2", "EMPLOYEE_PACK_3", "EMPLOYEE_PACK_4", "EMPLOYEE_PACK_5", "SPECIAL_OFFER", "DIAMONDS_1", "DIAMONDS_2", "DIAMONDS_3", "DIAMONDS_4", "DIAMONDS_5", "DIAMONDS_6"};
    private List<string> iapNames_Android = new List<string> { "tickets_pack", "starter_pack", "tickets_daily_pack", "diamonds_daily_pack", "gamer_pack", "ultra_pack", "employee_1", "employee_2", "employee_3", "employee_4", "employee_5", "special_offer", "diamonds_1", "diamonds_2", "diamonds_3", "diamonds_4", "diamonds_5", "diamonds_6" };

    /// <summary>
    /// Fallback prices, by product index, shown while the store is not initialized.
    /// </summary>
    public List<float> standardPrices;
    SavingScript savingScript;
    UI ui;
    StorePanelController storePanelController;
    StaffPanelController staffPanelController;
    BonusesPanelController bonusesPanelController;

    public GameObject window_processing;
    public GameObject wp_button_exit;
    public TextMeshProUGUI wp_text_description;
    /// <summary>
    /// Set when a purchase is processed so that closing the processing window opens the rate panel
    /// once.
    /// </summary>
    bool success;

    static private System.Action<bool> afe;


    void Awake()
    {
        instance = this;

        savingScript = SavingScript.Instance;
        storePanelController = FindObjectOfType<StorePanelController>();
        staffPanelController = FindObjectOfType<StaffPanelController>();
        bonusesPanelController = FindObjectOfType<BonusesPanelController>();
    }

    void Start()
    {
        // The controller is static, so a second instance of this object skips a new
        // initialization.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        ui = UI.Instance;
    }

    /// <summary>
    /// BuyProductID hides the processing window when it hands the purchase to the store, and the
    /// next line shows it again, so the window is visible in every outcome.
    /// </summary>
    public void BuySomeProduct(int nr)
    {
        BuyProductID(iapNames[nr]);
        window_processing.SetActive(true);
        staffPanelController.ReloadButtons();
        bonusesPanelController.UpdatePriceText();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each product is registered as consumable under its shared id, with its Google Play and
        // App Store ids taken from the same index.
        for (int i = 0; i < iapNames.Count; i++)
        {
            builder.AddProduct(iapNames[i], ProductType.Consumable, new IDs
                {
                    { iapNames_Android[i], GooglePlay.Name},
                    { iapNames_iOS[i], AppleAppStore.Name},
                }
            );
        }

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // Only products the store returned and marked available are bought; otherwise the
                // processing window shows the reason and its exit button.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    wp_text_description.text = LocalizationManager.GetTranslation("PURCHASING PRODUCT") + ": " + product.definition.id;
                    wp_button_exit.SetActive(false);
                    window_processing.SetActive(false);
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    wp_text_description.text = "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase";
                    wp_button_exit.SetActive(true);
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                wp_text_description.text = "BuyProductID FAIL. Not initialized.";
                wp_button_exit.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            wp_text_description.text = "BuyProductID: FAIL. Exception during purchase. " + e;
            wp_button_exit.SetActive(true);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only attempted on Apple platforms; elsewhere it logs and returns without
        // doing anything.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");



        // Storing these makes IsInitialized true, enabling purchases and real localized prices.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        // The failure is shown to the player only if a purchase window is currently open.
        if (window_processing.activeInHierarchy)
        {
            wp_button_exit.SetActive(true);
            wp_text_description.text = "PURCHASING FAILED: " + error;
        }
    }

    /// <summary>
    /// The product id is matched exactly against iapNames, and the matching index picks the reward
    /// in storePanelController. Returning Complete tells Unity IAP the purchase is finished, so it
    /// is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = false;
        for (int i = 0; i < iapNames.Count; i++)
        {
            if (string.Equals(args.purchasedProduct.definition.id, iapNames[i], StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                storePanelController.AddEffectSpecial(i);
                validPurchase = true;
                break;
            }
        }

        if (!validPurchase)
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        success = true;
        savingScript.SaveAllData();
        wp_button_exit.SetActive(true);
        wp_text_description.text = LocalizationManager.GetTranslation("PURCHASE SUCCESS");

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The failure reason is written into the processing window, and its exit button is shown so
    /// the player can close it.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        wp_button_exit.SetActive(true);
        wp_text_description.text = "PURCHASING FAILED: " + failureReason;
    }

    /// <summary>
    /// Before the store is ready, for example with a standardPrices entry of 4.99, this returns "$
    /// 4.99" instead of the store's localized string.
    /// </summary>
    public string LocalizedPrice(int productNumber)
    {
        if (IsInitialized())
        {
            return m_StoreController.products.WithID(iapNames[productNumber]).metadata.localizedPriceString;
        }
        else
        {
            return "$ " + standardPrices[productNumber].ToString();
        }
    }

    /// <summary>
    /// Closing after a successful purchase shows the rate panel and then clears the flag.
    /// </summary>
    public void ExitProcessWindow()
    {
        window_processing.SetActive(false);

        if (success)
        {
            ui.ShowRatePanel();
            success = false;
        }
    }

}
