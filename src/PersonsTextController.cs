/*
 * Makes a random character speak from time to time. After a first 10-second wait it picks a random
 * person and a random line from DataContainer. If that person is between the camera's y and 120
 * units above it, the line is queued on that person and another 10-second wait follows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PersonsTextController : MonoBehaviour {

    DataContainer dataC;

    public GameObject dialogBox_prefab;
    public Vector3 dialogBox_offset;
    WaitForSeconds wait = new WaitForSeconds(10);
    WaitForSeconds wait2 = new WaitForSeconds(0.01f);

    void Awake(){
        dataC = DataContainer.Instance;
    }
    void Start(){
        StartCoroutine(ShowRandomText());
    }
    void Update(){

    }

    IEnumerator ShowRandomText(){
        yield return wait;
        while (true) {
            if(dataC.numberOfPersons > 0){
                int number_person = Random.Range(0, dataC.persons_gameObjects.Count);
                int number_text = Random.Range(0, dataC.dialog_texts.Count);
                int length = dataC.dialog_texts[number_text].Length;
                if(dataC.persons_gameObjects[number_person].transform.position.y > Camera.main.transform.position.y){
                    if(dataC.persons_gameObjects[number_person].transform.position.y < Camera.main.transform.position.y + 120){
                        dataC.persons_gameObjects[number_person].GetComponent<PersonController>().ShowDialog(number_text, length);
                        yield return wait;
                    }
                }
            }
            // If no line was queued, it retries after 0.01 s; the loop runs for as long as the
            // coroutine lives.
            yield return wait2;
        }

    }
}
