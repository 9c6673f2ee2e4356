/*
 * Keeps the player's mailbox as an in-memory list of mail packets and sends mail requests to the
 * server. NetLoadData replaces the list from a full reply and NetUpdateData merges later changes,
 * both routing each mail through AddMail, which drops timed-out mails. m_lastMailID tracks the
 * highest uID in the list and goes out with every list request. m_isLoaded turns true only through
 * NetLoadData or NewGameData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using VNetwork;

namespace VGameData
{
	public class VMailManager : Singleton<VMailManager>
	{
		public bool m_isLoaded{get; protected set;}
		
		public DateTime m_loadDate;
		public long m_lastMailID;
		public List<VPacketMailInfo> m_mailList;

		public VMailManager() //c : 생성자
		{
			ClearData();
		}

		/// <summary>
		/// A new list object is assigned, so code still holding the old m_mailList keeps the old
		/// contents.
		/// </summary>
		public void ClearData()
		{
			m_isLoaded = false;
			m_loadDate = DateTime.MinValue;

			m_lastMailID = 0;
			m_mailList = new List<VPacketMailInfo>();
		}
		
		public bool IsLoaded()
		{
			return m_isLoaded;
		}
		
		public int GetCount()
		{
			return m_mailList.Count;
		}
		
		//--- 신규 구현내용
		public void NewGameData()
		{
			ClearData();
			
			m_loadDate = NetDateTime.Now;
			
			m_isLoaded = true;
		}

		public VPacketMailInfo FindMail(long _uID)
		{
			return m_mailList.Find(m =>
				{return m.uID == _uID;});
		}
		
		public bool IsExist(long _uID)
		{
			return m_mailList.Exists(m =>
				{return m.uID == _uID;});
		}
		
		/// <summary>
		/// Duplicates are skipped only when _isExistCheck is true; both net loaders pass false and
		/// handle duplicates themselves. A timed-out mail is not added, and any stored copy with
		/// its uID is deleted.
		/// </summary>
		bool AddMail(VPacketMailInfo _mailData, bool _isExistCheck = true)
		{
			if(_isExistCheck && IsExist(_mailData.uID))
				return false;
			
			if(_mailData.IsTimeout())
			{
				DeleteMail(_mailData.uID);
				return false;
			}
			
			m_mailList.Add(_mailData);
			// Keeps m_lastMailID the largest uID seen, e.g. adding 9 to mails 3 and 7 raises it
			// from 7 to 9.
			if(_mailData.uID > m_lastMailID)
				m_lastMailID = _mailData.uID;
			
			return true;
		}
		
		public bool DeleteMail(long _uID)
		{
			VPacketMailInfo findData = FindMail(_uID);
			if(findData == null)
				return false;
			
			m_mailList.Remove(findData);
			
			// Only removing the current highest uID needs a rescan: with mails 3 and 7, deleting 7
			// makes UpdateLastMailID fall back to 3.
			if(m_lastMailID == _uID)
			{
				UpdateLastMailID();
			}
			
			return true;
		}
		
		public void UpdateLastMailID()
		{
			m_lastMailID = 0;
			foreach(VPacketMailInfo mail in m_mailList)
			{
				if(mail.uID > m_lastMailID)
					m_lastMailID = mail.uID;
			}
		}

		public bool NetLoadData(List<VPacketMailInfo> _dataList)
		{
			Debug.Log("NetLoadData - VMailManager.");
			ClearData();
			
			foreach(VPacketMailInfo data in _dataList)
			{
				AddMail(data, false);
			}
			
			m_loadDate = NetDateTime.Now;
			
			m_isLoaded = true;
			
			return true;
		}
		
		public bool NetUpdateData(List<VPacketMailInfo> _dataList)
		{
			if(_dataList.Count <= 0)
				return false;
			
			foreach(VPacketMailInfo data in _dataList)
			{
				// An existing mail is replaced by delete and re-add, so an updated mail that has
				// timed out leaves the list.
				if(IsExist(data.uID))
					DeleteMail(data.uID);

				AddMail(data, false);
			}
			
			return true;
		}

		public void SendLoadMail(int reqType)
		{
			ActionParam param = new ActionParam();
			param[ActionKey.ReqType] = reqType;
			param[ActionKey.ReqLastMailID] = m_lastMailID;

			SendAction.SendTcp(PACKETID.CG_User_MailList_Req, param, true, 
                    VRecvUser.ResLoadMailInfo, null, VRecvUser.OnFailLoadMailInfo);
		}
		
		public void SendLoadMail(int reqType, Action<NetPackage> successCallback)
		{
			ActionParam param = new ActionParam();
			param[ActionKey.ReqType] = reqType;
			param[ActionKey.ReqLastMailID] = m_lastMailID;

                SendAction.SendTcp(PACKETID.CG_User_MailList_Req, param, true, 
                        VRecvUser.ResLoadMailInfo, successCallback, VRecvUser.OnFailLoadMailInfo);
		}

		/// <summary>
		/// Sends the receive command only for a mail held locally; the list is not changed here and
		/// the reply goes to VRecvUser.ResUpdateMailInfo.
		/// </summary>
		public bool SendReceiveMail(long _uMailID)
		{
			VPacketMailInfo findData = FindMail(_uMailID);
			if(findData == null)
				return false;

			ActionParam param = new ActionParam();
			param[ActionKey.CmdType] = (int)EMailUpdateType.Receive;
			param[ActionKey.MailID] = _uMailID;

			SendAction.SendTcp(PACKETID.CG_USER_MAIL_UPDATE_REQ, param, true, 
                    VRecvUser.ResUpdateMailInfo, null, null);

			return true;
		}
	}
}
