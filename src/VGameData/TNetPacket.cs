/*
 * Lazily provides one shared T. The first read of Instance searches the scene for an existing T;
 * if none is found, it creates a GameObject named after T and adds T to it.
 */
using UnityEngine;
using HFramework;
using HFramework.Net;


namespace VGameData
{
	///////////////////////////////////////////////////////
	public class TNetPacket<T> : MonoBehaviour where T : class, new()
	{
		private static T s_instance = null;
		
		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType(typeof(T)) as T;
					
					if (s_instance == null)
					{
						GameObject singleton = new GameObject ( typeof(T).ToString () );
						s_instance = singleton.AddComponent (typeof(T)) as T;		
					}
				}
				return s_instance;
			}
		}
	}
	
}
