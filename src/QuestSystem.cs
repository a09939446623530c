/*
 * Quests set in the inspector: a business reaching a level, or a number of hires. The current one
 * is checked after every purchase and hire, pays its diamonds through UI.AddDiamonds when met and
 * the next one follows. The quest button (shown from apartment lvl 50) opens the quest panel, whose
 * text shows the current quest, its progress and its reward. The current quest's index is kept
 * through SavingScript's save and load events.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class QuestSystem : MonoBehaviour
{
    [System.Serializable]
    public class Quest
    {
        // true: a number of hires (dataC.buyedEmployees), false: a business reaching a level.
        public bool hires;
        // Index into dataC.buildings; unused for hires.
        public int buildingNumber;
        // The level to reach, or the number of hires.
        public int target;
        public double diamonds;
    }

    private static QuestSystem instance;

    public static QuestSystem Instance
    {
        get
        {
            return instance;
        }
    }

    private DataContainer dataC;
    private SavingScript savingScript;
    private UI ui;

    public Quest[] quests;
    private int currentQuest;

    public GameObject questButton;
    public GameObject questPanel;
    public TextMeshProUGUI text_quest;

    private void Awake()
    {
        instance = this;

        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;
    }

    public void CheckIfCompleted()
    {
        while (currentQuest < quests.Length && QuestProgress() >= quests[currentQuest].target)
        {
            ui.AddDiamonds(quests[currentQuest].diamonds);
            currentQuest++;
        }
    }

    public void ShowQuest()
    {
        if (currentQuest >= quests.Length)
        {
            text_quest.text = LocalizationManager.GetTranslation("QUEST ALL COMPLETED");
            return;
        }

        Quest quest = quests[currentQuest];
        string goal;
        if (quest.hires)
        {
            goal = LocalizationManager.GetTranslation("QUEST HIRE EMPLOYEES") + " " + quest.target;
        }
        else
        {
            goal = dataC.buildings[quest.buildingNumber].objectNameLocalized + " - " + LocalizationManager.GetTranslation("QUEST REACH LVL") + " " + quest.target;
        }

        text_quest.text = goal + "\n" + QuestProgress() + " / " + quest.target + "\n<sprite=0> " + ui.IntegerSystem(quest.diamonds);
    }

    // The quest button.
    public void OpenQuestPanel()
    {
        questPanel.SetActive(true);
        ShowQuest();
    }

    // The quest panel's close button.
    public void CloseQuestPanel()
    {
        questPanel.SetActive(false);
    }

    private int QuestProgress()
    {
        if (quests[currentQuest].hires)
        {
            return dataC.buyedEmployees;
        }

        return dataC.buildings[quests[currentQuest].buildingNumber].lvl;
    }

    void Save()
    {
        savingScript.SaveInt(currentQuest, "Q0");
    }

    void Load()
    {
        currentQuest = savingScript.LoadInt("Q0");
    }

    void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }

    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
