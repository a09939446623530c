/*
 * A tappable coin popup. While enabled it listens to ClickDetector's static OnClick event. When
 * the hit collider is its own, it adds its price to the shared money, refreshes the money text and
 * destroys itself. The price defaults to 5 until SetPrice sets it.
 */
using UnityEngine;

public class DollarPopupController : MonoBehaviour
{
    DataContainer dataC;
    double price = 5;

    private void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        dataC = DataContainer.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetPrice(double myPrice)
    {
        price = myPrice;
    }

    private void OnClick(Collider2D hit, bool canTouch)
    {
        if (canTouch)
        {
            if (hit != null)
            {
                if (hit == gameObject.GetComponent<Collider2D>())
                {
                    dataC.AddMoney(price);
                    dataC.UpdateMoneyText();
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The handler is removed again in OnDisable, so a destroyed popup no longer receives the
    /// static event.
    /// </summary>
    private void OnEnable()
    {
        ClickDetector.OnClick += OnClick;
    }

    private void OnDisable()
    {
        ClickDetector.OnClick -= OnClick;
    }
}
