/*
 * Pools cloud objects and releases one every eight seconds. Awake builds the pool from twelve
 * inactive instances, alternating the two prefabs, followed by firstClouds. Start then runs
 * SpawnCloud without end: it places the first inactive cloud at the spawner's x with a random
 * height and activates it. Clouds rejoin the pool when CloudMovement deactivates them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CloudGenerator : MonoBehaviour {

    private DataContainer dataC;

    public GameObject CloudSpawner;
    public GameObject cloudPrefab_0;
    public GameObject cloudPrefab_1;

    public List<GameObject> firstClouds;

    List<GameObject> clouds;

    void Awake()
    {
        dataC = DataContainer.Instance;
        clouds = new List<GameObject>();
        PopulateList();
    }

    void Start()
    {
        StartCoroutine(SpawnCloud());
    }
   
    void PopulateList()
    {
        for (int i = 0; i < 6; i++)
        {
            GameObject tmp_cloud_0 = Instantiate(cloudPrefab_0, CloudSpawner.transform.position, Quaternion.identity);
            clouds.Add(tmp_cloud_0);
            tmp_cloud_0.SetActive(false);
            GameObject tmp_cloud_1 = Instantiate(cloudPrefab_1, CloudSpawner.transform.position, Quaternion.identity);
            clouds.Add(tmp_cloud_1);
            tmp_cloud_1.SetActive(false);
        }

        // firstClouds are added as they are and are placed by SpawnCloud only after they become
        // inactive.
        for (int i = 0; i < firstClouds.Count; i++)
        {
            clouds.Add(firstClouds[i]);
        }
    }

    IEnumerator SpawnCloud()
    {
        var wait = new WaitForSeconds(8f);

        while (true)
        {
            for (int i = 0; i < clouds.Count; ++i)
            {
                if (!clouds[i].activeInHierarchy)
                {
                    // Integer Random.Range excludes its maximum; with a tallest tower of 5 floors
                    // the offset runs from -80 to 389.
                    clouds[i].transform.position = new Vector2(CloudSpawner.transform.position.x, CloudSpawner.transform.position.y + Random.Range(-80, dataC.numberOfFloorsInOneTower.Max() * 58 + 100));
                    clouds[i].SetActive(true);
                    // At most one cloud is released per tick, and none if every cloud is active.
                    break;
                }
            }
            yield return wait;
        }
    }
}
