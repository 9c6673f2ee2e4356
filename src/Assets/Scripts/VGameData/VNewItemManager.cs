/*
 * Base for singleton managers that keep a list of unique IDs marked as new, stored as JSON through
 * Crypto prefs under a key each subclass supplies via GetNewItemKey. AddNewItemID and
 * RemoveNewItemID write the whole list back after every call, and LoadNewItemData replaces it only
 * when a stored string exists.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;

public abstract class VNewItemManager<T> : Singleton<T> where T : class, new ()
{
	protected abstract string GetNewItemKey();

	private List<long> m_newItemIDList = new List<long>();
	
	protected VNewItemManager(){}
	
	public bool IsNewItemID(long _uID)
	{
		return m_newItemIDList.Contains(_uID);
	}

	protected void AddNewItemID(long _uID)
	{
		if(IsNewItemID(_uID) == false)
		{
			m_newItemIDList.Add(_uID);
		}
		
		SaveNewItemData();
	}
	
	public void RemoveNewItemID(long _uID)
	{
		m_newItemIDList.Remove(_uID);

		SaveNewItemData();
	}

	protected void LoadNewItemData()
	{
		string sNewItemList = Crypto.GetPrefsString(GetNewItemKey(), string.Empty);
		if(sNewItemList.IsEmpty())
			return;
			
		m_newItemIDList = MathUtils.ParseJson<List<long>>(sNewItemList);
	}
	
	protected void SaveNewItemData()
	{
		string sNewItem = MathUtils.ToJson(m_newItemIDList);
		Crypto.SetPrefsString(GetNewItemKey(), sNewItem);
	}
}
