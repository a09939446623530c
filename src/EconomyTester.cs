/*
 * Simulates play time in fast steps to test the economy. Each step adds one minute of income, buys
 * every affordable building or upgrade, and grants the periodic bonuses a player would collect.
 * The coroutine runs until prestige plus added prestige exceeds the target. During the run it
 * turns tutorials off and sets the TV ad multiplier to 4, and it restores both at the end. Texts
 * shows whether the tester is running and the simulated time as h:m:s.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using TMPro;


public class EconomyTester : MonoBehaviour
{
    DataContainer dataC;
    Upgradescontroller upgradesController;
    UI ui;
    Tutorials tutorials;
    public double m_seconds;
    int timeStep = 60; //seconds
    int incr_u_ratio;
    int b_time_ratio;
    int ufo_ratio;
    bool incrementing_b;
    bool incrementing_u;
    bool testerActive;

    public Color textColor;

    public TextMeshProUGUI text_active;
    public TextMeshProUGUI text_timer;

    private void Awake()
    {
        tutorials = FindObjectOfType<Tutorials>();
    }

    // Start is called before the first frame update
    void Start()
    {
        dataC = DataContainer.Instance;
        upgradesController = Upgradescontroller.Instance;
        ui = UI.Instance;
    }

    IEnumerator TesterMainCoroutine()
    {
        // A wait this short resumes on the next frame, so each frame simulates one 60-second step.
        WaitForSeconds wait = new WaitForSeconds(0.0001f);
        tutorials.tutorialsON = false;
        testerActive = true;
        ui.tvADMultiplier = 4;

        while(true)
        {
            // A step is skipped while a buying pass is still flagged as running.
            if(!incrementing_b && !incrementing_u)
            {
                MainTimerLoop();
            }
            else
            {
                Debug.Log("incrementing still runs!");
            }

            yield return wait;

            if (dataC.prestige + dataC.prestige_added > dataC.target_prestige)
            {
                tutorials.tutorialsON = true;
                testerActive = false;
                ui.tvADMultiplier = 1;
                break;
            }
        }
       
    }

    // Update is called once per frame
    void Update()
    {
      

    }

    void Texts()
    {
        if(testerActive)
        {
            text_active.text = "TESTER ACTIVE";
        }
        else
        {
            text_active.text = "TESTER INACTIVE";
        }

        // An m_seconds of 3725 gives 1, 2 and 5, shown as 1:2:5 with no zero padding.
        int hours = (int)(m_seconds / 3600);
        int minutes = (int)(m_seconds % 3600 / 60);
        int seconds = (int)(m_seconds % 3600 % 60);
        text_timer.text = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString();

    }

    void MainTimerLoop()
    {
        incr_u_ratio++;
        m_seconds += timeStep;
        b_time_ratio += timeStep;
        ufo_ratio += timeStep;
        dataC.AddMoney(dataC.income_all * timeStep);
        
        // Every 20th step buys upgrades; the other 19 steps buy buildings.
        if(incr_u_ratio == 20)
        {
            TryToIncrementUpgrade();
            incr_u_ratio = 0;
        }
        else
        {
            TryToIncrementBusiness();
        }

        // The counters use >, so the time bonus fires every 11 steps (660 s) and the UFO bonus
        // every 2 steps (120 s), not at exactly 600 and 90.
        if (b_time_ratio > 600)
        {
            b_time_ratio = 0;
            AddBusinessTimeBonus();
        }

        if (ufo_ratio > 90)
        {
            ufo_ratio = 0;
            AddUFOBonus();
        }
    }

    /// <summary>
    /// Upgrades every building whose price is within current money, then calls itself again while
    /// any purchase happened, so it ends only after a full pass buys nothing.
    /// </summary>
    void TryToIncrementBusiness()
    {
        incrementing_b = true;

        int count = 0;

        for (int i = 0; i < dataC.buildings.Count; i++)
        {
            if (dataC.buildings[i].upgradePrice <= dataC.money)
            {
                dataC.buildings[i].progressionUIPanel.Upgrade();
                count++;
            }
        }
        if(count == 0)
        {
            incrementing_b = false;
        }
        else
        {
            TryToIncrementBusiness();
        }
        
    }

    /// <summary>
    /// Works the same way as the building pass, but over the upgrade panels and their prices.
    /// </summary>
    void TryToIncrementUpgrade()
    {
        incrementing_u = true;

        int count = 0;

        for (int i = 0; i < upgradesController.upgradePanels.Count; i++)
        {
            if (upgradesController.upgradePanels[i].price <= dataC.money)
            {
                upgradesController.upgradePanels[i].UpgradeClicked();
                count++;
            }
        }

        if (count == 0)
        {
            incrementing_u = false;
        }
        else
        {
            TryToIncrementUpgrade();
        }

    }

    void AddUFOBonus()
    {
        // Random.Range with int arguments excludes 3, so the three cases are equally likely. Both
        // UFO cases recount income first and then grant ten times it.
        switch (Random.Range(0, 3))
        {
            case 0: //diamonds
                ui.AddDiamonds(1);
                break;
            case 1: //golden ufo  
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 10);
                break;
            case 2: //ufo
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 10);
                break;
            default:
                break;
        }
    }

    void AddBusinessTimeBonus()
    {
        // Grants 200 times income_all as it stands, without recounting income first.
        dataC.AddMoney(dataC.income_all * 200);
    }
    
}
