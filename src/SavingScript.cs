/*
 * Persists game state through SaveSystem and works out how long the player was away. At start it
 * first measures the gap since the last saved time. It then raises loadAllDataEvent so subscribed
 * components read their own keys, converts the remaining ad and x2 boost seconds into extra
 * offline income, loads the daily-gift streak, and opens the welcome or prestige window.
 * SaveAllData raises saveAllDataEvent, stamps the current time and restarts a 30-second autosave
 * coroutine; pausing saves, and resuming after more than a minute away repeats the load path.
 * Typed Save/Load helpers, per-employee keys and a base64 grid encoder give other scripts a shared
 * key-value format.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class SavingScript : MonoBehaviour
{
    public delegate void Delegate();

    public StaffPanelController.Employee m_employee = new StaffPanelController.Employee();

    /// <summary>
    /// Raised at the start of LoadAllData, so subscribers such as SoundController restore their own
    /// keys before offline income is counted and boosts are applied.
    /// </summary>
    public static event Delegate loadAllDataEvent;
    /// <summary>
    /// Raised first in SaveAllData, so each subscriber writes its keys before the date stamp and
    /// the final SaveToDisk.
    /// </summary>
    public static event Delegate saveAllDataEvent;

    UI ui;
    /// <summary>
    /// Set in Awake; a component that reads Instance in its own Awake gets null unless this Awake
    /// ran first.
    /// </summary>
    private static SavingScript instance = null;
    DataContainer dataC;
    Notifications notifications;

    DateTime currentDate;
    DateTime oldDate;
    public DateTime giftDate;
    public TimeSpan normalTimeDifference;
    /// <summary>
    /// Whole seconds between the last saved DateString and now, 0 when none was saved; recomputed
    /// by LoadSimpleTime, LoadTime and CheckTimeOnPause.
    /// </summary>
    public int secondsDifference;
    /// <summary>
    /// Seconds since giftDate, which LoadTime uses to decide whether the daily streak continues or
    /// resets.
    /// </summary>
    public int giftSecondsDifference;

    /// <summary>
    /// Remaining seconds of each boost, saved under E0 and E1; LoadAllData spends the offline
    /// seconds against them.
    /// </summary>
    public int tvADCounter;
    public int x2BonusCounter;
    /// <summary>
    /// Extra offline income earned while each boost was still running; both are reset to 0 on every
    /// LoadAllData.
    /// </summary>
    public double income_offline_multiplier_tvAD;
    public double income_offline_multiplier_x2;

    public bool cloudInitialized;
    public bool loadFromCloud;
    public bool saveToCloud;

    public bool adShowing;

    /// <summary>
    /// Cleared by RemoveSave so no later save can rewrite the data just deleted.
    /// </summary>
    public bool canSave = true;

    public static SavingScript Instance
    {
        get { return instance; }   
    }

    void Awake() 
    {
        instance = this;

        ui = FindObjectOfType<UI>();
    }

    void Start ()
    {
        dataC = DataContainer.Instance;
        notifications = Notifications.Instance;

        // secondsDifference must be known before LoadAllData, which spends it against the boost
        // counters.
        LoadSimpleTime();
        LoadAllData();

        // Floors and persons are loaded only after the subscribers have restored their values
        // through loadAllDataEvent.
        dataC.LoadFloors();
        dataC.LoadPersons();

        ui.CHeckPriceEvent();
        ui.UpdateUIEvent();

        // Runs after LoadAllData and recomputes secondsDifference, restores income_all and updates
        // the daily-gift streak.
        LoadTime();

        // The welcome window needs a positive gap as well as some offline income; a stored date
        // later than now gives negative parts and so a negative sum.
        if (secondsDifference > 0 && dataC.income_offline > 0)
        {

            Debug.Log("WELCOME WINDOW");
            if (!dataC.afterPrestige) //warunek: jesli nie bylo prestige
            {

                ui.panel_welcome.SetActive(true);

                ui.SetWelcomeWindow();
            }

        }

        // The flag is cleared once the prestige window is shown, so it appears only once.
        if (dataC.afterPrestige == true)
        {

            ui.ShowNewPrestigeWindow();

            dataC.afterPrestige = false;
        }

        // ecomode 0 targets 60 fps; any other value targets 30 fps.
        if (DataContainer.Instance.ecomode == 0) //Best Experience
        {

            Application.targetFrameRate = 60;

        }
        else //Balanced
        {

            Application.targetFrameRate = 30;
        }
    }

    void OnApplicationQuit()
    {
        // Quitting within the first 30 seconds of runtime writes nothing.
        if (Time.realtimeSinceStartup > 30f)
        {
            SaveAllData();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // The else branch can only run on resume: a pause with more than 60 s of runtime already
        // passes this first test.
        if (pauseStatus == true && Time.realtimeSinceStartup > 30f)
       {
            SaveAllData();
        }
        else if(Time.realtimeSinceStartup > 60f)
        {
            int time = CheckTimeOnPause();
            // A resume after more than 60 s away reloads everything, unless adShowing was set, in
            // which case the time away is ignored.
            if(time > 60 && !adShowing)
            {
                // LoadTime comes first so that LoadAllData spends the fresh secondsDifference
                // against the boost counters.
                LoadTime();
                LoadAllData();

                ui.CHeckPriceEvent();
                ui.UpdateUIEvent();

                if (dataC.afterPrestige == false && dataC.income_offline > 0)
                {
                    ui.panel_welcome.SetActive(true);
                    ui.SetWelcomeWindow();
                }

                if (dataC.afterPrestige == true)
                {

                    ui.ShowNewPrestigeWindow();

                    dataC.afterPrestige = false;
                }
            }
            // Cleared on every resume past the 60 s mark, so only the pause right after an ad is
            // skipped.
            adShowing = false;
        }
    }

    /// <summary>
    /// Reads the DateString that SaveDateTime wrote when the app paused and returns the whole
    /// seconds since then; e.g. 1 day 2 h 3 min 4 s gives 4 + 180 + 7200 + 86400 = 93784.
    /// </summary>
    int CheckTimeOnPause()
    {
        currentDate = DateTime.Now;
        if (SaveSystem.HasKey("DateString"))
        {
            oldDate = DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("DateString")));

            //TimeSpan units
            TimeSpan difference = currentDate.Subtract(oldDate);
            normalTimeDifference = difference;
            secondsDifference = difference.Seconds + (difference.Minutes * 60) + (difference.Hours * 3600) + (difference.Days * 86400);

        }
        else
        {

            secondsDifference = 0;
        }


        return secondsDifference;
    }

    public void SaveInt(int integer, string name)
    {
        SaveSystem.SetInt(name, integer);
    }

    public int LoadInt(string name, int defaultValue = 0)
    {
        return SaveSystem.GetInt(name, defaultValue);
    }

    public void SaveFloat(float value, string name)
    {
        SaveSystem.SetFloat(name, value);
    }

    public float LoadFloat(string name)
    {
        return SaveSystem.GetFloat(name);
    }

    public void SaveDouble(double Value, string Name)
    {
        // The R format round-trips, so LoadDouble parses back exactly the same double.
        SaveSystem.SetString(Name, Value.ToString("R"));
    }

    public double LoadDouble(string Name)
    {
        double value = 1;

        // An unparsable stored string returns 0, because TryParse writes 0 to value on failure and
        // replaces the initial 1.
        double.TryParse(SaveSystem.GetString(Name), out value);
        return value;
    }

    public void SaveBool(bool Value, string Name)
    {
        SaveSystem.SetInt(Name, (Value ? 1 : 0));
    }

    public bool LoadBool(string Name)
    {
        // Any nonzero stored int reads as true.
        return (SaveSystem.GetInt(Name) == 0 ? false : true);
    }

    public void SaveString(string Value, string Name)
    {
        SaveSystem.SetString(Name, Value);
    }

    public string LoadString(string Name)
    {
        return SaveSystem.GetString(Name);
    }

    /// <summary>
    /// Each field goes under a two-character prefix plus the index, so employee 3's level is G43;
    /// LoadEmployee must keep the same prefixes.
    /// </summary>
    public void SaveEmployee(int idx, int name, int faceNumber, int buildingType, int lvl, int profitType_1, int profitType_2, int profitType_3, int profitA_1, int profitA_2, int profitA_3, int assigned)
    {
        SaveSystem.SetInt("G1" + idx, name);
        SaveSystem.SetInt("G2" + idx, faceNumber);
        SaveSystem.SetInt("G3" + idx, buildingType);
        SaveSystem.SetInt("G4" + idx, lvl);
        SaveSystem.SetInt("G5" + idx, profitType_1);
        SaveSystem.SetInt("G6" + idx, profitType_2);
        SaveSystem.SetInt("G7" + idx, profitType_3);
        SaveSystem.SetInt("G8" + idx, profitA_1);
        SaveSystem.SetInt("G9" + idx, profitA_2);
        SaveSystem.SetInt("GA" + idx, profitA_3);
        SaveSystem.SetInt("GB" + idx, assigned);

    }

    public StaffPanelController.Employee LoadEmployee(int idx)
    {
        StaffPanelController.Employee employee = new StaffPanelController.Employee();

        employee.name = SaveSystem.GetInt("G1" + idx);
        employee.faceNumber = SaveSystem.GetInt("G2" + idx);
        employee.buildingType = SaveSystem.GetInt("G3" + idx);
        employee.lvl = SaveSystem.GetInt("G4" + idx);
        employee.profitType_1 = SaveSystem.GetInt("G5" + idx);
        employee.profitType_2 = SaveSystem.GetInt("G6" + idx);
        employee.profitType_3 = SaveSystem.GetInt("G7" + idx);
        employee.profitA_1 = SaveSystem.GetInt("G8" + idx);
        employee.profitA_2 = SaveSystem.GetInt("G9" + idx);
        employee.profitA_3 = SaveSystem.GetInt("GA" + idx);
        employee.assigned = SaveSystem.GetInt("GB" + idx);

        return employee;
    }

    public void SaveDateTime()
    {
        // Times are stored as DateTime.ToBinary values in string form, and the loaders parse them
        // back with FromBinary.
        SaveSystem.SetString("DateString", DateTime.Now.ToBinary().ToString());
        SaveSystem.SetString("GiftDateString", giftDate.ToBinary().ToString());
    }

    /// <summary>
    /// Only computes secondsDifference and leaves gift state and DataContainer alone, so Start can
    /// call it before LoadAllData.
    /// </summary>
    public void LoadSimpleTime()
    {
        currentDate = DateTime.Now;
        if (SaveSystem.HasKey("DateString"))
        {
            oldDate = DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("DateString")));

            //TimeSpan units
            TimeSpan difference = currentDate.Subtract(oldDate);
            normalTimeDifference = difference;
            secondsDifference = difference.Seconds + (difference.Minutes * 60) + (difference.Hours * 3600) + (difference.Days * 86400);

        }
        else
        {
            secondsDifference = 0;
        }

        
    }

    public void LoadTime() //Nie są wywoływane żadne funkcje z innych skryptów bo to jest za wczesny etap gry - jest uzywane w Start()
    {
        Debug.Log("LOADTIME_START");

        // income_all keeps its current value when C1 was never saved.
        if (SaveSystem.HasKey("C1"))
        {
            dataC.income_all = LoadDouble("C1");
        }
 
        currentDate = DateTime.Now;
        // With no saved gift date, the gift gap below is about zero, so the streak stays
        // unchanged.
        if (SaveSystem.HasKey("GiftDateString"))
        {
            giftDate = DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("GiftDateString")));
        }
        else
        {
            giftDate = DateTime.Now;
        }

        if (SaveSystem.HasKey("DateString"))
        {
            oldDate = DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("DateString")));

            //TimeSpan units
            TimeSpan difference = currentDate.Subtract(oldDate);
            normalTimeDifference = difference;
            secondsDifference = difference.Seconds + (difference.Minutes * 60) + (difference.Hours * 3600) + (difference.Days * 86400);

            //TimeSpan units
            TimeSpan giftDifference = currentDate.Subtract(giftDate);
            giftSecondsDifference = giftDifference.Seconds + (giftDifference.Minutes * 60) + (giftDifference.Hours * 3600) + (giftDifference.Days * 86400);

            // One to two days since the gift date continues the streak; e.g. 30 hours is 108000 s,
            // so daysInARow goes up by one. Under one day nothing changes.
            if (giftSecondsDifference < 172800 && giftSecondsDifference >= 86400)
            {
                dataC.daysInARow++;

                // Collected flag 7 is cleared on every streak day, so that panel can be collected
                // again.
                if (dataC.newDayPanelsCollected[7] == 1)
                {
                    dataC.newDayPanelsCollected[7] = 0;
                }

                if (dataC.daysInARow > 7)
                {
                    dataC.newDayPanelsCollected[7] = 0;
                }

            }
            else if (giftSecondsDifference >= 172800)
            {
                dataC.daysInARow = 0;
                giftDate = DateTime.Now;

                for (int q = 0; q < 8; q++)
                {
                    dataC.newDayPanelsCollected[q] = 0;
                    SaveInt(dataC.newDayPanelsCollected[q], "C30" + q);
                }
                

            }
        }
        else
        {
           
            secondsDifference = 0;
        }



        Debug.Log("SECONDSDIFFERENCE: " + secondsDifference);
        Debug.Log("LOADTIME_END");

    }

    public void SaveAllData()
    {
        if(canSave)
        {
            // Subscribers write their keys first, and SaveToDisk is called last, after every
            // write.
            if (saveAllDataEvent != null)
            {
                saveAllDataEvent();
            }

            SaveDateTime(); //tutaj poza zdażeniem, zeby po ukonczeniu gry nie uznawalo, ze gracz jest w grze caly czas i zarabia

            // Stopping by name and starting again resets the 30-second autosave timer; when the
            // coroutine itself calls this, it is replaced by a fresh one.
            StopCoroutine("SavingCoroutine");
            StartCoroutine("SavingCoroutine");

            SaveInt(tvADCounter, "E0");
            SaveInt(x2BonusCounter, "E1");

            // Notifications are requested only after a minute of runtime and when the
            // notifications setting is 1.
            if (Time.realtimeSinceStartup > 60f && dataC.notifications == 1)
            {
                notifications.RequestAndroidNotifications();
                notifications.RequestiOSNotifications();
            }
            SaveSystem.SaveToDisk();
        }
      
    }
    public void LoadAllData()
    {
        Debug.Log("LOADALLDATA_START");

        if (loadAllDataEvent != null)
        {
            loadAllDataEvent();
        }
        // The offline income of the loaded businesses, which the boosts below add to.
        dataC.CountOfflineIncome();
        income_offline_multiplier_tvAD = 0;
        income_offline_multiplier_x2 = 0;

        tvADCounter = LoadInt("E0", 0);
        x2BonusCounter = LoadInt("E1", 0);

        // If the boost outlasted the time away, all offline income counts and the counter shrinks.
        // Otherwise only the covered share counts: income 900, counter 600 s and 1800 s away give
        // 900 * 600 / 1800 = 300, and the counter ends at 0.
        if (tvADCounter > 0)
        {
            if (secondsDifference <= tvADCounter)
            {
                tvADCounter -= secondsDifference;
                income_offline_multiplier_tvAD = dataC.income_offline;
            }
            else
            {
                income_offline_multiplier_tvAD = dataC.income_offline * tvADCounter / secondsDifference;
                tvADCounter = 0;
            }

        }

        // The x2 counter follows the same rule with its own remaining seconds.
        if (x2BonusCounter > 0)
        {
            if (secondsDifference <= x2BonusCounter)
            {
                x2BonusCounter -= secondsDifference;
                income_offline_multiplier_x2 = dataC.income_offline;
            }
            else
            {
                income_offline_multiplier_x2 = dataC.income_offline * x2BonusCounter / secondsDifference;
                x2BonusCounter = 0;
            }
        }

        if (dataC.money < 0)
        {
            dataC.money = Math.Abs(dataC.money);
        }

        Debug.Log("LOADALLDATA_END");

    }

    /// <summary>
    /// Deletes all saved data and blocks every later save for the rest of the session, including
    /// autosave and the quit and pause saves.
    /// </summary>
    public void RemoveSave()
    {
        SaveSystem.DeleteData();
        canSave = false;
    }

    /// <summary>
    /// Started only from SaveAllData; each tick saves again, which restarts this coroutine.
    /// </summary>
    private System.Collections.IEnumerator SavingCoroutine() //save every 30 sec.
    {
        WaitForSeconds wait = new WaitForSeconds(30.0f);
        while (true)
        {
            yield return wait;
            SaveAllData();
        }
    }

    /// <summary>
    /// Copies in 32 KB chunks until Read returns 0 at the end of the stream.
    /// </summary>
    public static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[32768];
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Encodes a 2D int array as base64 of a binary layout: row count, column count, then every
    /// value row by row, with -1, -1 for null. A 2×3 array becomes 8 ints, 32 bytes and 44 base64
    /// characters.
    /// </summary>
    public String generateAStringFromAnArray(int[,] arrayToSave)
    {

        String saveString = string.Empty;
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        if (arrayToSave == null)
        {
            bw.Write(-1);
            bw.Write(-1);
        }
        else
        {
            bw.Write(arrayToSave.GetLength(0));
            bw.Write(arrayToSave.GetLength(1));
            for (int i = 0; i < arrayToSave.GetLength(0); i++)
            {
                for (int j = 0; j < arrayToSave.GetLength(1); j++)
                {
                    bw.Write(arrayToSave[i, j]);
                }
            }
        }
        bw.Flush();
        saveString = Convert.ToBase64String(ms.ToArray());

        return saveString;
    }

    /// <summary>
    /// Reverses generateAStringFromAnArray. The negative header written for null returns null, and
    /// a string not in that layout throws from the base64 decoder or the binary reader.
    /// </summary>
    public int[,] loadAnArrayFromString(String s)
    {
        var data = Convert.FromBase64String(s);
        var ms = new MemoryStream(data);
        var br = new BinaryReader(ms);
        int rows = br.ReadInt32();
        int columns = br.ReadInt32();
        if (rows < 0 || columns < 0)
        {
            return null;
        }
        int[,] arr = new int[rows, columns];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                arr[i, j] = br.ReadInt32();
            }
        }

        return arr;
    }

    void OnKeyValueStoreInitialised(bool success)
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Records whether the cloud key-value store initialised; cloudInitialized is set only here.
    /// </summary>
    void OnKeyValueStoreDidInitialise(bool _success)
    {
        if (_success) //check if successfully initialised
        {
            Debug.Log("Successfully Initialised keys and values.");
            cloudInitialized = true;
        }
        else
        {
            Debug.Log("Failed initialising keys and values.");
            cloudInitialized = false;
        }
    }

    /// <summary>
    /// Only logs the result; no data is reloaded here.
    /// </summary>
    void OnKeyValueStoreDidSynchronise(bool _success) //triggers on external change
    {
        if (_success) //check if successfully synchronised
        {
            Debug.Log("Successfully synchronised in-memory keys and values.");
        }
        else
        {
            Debug.Log("Failed to synchronise in-memory keys and values.");
        }
    }
}
