/*
 * One floor (room) of a tower, an instance of DataContainer.floor_prefab with a BoxCollider2D. Its
 * tower is its x position / 285 and its floor (y + 114.5) / 58. The room's sprite is
 * dataC.roomSprites_<business>[interior] when that list holds the interior. SetRoom (an applied
 * interior) also writes the interior into dataC.interiors_<tower>[floor], which DataContainer
 * saves. A tap on the room while interior mode is on selects it through IkeaMode.SetFloor.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomController : MonoBehaviour
{
    private DataContainer dataC;

    public SpriteRenderer spriteRenderer;

    [HideInInspector] public int roomType;

    void Awake()
    {
        dataC = DataContainer.Instance;
    }

    public void SetRoomOnStart(int roomType, int interiorType)
    {
        this.roomType = roomType;
        SetSprite(roomType, interiorType);
    }

    public void SetRoom(int businessNumber, int interiorNumber)
    {
        SetSprite(businessNumber, interiorNumber);
        TowerInteriors()[Floor()] = interiorNumber;
    }

    void OnMouseDown()
    {
        if (IkeaMode.Instance.ikeaModeON)
        {
            IkeaMode.Instance.SetFloor(Tower(), Floor(), roomType, gameObject);
        }
    }

    private int Tower()
    {
        return (int)(transform.position.x / 285);
    }

    private int Floor()
    {
        return (int)((transform.position.y + 114.5f) / 58);
    }

    private void SetSprite(int business, int interior)
    {
        List<Sprite> sprites = RoomSprites(business);
        if (interior < sprites.Count)
        {
            spriteRenderer.sprite = sprites[interior];
        }
    }

    private List<Sprite> RoomSprites(int business)
    {
        switch (business)
        {
            case 0: return dataC.roomSprites_0;
            case 1: return dataC.roomSprites_1;
            case 2: return dataC.roomSprites_2;
            case 3: return dataC.roomSprites_3;
            case 4: return dataC.roomSprites_4;
            case 5: return dataC.roomSprites_5;
            case 6: return dataC.roomSprites_6;
            case 7: return dataC.roomSprites_7;
            case 8: return dataC.roomSprites_8;
            case 9: return dataC.roomSprites_9;
            default: return null;
        }
    }

    private List<int> TowerInteriors()
    {
        switch (Tower())
        {
            case 0: return dataC.interiors_0;
            case 1: return dataC.interiors_1;
            case 2: return dataC.interiors_2;
            case 3: return dataC.interiors_3;
            case 4: return dataC.interiors_4;
            case 5: return dataC.interiors_5;
            case 6: return dataC.interiors_6;
            case 7: return dataC.interiors_7;
            case 8: return dataC.interiors_8;
            case 9: return dataC.interiors_9;
            default: return null;
        }
    }
}
