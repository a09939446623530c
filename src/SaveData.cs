/// <summary>
/// One key/value string pair, the unit stored in a DataState.
/// </summary>
[System.Serializable]
public class SaveData
{
    public SaveData()
    {

    }

    public SaveData(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; set; }
    public string Value { get;set; }
}
