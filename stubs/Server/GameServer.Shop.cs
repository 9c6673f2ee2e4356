// Stand-in for the game's servers: the shop. The paid products' history (1220, pushed with the user's load; it grows only
// by a store's verified payment, which no stand-in store makes) and the start of a paid purchase (3000: the product of
// T_Shop_Billing and a new billing guid; the client then asks the store, which answers unpaid).
using System.Collections.Generic;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const string PayItemColumns = "AssetID:i BuyCount:i RewardCount:i LastBuyDate:l RewardDate:l ParamData:s";
        const int KindNone = 0;   // eUniqIDType.None: a billing guid is no unit's, item's or material's ID

        sealed partial class User
        {
            public readonly List<Row> PayItems = new List<Row>();
        }

        /// <summary>The paid products' history (Action1220), pushed with the user's load.</summary>
        static void PushPayItems(Request r, User u) => Push(r, 1220, w => w.Int(0).List(u.PayItems, (c, row) => row.Write(c)));

        [Action(3000)] // a paid purchase starts: ProductId (T_Shop_Billing's _strID), ReqType; answers the product, ReqType, a guid
        byte[] BillingStart(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            string product = r.Str("ProductId");
            if (TableRow("T_Shop_Billing", "_strID", product) == null) return Refuse(r, "NoSuchProduct");
            return r.W.Str(product).Int(r.Int("ReqType")).Long(u.NewId(KindNone)).Done();
        }
    }
}
