namespace VGameData {
    // How often a shop item was bought (the server save value "PurchaseData", a JSON list).
    public class VPacketPurchaseItem {
        /// <summary>
        /// One entry per shop asset; count is how many times it was bought.
        /// </summary>
        public int assetID;
        public int count;
    }
}
