using System;
using System.Collections.Generic;
using System.Reflection;

namespace HFramework.Net
{
	/// <summary>
	/// One protocol action (Action101 ... Action5003): writes its request with NetWriter and reads its answer with NetReader.
	/// Net creates the action of an id from the class named "Action" + id.
	/// </summary>
	public abstract class GameAction
	{
		/// <summary>
		/// Maps an id to its action type; built once, on the first Create, and only read after
		/// that.
		/// </summary>
		private static Dictionary<int, Type> s_types;

		private ActionParam requestData;

		protected GameAction(int actionId, Action<eNetReceiveType, GameAction> callback)
		{
			ActionId = actionId;
			Callback = callback;
		}

		public int ActionId { get; private set; }
		internal Action<eNetReceiveType, GameAction> Callback { get; private set; }

		protected abstract void SendParameter(NetWriter writer, ActionParam actionParam);
		protected abstract void DecodePackage(NetReader reader);

		public virtual ActionResult GetResponseData()
		{
			return null;
		}

		public ActionParam GetRequestData()
		{
			return requestData;
		}

		/// <summary>The request text: the header (MsgId, Sid, Uid, ActionId), then the action's parameters.</summary>
		internal string Encode(ActionParam actionParam, int msgId)
		{
			// Kept so that whoever handles the answer can read what was asked through
			// GetRequestData.
			requestData = actionParam;
			NetWriter writer = new NetWriter(ActionId, msgId);
			SendParameter(writer, actionParam);
			return writer.ToText();
		}

		internal bool Decode(NetReader reader, ActionParam actionParam)
		{
			requestData = actionParam;
			try
			{
				DecodePackage(reader);
				return true;
			}
			catch (Exception e)
			{
				// A short or malformed answer gives false; any other exception goes on to the
				// caller.
				if (e is System.IO.EndOfStreamException || e is FormatException || e is InvalidCastException || e is System.Text.Json.JsonException || e is Newtonsoft.Json.JsonException)
				{
					return false;
				}
				throw;
			}
		}

		/// <summary>A new action of the class "Action" + id (the game's assembly first, then the other loaded ones); null if none.</summary>
		internal static GameAction Create(int actionId)
		{
			if (s_types == null)
			{
				Dictionary<int, Type> types = new Dictionary<int, Type>();
				List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				// The game's own assembly goes first, so its Action types win an id that another
				// assembly also uses.
				assemblies.Remove(typeof(GameAction).Assembly);
				assemblies.Insert(0, typeof(GameAction).Assembly);
				foreach (Assembly assembly in assemblies)
				{
					Type[] found;
					try { found = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { found = e.Types; }
					foreach (Type type in found)
					{
						int id;
						if (type == null || type.IsAbstract || !typeof(GameAction).IsAssignableFrom(type)) continue;
						// Substring(6) drops "Action": Action1302 gives id 1302, while a name like
						// ActionFoo is skipped.
						if (!type.Name.StartsWith("Action") || !int.TryParse(type.Name.Substring(6), out id)) continue;
						// The first type found keeps the id; Activator needs a parameterless
						// constructor.
						if (!types.ContainsKey(id) && type.GetConstructor(Type.EmptyTypes) != null) types[id] = type;
					}
				}
				s_types = types;
			}
			Type actionType;
			if (!s_types.TryGetValue(actionId, out actionType)) return null;
			return (GameAction)Activator.CreateInstance(actionType);
		}
	}
}
