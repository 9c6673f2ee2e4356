/*
 * Sends chat messages and room-join requests as TCP actions without a loading indicator, and keeps
 * a room number that only changeRoomNumber updates.
 */
using UnityEngine;
using HFramework.Net;

namespace VGameData
{
    // The chat: a message (action 5001) and a room change (action 5003); answers come through VRecvUser.
    public class NetChat : MonoBehaviour
    {
        /// <summary>
        /// Starts at room 1; joinRoom does not change it.
        /// </summary>
        public byte m_roomNumber = 1;

        public void sendChat(eChatType _type, string _msg)
        {
            ActionParam param = new ActionParam();
            // The chat type goes out as its int value, e.g. eChatType.All as 1.
            param["Type"] = (int)_type;
            param["Msg"] = _msg;
            SendAction.SendTcp(5001, param, false);
        }

        public void joinRoom(byte _roomNumber)
        {
            ActionParam param = new ActionParam();
            param["RoomNumber"] = _roomNumber;
            SendAction.SendTcp(5003, param, false);
        }

        public void changeRoomNumber(byte _roomNumber)
        {
            m_roomNumber = _roomNumber;
        }
    }
}
