/*
 * Abstract layer over GameAction that only forwards the action id and callback.
 */
using System;

using HFramework.Net;

namespace VGameData
{
	public abstract class BaseAction : GameAction
	{
        protected BaseAction(int actionId, System.Action<eNetReceiveType, GameAction> callback) : base(actionId, callback) {}
	}
}
