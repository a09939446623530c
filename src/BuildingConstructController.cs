/*
 * Handles taps on a construction site sprite. Each tap spawns a hammer at the touched world point,
 * plays a sound and swaps to the alternate sprite for 0.1 seconds. The fifth tap resets the
 * counter and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingConstructController : MonoBehaviour
{
    private DataContainer dataC;
    private int taps;
    private SpriteRenderer ren;
    public Sprite sprite_construct_n;
    public Sprite sprite_construct_w;
    /// <summary>
    /// One cached wait object is reused by every SetImg run instead of being created on each tap.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(0.1f);

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ren = GetComponent<SpriteRenderer>();
    }

    private void OnMouseDown()
    {   
        // The screen point is turned into a world point using the main camera.
        dataC.SpawnHammer(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        SoundController.Instance.PlaySound(0);
        taps++;
        StartCoroutine(SetImg());

        if (taps >= 5)
        {
            // The counter is reset before hiding, so a reactivated site needs five taps again.
            taps = 0;
            ren.sprite = sprite_construct_n;
            gameObject.SetActive(false);
        }
    }

    IEnumerator SetImg()
    {       
        ren.sprite = sprite_construct_w;
        yield return wait;
        ren.sprite = sprite_construct_n;
    }
}
