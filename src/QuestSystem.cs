using UnityEngine;

public class QuestSystem : MonoBehaviour
{
    private static QuestSystem instance;

    public static QuestSystem Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject questButton;

    private void Awake()
    {
        instance = this;
    }

    public void CheckIfCompleted() { }
    public void ShowQuest() { }
}
