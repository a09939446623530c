using UnityEngine;

public class RoomController : MonoBehaviour
{
    public void SetRoomOnStart(int roomType, int interiorType) { }
    public void SetRoom(int businessNumber, int interiorNumber) { }
}
