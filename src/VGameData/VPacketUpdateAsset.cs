namespace VGameData {
    // A table's update: its name, 1 a row list / 2 one row, the JSON (ListUpdateAsset).
    public class VPacketUpdateAsset {
        public string tbName { get; set; }
        public int type { get; set; }
        public string strJson { get; set; }

        /// <summary>
        /// Name and JSON start empty, so an update missing them carries empty text, not null.
        /// </summary>
        public VPacketUpdateAsset() {
            tbName = string.Empty;
            strJson = string.Empty;
        }
    }
}
