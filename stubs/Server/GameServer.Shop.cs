// Stand-in for the game's servers: the shop. Goods of T_Shop_Goods bought through 1400 (ReqType PURCHASE, paramStr the
// goods' ID): its cost taken and its reward given (GameServer.Reward.cs applies both), within its account or daily limit;
// the counts bought kept under the server's key PurchaseData (as UI_Shop reads it: [{assetID, count}], the daily goods'
// counted from the day's start) and pushed (1219) with the answer. Goods paid by an ad (FILM) are refused: the server
// sees no ad watched, and no store pays for the no-ads package. The paid products' history (1220, pushed with the
// user's load: empty, as no stand-in store makes a verified payment) and the start of a paid
// purchase (3000: the product of T_Shop_Billing and a new billing guid; the client then asks the store, which answers
// unpaid). The relay gift: the running relay events (Events.json's RelayEvents, listed by 1214) and their rewards
// through 1400 (ReqType 66), four a day, each once the play time the game reports (1302) since the last reaches the
// event's need.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int KindNone = 0;          // eUniqIDType.None: a billing guid is no unit's, item's or material's ID
        const int ReqPurchase = 76;      // eUserRewardType.PURCHASE
        const int ReqRelayGift = 66;     // TorsaroUiHoochiriGift's request

        sealed partial class User
        {
            public long PurchaseDay, RelayDay;
            public int RelayPlayTime;   // the play time (minutes) at the relay gift's last reward or the day's start
        }

        sealed class Bought
        {
            public int assetID, count;
        }

        /// <summary>The shop's part of the user's load: the daily goods' counts of a past day dropped, the paid products'
        /// history pushed (Action1220).</summary>
        void LoadShop(Request r, User u)
        {
            BoughtToday(u);
            RelayToday(u);
            Push(r, 1220, w => w.Int(0).List(Array.Empty<Row>(), (c, row) => row.Write(c)));
        }

        /// <summary>The counts bought (PurchaseData), those of the daily goods from today's start only.</summary>
        List<Bought> BoughtToday(User u)
        {
            Row save = u.Saves.Find(s => s.Str("StrKey") == "PurchaseData");
            List<Bought> bought = save == null || save.Str("StrValue").Length == 0 ? new List<Bought>()
                : JsonSerializer.Deserialize<List<Bought>>(save.Str("StrValue"), RewardJson);
            if (u.PurchaseDay != DayStart())
                bought.RemoveAll(b => TableRow("T_Shop_Goods", b.assetID)?.GetProperty("_daily_limit").GetInt32() > 0);
            u.PurchaseDay = DayStart();
            SetSave(u, "PurchaseData", JsonSerializer.Serialize(bought, RewardJson), SaveServer);
            return bought;
        }

        [RewardRule(ReqPurchase)]
        void Purchase(Request r, User u, RewardPacket p)
        {
            JsonElement goods = TableRow("T_Shop_Goods", "ID", p.paramStr) ?? throw Missing("Goods");
            int id = goods.GetProperty("ID").GetInt32(), account = goods.GetProperty("_account_limit").GetInt32(), daily = goods.GetProperty("_daily_limit").GetInt32();
            List<Bought> bought = BoughtToday(u);
            Bought b = bought.Find(x => x.assetID == id);
            if (b == null) bought.Add(b = new Bought { assetID = id });
            if ((account > 0 && b.count >= account) || (account <= 0 && daily > 0 && b.count >= daily)) throw new Refusal(ErrorBadRequest, "BuyLimit");
            string cost = goods.GetProperty("_cost_type").GetString();
            if (cost == "FILM") throw new Refusal(ErrorBadRequest, "NoAdWatched");
            p.Add(RewardTypeOf(cost), goods.GetProperty("_cost_strID").GetString(), -goods.GetProperty("_cost_value").GetInt32());
            p.Add(RewardTypeOf(goods.GetProperty("_reward_type").GetString()), goods.GetProperty("_reward_strID").GetString(), goods.GetProperty("_reward_value").GetInt32());
            b.count++;
            Row save = u.Saves.Find(s => s.Str("StrKey") == "PurchaseData");
            save["StrValue"] = JsonSerializer.Serialize(bought, RewardJson);
            p.Pushes = () => Push(r, 1219, w => w.Long(0).Str("PurchaseData").List(new[] { save }, (c, row) => row.Write(c)));   // once the cost and the goods are sure
        }

        // ---- the relay gift (UI_HoochiriGift): four rewards a day, each after the event's play time since the last ----

        List<JsonElement> RelayEvents() => EventData("RelayEvents").FindAll(e => Running(e, "_start_date", "_end_date"));

        /// <summary>The running relay events, as 1214 lists them.</summary>
        Writer RelayEventList(Writer w) => w.List(RelayEvents(), (c, e) =>
        {
            c.Int(e.GetProperty("id").GetInt32()).Str(Text(e, "_event_strID")).Str(Text(e, "_start_date")).Str(Text(e, "_end_date"))
                .Int(e.GetProperty("_reward_need_time").GetInt32());
            for (int i = 1; i <= 4; i++) c.Str(Text(e, "_reward_type_" + i)).Str(Text(e, "_reward_ID_" + i)).Int(e.GetProperty("_reward_value_" + i).GetInt32());
        });

        int PlayTime(User u) => int.TryParse(u.Saves.Find(s => s.Str("StrKey") == "PlayTime")?.Str("StrValue"), out int t) ? t : 0;

        /// <summary>The rewards taken today (RelayRewardCnt, the server's key); a new day starts again from none.</summary>
        int RelayToday(User u)
        {
            Row save = u.Saves.Find(s => s.Str("StrKey") == "RelayRewardCnt");
            if (save != null && u.RelayDay == DayStart()) return int.TryParse(save.Str("StrValue"), out int taken) ? taken : 0;
            u.RelayDay = DayStart();
            u.RelayPlayTime = PlayTime(u);
            SetSave(u, "RelayRewardCnt", "0", SaveServer);
            return 0;
        }

        [RewardRule(ReqRelayGift)] // the relay gift's next reward; resultStr1 the rewards taken today
        void RelayReward(Request r, User u, RewardPacket p)
        {
            List<JsonElement> running = RelayEvents();
            if (running.Count == 0) throw Missing("RelayEvent");
            JsonElement e = running[0];
            int taken = RelayToday(u);
            if (taken >= 4) throw new Refusal(ErrorBadRequest, "RelayDone");
            if (PlayTime(u) - u.RelayPlayTime < e.GetProperty("_reward_need_time").GetInt32()) throw new Refusal(ErrorBadRequest, "RelayTime");
            string n = (taken + 1).ToString();
            p.Add(RewardTypeOf(Text(e, "_reward_type_" + n)), Text(e, "_reward_ID_" + n), e.GetProperty("_reward_value_" + n).GetInt32());
            u.RelayPlayTime = PlayTime(u);
            SetSave(u, "RelayRewardCnt", n, SaveServer);
            p.resultStr1 = n;
        }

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
