/*
 * Moves a sprite character around the tower. It walks sideways toward a target, pauses when it
 * arrives, then picks a random spot in its tower's room and walks on. It changes floor by jumping
 * there when it touches an elevator trigger near its tower's shaft while on the wrong floor.
 * ShowDialog queues a speech bubble that appears at the next pause and makes that pause longer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PersonController : MonoBehaviour {
    Vector3 currentTargetPos;
    public float normalSpeed;
    float currentSpeed;
    public int targetFloor;
    public int targetTower;
    public int currentFloor;
    int rand;

    int dialogNumber;
    float stayTime;
    float stayTimeL;
    bool stay = false;
    bool dialogPending = false;

    /// <summary>
    /// Y of floor 0; each floor is 58 units higher, so floor 3 sits at -143.5 + 174 = 30.5.
    /// </summary>
    float spawnY = -143.5f;

    SpriteRenderer ren;
    Animator anim;
    public GameObject dialogBox_prefab;

    void Awake(){
        ren = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }
    void Start(){
        // The integer Random.Range excludes its maximum, so Z is 0 to 49, which spreads characters
        // over different depths.
        transform.position = new Vector3(transform.position.x, transform.position.y, Random.Range(0, 50));
        // Per-character speed offset from -40 to 39, added to normalSpeed.
        rand = Random.Range(-40, 40);

        // x = -112.5 is the elevator x that the trigger check computes for tower 0.
        SetTarget(new Vector3(-112.5f, transform.position.y, transform.position.z));
        currentSpeed = normalSpeed + rand;
    }
    void Update(){
        MoveToTarget();
        MoveInsideRoom();
    }
    void MoveToTarget(){
        transform.position = Vector3.MoveTowards(transform.position, currentTargetPos, Time.deltaTime * currentSpeed);
    }
    void MoveToFloor(){
        transform.position = new Vector3(transform.position.x, spawnY + targetFloor * 58, transform.position.z);
        currentFloor = targetFloor;
        SetTarget(transform.position);
    }
    void SetTarget(Vector3 target){
        currentTargetPos = target;
        if(currentTargetPos.x < transform.position.x){
            ren.flipX = true;
        }else{
            ren.flipX = false;
        }
    }
    void MoveInsideRoom(){
        // The stay flag stops Update from starting a second Stay while one is running. Exact
        // equality works because MoveTowards lands exactly on the target.
        if(transform.position == currentTargetPos && stay == false){
            StartCoroutine(Stay(Random.Range(1, 4)));
        }
    }
    void OnTriggerEnter2D(Collider2D other){
        if(currentFloor != targetFloor){
            if(other.CompareTag("elevatorCollider")){
                // Only X is compared: the elevator of tower t is at x = t*285 - 112.5, and the
                // character must be within 20 units of it.
                if(Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(targetTower * 285 - 112.5f, 0)) < 20 ){
                    MoveToFloor();
                }
            }
        }
    }
    public void ShowDialog(int number, int length){
        dialogPending = true;
        dialogNumber = number;
        // Each character of text adds 0.03 s, e.g. 100 characters add 3 s to the 4 s base.
        stayTimeL = length * 0.03f;
    }

    public IEnumerator Stay(float time){
        stay = true;
        WaitForSeconds wait = new WaitForSeconds(1);
        if(dialogPending){
            stayTime = 4 + stayTimeL;
            GameObject dialog = Instantiate(dialogBox_prefab, transform.position + new Vector3(0, 41.5f, 0), Quaternion.identity);
            dialog.GetComponent<DialogBoxController>().SetText(dialogNumber);
            dialogPending = false;
            Destroy(dialog, stayTime);
        }else{
            stayTime = time;
        }
        anim.SetTrigger("Stop");
        // Counts down one second per loop, so a fractional time rounds up: 4.5 waits 5 seconds.
        while (stayTime > 0) {
            stayTime--;
            yield return wait;
        };
        // Next target is a random x within 68 units of the tower centre at targetTower*285, on the
        // same floor.
        SetTarget(new Vector3(Random.Range(targetTower * 285 - 68, targetTower * 285 + 68), transform.position.y, transform.position.z));
        anim.SetTrigger("Start");
        stay = false;
    }
}
