/*
 * Lights a city's prestige stars each time PrestigeSystem raises mapOpenEvent. Star 4 - i is
 * active when cityNumber × 5 - i is at most prestigeLvl, which shows prestigeLvl - 5 × (cityNumber
 * - 1) stars, kept between 0 and 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CityIconController : MonoBehaviour
{
    private DataContainer dataC;
    public Sprite sprite_star_active;
    public Sprite sprite_star_inactive;
    public List<Image> stars;
    public int cityNumber;

    private void Awake()
    {
        dataC = DataContainer.Instance;
    }

    public void CheckStars()
    {
        for (int i = 0; i < stars.Count; i++)
        {
            // Example: city 1 at prestige 3 tests 5, 4, 3, 2 and 1, lighting stars[2], stars[1]
            // and stars[0]; city 2 at prestige 7 lights only stars[1] and stars[0].
            if (((cityNumber * 5) - i) <= dataC.prestigeLvl)
            {
                // Indexing by 4 - i fills the list from the end back to the start, so stars must
                // hold five images.
                stars[4 - i].sprite = sprite_star_active;
            }
            else
            {
                stars[4- i].sprite = sprite_star_inactive;
            }
        }
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so hidden icons are not updated.
        PrestigeSystem.mapOpenEvent += CheckStars;
    }

    private void OnDisable()
    {
        PrestigeSystem.mapOpenEvent -= CheckStars;
    }
}
