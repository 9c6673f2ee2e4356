/*
 * Holds an equipment item's five stat values and three skill IDs, with no logic of its own; every
 * value starts at zero.
 */
namespace VGameData {
    public class VCreateEquipItemData  {
        public VCreateEquipItemData() {
        
        }

        public int ATK { get; set; }
        public int DEF { get; set; }
        public int STR { get; set; }
        public int AGI { get; set; }
        public int INT { get; set; }
        public int Skill_ID1 { get; set; }
        public int Skill_ID2 { get; set; }
        public int Skill_ID3 { get; set; }
    }
}
