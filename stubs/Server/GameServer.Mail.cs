// Stand-in for the game's servers: the user's mail box (VMailManager). A mail holds one reward (ItemType, ItemCode,
// ItemCount as the client's tables name them); it comes from the new user's state (the data's NewUserMail) and from
// the jobs whose rewards go by mail (SendMail: the daily and event checks, GameServer.Event.cs). 1210 lists the box
// (ReqType 0 all of it, 1 the mails after ReqLastMailID), 1310 takes a mail (CmdType 1): its reward goes to the user
// and the mail is gone. The load's MailCount (1202) is the box's count.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        // The columns of a mail, in the order 1210 reads them.
        const string MailColumns = "uID:l SendType:i Sender:s MailType:i MsgType:i Body:s Param:s ReceiveTick:l KeepTime:i "
            + "ItemType:s ItemCode:s ItemCount:i ItemInfo:s";
        const int MailReceive = 1;   // EMailUpdateType.Receive

        sealed partial class User
        {
            public readonly List<Row> Mails = new List<Row>();
        }

        /// <summary>A mail with its reward into the user's box, kept until taken (KeepTime 0); its ID rises with each
        /// (kind 0: no eUniqIDType of the client's).</summary>
        void SendMail(User u, int mailType, string itemType, string itemCode, int count)
        {
            u.Mails.Add(new Row(MailColumns, "uID", u.NewId(0), "MailType", mailType, "ReceiveTick", Now(),
                "ItemType", itemType, "ItemCode", itemCode, "ItemCount", count));
            u.Info["MailCount"] = u.Mails.Count;
        }

        /// <summary>The new user's mails (the data's NewUserMail).</summary>
        void NewUserMail(User u)
        {
            foreach (JsonElement m in EventData("NewUserMail"))
                SendMail(u, m.GetProperty("MailType").GetInt32(), m.GetProperty("ItemType").GetString(), m.GetProperty("ItemCode").GetString(),
                    m.GetProperty("ItemCount").GetInt32());
        }

        /// <summary>A reward type by the tables' name (defRewardType.GetType; CHARACTER_BOX_n: the character box of grade n,
        /// GameServer.Camp.cs), 0 for one no reward type applies: the server's one map of the names.</summary>
        static int RewardTypeOf(string name)
        {
            switch (name)
            {
                case "GOLD": return RewardGold;
                case "GOLD_BATTLE": return RewardGoldBattle;
                case "GEM": return RewardGem;
                case "SEARCH_CRYSTAL": return RewardCrystal;
                case "CUBE": return RewardCube;
                case "VAMP_COIN": return RewardVampCoin;
                case "PVP_TICKET": return RewardPvpTicket;
                case "SKIN": return RewardSkin;
                case "SKIN_ID": return RewardSkinId;
                case "ITEM": return RewardItem;
                case "ITEMID": return RewardItemId;
                case "EQUIP": return RewardEquip;
                case "EQUIPID": return RewardEquipId;
                case "MATERIAL": return RewardMaterial;
                case "MATERIALID": return RewardMaterialId;
                case "CHARACTER_BOX": return RewardCharacterBox;
                case "ITEM_BOX": return RewardItemBox;
                case "EQUIP_BOX": return RewardEquipBox;
                case "MATERIAL_BOX": return RewardMaterialBox;
                case "HP_RECOVERY": return RewardHp;
                case "MP_RECOVERY": return RewardMp;
                case "INCREASE_TORCH_VALUE": return RewardTorch;
            }
            if (name == null) return 0;
            if (name.StartsWith("CHARACTER_BOX_")) return RewardCharacterBox;
            return name.StartsWith("CHARACTER_") && int.TryParse(name.Substring(10), out int grade) && grade >= 1 && grade <= 5 ? RewardCharacter1 + grade - 1 : 0;
        }

        [Action(1210)] // the mail box: ReqType 0 all of it, 1 the mails after ReqLastMailID
        byte[] MailList(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            long last = r.Long("ReqLastMailID");
            List<Row> mails = u.Mails.FindAll(m => r.Int("ReqType") == 0 || m.Long("uID") > last);
            return r.W.Int(r.Int("ReqType")).Long(last).List(mails, (c, m) => m.Write(c)).Done();
        }

        [Action(1310)] // a mail taken (CmdType 1, MailID): its reward applied as 1400 applies one, the mail gone; StrParam1 the reward
        byte[] MailUpdate(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            if (r.Int("CmdType") != MailReceive) return Refuse(r, "UnknownCommand");
            Row mail = u.Find(u.Mails, "uID", r.Long("MailID"));
            if (mail == null) return Refuse(r, "NoSuchMail");
            RewardPacket p = new RewardPacket();
            Reward e = p.Add(RewardTypeOf(mail.Str("ItemType")), mail.Str("ItemCode"), mail.Int("ItemCount"));
            Action putBack = u.Keep();
            try { Apply(u, p); }
            catch (Refusal no)
            {
                putBack();
                return r.W.Error(no.Code, no.Message);
            }
            u.Mails.Remove(mail);
            u.Info["MailCount"] = u.Mails.Count;
            PushStacks(r, u, p);
            return r.W.Int(MailReceive).Long(mail.Long("uID")).Str(JsonSerializer.Serialize(e, RewardJson)).Str(string.Empty).Str(string.Empty).Done();
        }
    }
}
