/*
 * Moves a tappable UFO once across the screen and grants a random reward when it is tapped. Start
 * fixes a straight path mirrored across x = 0. Update interpolates along that path and checks for
 * clicks. UFOHit pays out, counts the tap and removes the UFO.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UfoController : MonoBehaviour
{
    Vector2 startPos;
    Vector2 endPos;
    public float speed;
    /// <summary>
    /// Lerp fraction that grows by speed every frame, so travel time depends on frame rate; a speed
    /// of 0.02 reaches the end after about 50 frames.
    /// </summary>
    float progress;

    UI ui;
    DataContainer dataC;
    SystemAchievementsManager systemAchievements;

    public GameObject moneyStack;
    public GameObject adWindow_prefab;

    BoxCollider2D go_renderer;

    private void Awake()
    {
        ui = UI.Instance;
        dataC = DataContainer.Instance;
        systemAchievements = SystemAchievementsManager.instance;
    }

    void Start()
    {
        startPos = transform.position;
        // The integer overload of Range gives a rise of 0 to 239 units; a UFO that starts at x =
        // 300 ends at x = -300.
        endPos = new Vector2(- transform.position.x, transform.position.y + Random.Range(0, 240));
    }

    void Update() {

        // Lerp clamps progress to 1, so once progress passes 1 the UFO sits on endPos and the next
        // frame destroys it.
        if(Vector2.Distance(transform.position, endPos) > 0.1f){
            transform.position = Vector3.Lerp(startPos, endPos, progress);
            progress += speed;
        } else {
            Destroy(this.gameObject);
        }

        if (Input.GetMouseButtonDown(0)){
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
			if (hit.collider != null) {
				// Clicks over a UI element are ignored, so taps meant for the interface do not
				// also hit the UFO.
				if (hit.collider.gameObject == gameObject && !EventSystem.current.IsPointerOverGameObject()) {
                    UFOHit();
                }
			} 
        }
    }

    // 0 - DIAMOND
    // 1 - TON OF MONEY
    // 2 - VIDEO AD
    void UFOHit(){
        // The integer overload of Range excludes 3, so cases 0, 1 and 2 are equally likely and
        // default is never reached.
        switch(Random.Range(0, 3)){
            case 0:
                ui.AddDiamonds(1);
                break;
            case 1:
                // Refreshes income_all before it is used; with an income of 25 the player gets
                // 250.
                dataC.CountAllIncome();
                dataC.AddMoney(dataC.income_all * 10);
                GameObject moneyPopup = Instantiate(moneyStack, Camera.main.WorldToScreenPoint(transform.position), Quaternion.identity);
                moneyPopup.transform.SetParent(ui.canvas);
                moneyPopup.GetComponent<MoneyStackPopup>().SetText("+ <sprite=2> " + ui.IntegerSystem(dataC.income_all * 10));
                break;
            case 2:
                dataC.CountAllIncome();
                GameObject adWindow = Instantiate(adWindow_prefab, Vector2.zero, Quaternion.identity);
                adWindow.transform.SetParent(ui.hud.transform, false);
                adWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
                adWindow.GetComponent<NewUFOWindow>().SetWindow();
                break;
            default:
                break;
        }
        dataC.ufoTaps += 1;
        // The achievement is checked only on exactly these tap counts.
        if(dataC.ufoTaps == 50 || dataC.ufoTaps == 100 || dataC.ufoTaps == 250){
            systemAchievements.CheckUFOAchievement(dataC.ufoTaps);
        }
        Destroy(this.gameObject);
    }
}
