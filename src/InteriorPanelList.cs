/*
 * Drives one interior card in the interiors list. It shows the diamond price, buys the interior
 * when the player has enough diamonds, and applies it to the current room. The unlocked flag (0
 * locked, 1 unlocked) decides which of the two buttons is visible. That flag is stored under a key
 * built from the business and interior numbers. Static save, load and refresh events reach the
 * card only while it is enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InteriorPanelList : MonoBehaviour
{
    private IkeaPanelController ikeaPanelController;
    private IkeaMode ikeaMode;

    private SavingScript savingScript;
    private DataContainer dataC;
    private UI ui;

    public GameObject button_unlock;
    public GameObject button_apply;

    public int interiorNumber;
    public int businessNumber;

    public int price;

    public int unlocked;

    public TextMeshProUGUI text_price;

    private void Awake()
    {
        savingScript = SavingScript.Instance;
    }
    void Start()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        ikeaMode = IkeaMode.Instance;
        ikeaPanelController = IkeaPanelController.Instance;

        text_price.text = "<sprite=0> " + price.ToString();

        // This only switches the dot on, for a locked interior the player can already afford; it
        // never switches the dot off.
        if (unlocked == 0 && dataC.diamonds >= price && !ui.n_dot_b2.activeInHierarchy)
        {
            ui.n_dot_b2.SetActive(true);
        }
    }

    

    public void Unlock()
    {
        // On success the flag, its saved key, the buttons, the diamond total and the controller's
        // unlockedInteriors grid all change. Otherwise only the diamonds purchase window opens.
        if (dataC.diamonds >= price)
        {
            unlocked = 1;
            Save();
            SetPanel();

            dataC.RemoveDiamonds(price);

            ikeaPanelController.unlockedInteriors[businessNumber, interiorNumber] = 1;

            savingScript.SaveAllData();
        }
        else
        {
            ui.OpenDiamondsPurchaseWindow();
        }
        
    }

    public void Apply()
    {
        ikeaMode.actualRoom.GetComponent<RoomController>().SetRoom(businessNumber, interiorNumber);
    }

    public void SetPanel()
    {
        if (unlocked == 1)
        {
            button_unlock.SetActive(false);
            button_apply.SetActive(true);
        }
        else
        {
            button_unlock.SetActive(true);
            button_apply.SetActive(false);
        }
    }

    private void Save()
    {
        // The key for business 2, interior 3 is "UR_2_3". Load reads the same key with a default
        // of 0, so a card that was never saved starts locked.
        savingScript.SaveInt(unlocked, "UR_" + businessNumber + "_" + interiorNumber);
    }

    private void Load()
    {
        unlocked = savingScript.LoadInt("UR_" + businessNumber + "_" + interiorNumber, 0);
        SetPanel();
    }

    private void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
        IkeaPanelController.SetPanelsEvent += SetPanel;
    }

    private void OnDisable()
    {
       SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
        IkeaPanelController.SetPanelsEvent -= SetPanel;
    }
}
