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

        /// <summary>A mail with its reward into the user's box (KeepTime seconds, 0: kept until taken).</summary>
        Row SendMail(User u, int mailType, string itemType, string itemCode, int count, int keepTime = 0)
        {
            Row mail = new Row(MailColumns, "uID", u.NewId(0), "MailType", mailType, "ReceiveTick", Now(), "KeepTime", keepTime,
                "ItemType", itemType, "ItemCode", itemCode, "ItemCount", count);
            u.Mails.Add(mail);
            u.Info["MailCount"] = u.Mails.Count;
            return mail;
        }

        /// <summary>The new user's mails (the data's NewUserMail).</summary>
        void NewUserMail(User u)
        {
            foreach (JsonElement m in EventData("NewUserMail"))
                SendMail(u, m.GetProperty("MailType").GetInt32(), m.GetProperty("ItemType").GetString(), m.GetProperty("ItemCode").GetString(),
                    m.GetProperty("ItemCount").GetInt32());
        }

        /// <summary>The box without the mails whose time is out.</summary>
        static List<Row> Mailbox(User u)
        {
            u.Mails.RemoveAll(m => m.Int("KeepTime") > 0 && m.Long("ReceiveTick") + m.Int("KeepTime") <= Now());
            u.Info["MailCount"] = u.Mails.Count;
            return u.Mails;
        }

        [Action(1210)] // the mail box: ReqType 0 all of it, 1 the mails after ReqLastMailID
        byte[] MailList(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            long last = r.Long("ReqLastMailID");
            List<Row> mails = Mailbox(u).FindAll(m => r.Int("ReqType") == 0 || m.Long("uID") > last);
            return r.W.Int(r.Int("ReqType")).Long(last).List(mails, (c, m) => m.Write(c)).Done();
        }
    }
}
