/*
 * Carries one mail's fields as settable properties, its text ones starting empty instead of null;
 * its checks judge expiry from ReceiveTick and KeepTime against NetTimeUtil's clock, and shop
 * origin from MailType.
 */
namespace VGameData {
    // A mail of the mail box (action 1210).
    public class VPacketMailInfo {
        public long uID { get; set; }
        public int SendType { get; set; }
        public string Sender { get; set; }
        public int MailType { get; set; }
        public int MsgType { get; set; }
        public string Body { get; set; }
        public string Param { get; set; }
        public long ReceiveTick { get; set; }
        public int KeepTime { get; set; }
        public string ItemType { get; set; }
        public string ItemCode { get; set; }
        public int ItemCount { get; set; }
        public string ItemInfo { get; set; }

        public VPacketMailInfo() {
            Sender = string.Empty;
            Body = string.Empty;
            Param = string.Empty;
            ItemType = string.Empty;
            ItemCode = string.Empty;
            ItemInfo = string.Empty;
        }

        public bool IsEternal() {
            return KeepTime <= 0;
        }

        // Seconds left before the mail expires (KeepTime seconds after ReceiveTick, a unix time).
        public int GetRemainTime() {
            // E.g. ReceiveTick 1000, KeepTime 60: at 1030 this gives 30; at 1100 it gives -40,
            // returned as 0.
            long remain = ReceiveTick + KeepTime - HFramework.NetTimeUtil.NowTimeStamp;
            return remain > 0 ? (int)remain : 0;
        }

        public bool IsTimeout() {
            // A KeepTime of 0 or less counts as never expiring, so such a mail never times out
            // even when GetRemainTime gives 0.
            return IsEternal() == false && GetRemainTime() <= 0;
        }

        public bool IsShopMail() {
            return MailType == defMailType.BillingItem || MailType == defMailType.BillingPackageItem || MailType == defMailType.ShopGameItem;
        }
    }
}
