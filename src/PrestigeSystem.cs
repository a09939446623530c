/*
 * Handles the prestige map and the new-tower flow. MapOpen picks the current city from the
 * prestige level, fills the prestige labels, raises mapOpenEvent for listeners and shows only the
 * cities already unlocked. NewTower, BuyTower and the exit methods switch between the new-tower,
 * movement-type and can't-buy windows. Buying is allowed once total prestige reaches
 * target_prestige.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PrestigeSystem : MonoBehaviour {
    //Delegate to Map open. From this script we get the list of cities and enable needed ones
    public delegate void Delegate();
    public static Delegate mapOpenEvent;

    DataContainer dataC;
    SavingScript savingScript;
    UI ui;

    public GameObject window_newTower;
    public GameObject window_typeOfMovement;
    public GameObject window_cantBuy;
    public bool canBuild = false;

    public TextMeshProUGUI text_prestige;
    public TextMeshProUGUI text_targetPrestige;
    public TextMeshProUGUI text_prestige2;
    public TextMeshProUGUI text_profit;
    public TextMeshProUGUI text_description;
    public List<string> cityNames;
    public List<string> countryNames;
    public List<GameObject> cities;
    public int currentCity;
    public bool anyWindowOpen = false;

    void Awake(){
        dataC = DataContainer.Instance;
        ui = UI.Instance;
    }
    public void MapOpen(){
        //Set current city and call an invoke
        if(dataC.prestigeLvl >= 5){
            // currentCity becomes the smallest i with i*5 >= prestigeLvl, e.g. level 12 gives 3
            // and level 5 gives 1; below level 5 it keeps its previous value.
            for (int i = 0; i < dataC.prestigeLvl; i++) {
                if(i * 5 >= dataC.prestigeLvl){
                    currentCity = i;
                    break;
                }
            }
        }

        text_prestige.text = "<sprite=0> " + ui.IntegerSystem(dataC.prestige + dataC.prestige_added, true);
        text_targetPrestige.text = "<sprite=0> " + ui.IntegerSystem(dataC.target_prestige, true);
        if(mapOpenEvent != null){
            mapOpenEvent();
        }
        HideCities();
    }

    public void NewTower(){
        window_newTower.SetActive(true);
        anyWindowOpen = true;
        // Names are read only up to index 13, so cityNames needs 14 entries; higher cities get a
        // generic text.
        if(currentCity <= 13){
            text_description.text = "OPENING A NEW TOWER IN " + cityNames[currentCity];
        }else{
            text_description.text = "OPENING A NEW TOWER IN NEW CITY";
        }
        text_prestige2.text = "<sprite=0> " + ui.IntegerSystem(dataC.prestige  + dataC.prestige_added, true);
        // The bonus shown is twice the total prestige, e.g. 25 prestige shows +50%.
        text_profit.text = "ALL PROFIT +" + ui.IntegerSystem((dataC.prestige + dataC.prestige_added) * 2, true) + "%";
    }

    public void BuyTower(){
        if(dataC.prestige + dataC.prestige_added >= dataC.target_prestige){
            window_newTower.SetActive(false);
            window_typeOfMovement.SetActive(true);
        }else{
            window_newTower.SetActive(false);
            window_cantBuy.SetActive(true);
        }
    }
    /// <summary>
    /// Also called by tutorial window 5 when its last step ends.
    /// </summary>
    public void ExitNewTowerWindow(){
        anyWindowOpen = false;
        window_newTower.SetActive(false);
    }
    public void ExitTypeOfMovementWindow(){
        window_typeOfMovement.SetActive(false);
        window_newTower.SetActive(true);
    }
    public void ExitCantBuyWindow(){
        window_cantBuy.SetActive(false);
        window_newTower.SetActive(true);
    }
    void HideCities(){
        for (int i = 0; i < cities.Count; i++) {
            // City i is shown only when i*5 < prestigeLvl, e.g. level 12 shows cities 0 to 2, and
            // city 3 (the current city) is hidden.
            if(i * 5 >= dataC.prestigeLvl){
                cities[i].SetActive(false);
            }else{
                cities[i].SetActive(true);
            }
        }
    }
}
