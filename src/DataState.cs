/*
 * Serializable list of SaveData pairs; AddItem never checks for duplicate keys.
 */
using System.Collections.Generic;

[System.Serializable]
public class DataState
{
    public List<SaveData> items = new List<SaveData>();

    public void AddItem(SaveData item)
    {
        items.Add(item);
    }
}
