/*
 * Loads the JSON table files shipped under Data beside the test binary into a fresh AssetManager.
 * Each table is looked up by its file name and filled through IAssetHelper.SetJsonList. The first
 * fact checks that every file maps to a table, that each row survives a round trip through
 * GetJsonData unchanged, and that Config.json holds a positive reaper round. The second fact fills
 * everything through Loaded and walks the references between tables. It gathers every unresolved
 * id into one list, so a single failure reports all missing names together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAsset;
using HFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The tables' data the server sends (the build's Data/Tables, Data/Config.json): each file loads into its
// table through the table's own SetJsonList, and the ids the tables name one another by resolve.
public class TableDataTests
{
    /// <summary>
    /// AppContext.BaseDirectory is the test output folder, so the Data files must be copied beside
    /// the build for either fact to run.
    /// </summary>
    private static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "Data");

    /// <summary>
    /// Loaded does not look at the counts SetJsonList returns; the first fact is where each file's
    /// row count and table mapping are asserted.
    /// </summary>
    private static AssetManager Loaded()
    {
        var assets = new AssetManager();
        foreach (string file in Directory.GetFiles(Path.Combine(DataDir, "Tables"), "*.json"))
            ((IAssetHelper)assets[Path.GetFileNameWithoutExtension(file)]).SetJsonList(File.ReadAllText(file));
        return assets;
    }

    [Fact]
    public void EveryTableFileLoadsWholeIntoItsTable()
    {
        var assets = new AssetManager();
        string[] files = Directory.GetFiles(Path.Combine(DataDir, "Tables"), "*.json");
        // The count of 34 pins the file set: adding or removing a table file fails here until this
        // number is changed.
        Assert.Equal(34, files.Length);
        foreach (string file in files)
        {
            // A file name whose entry is not an IAssetHelper gives null through the as-cast, and
            // the next assert reports that file.
            var table = assets[Path.GetFileNameWithoutExtension(file)] as IAssetHelper;
            Assert.True(table != null, file);
            JArray rows = JArray.Parse(File.ReadAllText(file));
            Assert.NotEmpty(rows);
            // SetJsonList returns how many rows it took, so matching the file's row count means no
            // row was dropped on loading.
            Assert.Equal(rows.Count, table.SetJsonList(rows.ToString()));
            // every row kept under its own id, every field a field of the row class
            foreach (JToken row in rows)
                Assert.True(JToken.DeepEquals(row, JObject.Parse(table.GetJsonData((int)row["ID"]))), file);
        }

        var config = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataDir, "Config.json")));
        // The key must be present, or the dictionary indexer throws before ToInt runs.
        Assert.True(config["BATTLE_REAPER_ROUND"].ToInt() > 0);
    }

    [Fact]
    public void TheIdsTheTablesNameResolve()
    {
        AssetManager a = Loaded();
        var missing = new List<string>();
        // Need records a gap instead of asserting, so the whole walk runs even after the first
        // miss.
        void Need(bool found, string what) { if (!found) missing.Add(what); }
        // A monster box id names a group of rows sharing _str_ID. An empty group counts as
        // missing, and each row's monster ID must also exist in monster_Info.
        void Monsters(string box)
        {
            List<T_Field_Monster_Box> rows = a.monster_Box.FindAll(m => m._str_ID == box);
            Need(rows.Count > 0, "monster box " + box);
            rows.ForEach(m => Need(a.monster_Info.FindID(m._monster_ID) != null, "monster " + m._monster_ID));
        }
        // Each typed reference is checked against the table for its type. Most types match on
        // _str_ID, while EQUIP and SKIN match on _strID. A null or unlisted type adds nothing.
        void Reward(string type, string id)
        {
            switch (type)
            {
                case "ITEM": Need(a.item_Info.Find(m => m._str_ID == id) != null, "item " + id); break;
                case "MATERIAL": Need(a.item_Material_Info.Find(m => m._str_ID == id) != null, "material " + id); break;
                case "EQUIP": Need(a.item_Equip_Info.Find(m => m._strID == id) != null, "equip " + id); break;
                case "ITEM_BOX": Need(a.item_Box.Find(m => m._str_ID == id) != null, "item box " + id); break;
                case "EQUIP_BOX": Need(a.item_Equip_Box.Find(m => m._str_ID == id) != null, "equip box " + id); break;
                case "MATERIAL_BOX": Need(a.item_Material_Box.Find(m => m._str_ID == id) != null, "material box " + id); break;
                case "SKIN": Need(a.character_skin.Find(m => m._strID == id) != null, "skin " + id); break;
            }
        }
        // A skill missing from skill_Info is recorded and returns early, because its option can't
        // be read.
        void Skill(int id)
        {
            T_Skill_Info skill = a.skill_Info.FindID(id);
            Need(skill != null, "skill " + id);
            if (skill == null)
                return;
            // its option names the battle's maker: a skill component class or a trigger factory method
            Type comp = typeof(SkillCompoenent).Assembly.GetType(skill._skill_option);
            Need((comp != null && typeof(SkillCompoenent).IsAssignableFrom(comp))
                || typeof(SkillTriggerFactory).GetMethods().Any(m => m.Name == skill._skill_option), "option of " + id);
        }

        // every field and the story fields: monsters, bosses, stage-clear rewards, the first zone's objects; every zone's cubes
        foreach (T_Field_Info f in a.field_Info.GetList())
        {
            Monsters(f._monster_box_ID);
            List<T_Field_Boss_Box> bosses = a.boss_Box.FindAll(m => m._str_ID == f._boss_box_ID);
            Need(bosses.Count > 0, "boss box " + f._boss_box_ID);
            bosses.ForEach(m => Need(a.monster_Info.FindID(m._boss_ID) != null, "boss " + m._boss_ID));
            List<T_Field_Map_Object_Box> objs = a.map_ObjectBox.FindAll(m => m._str_ID == f._map_object_box_ID);
            // Only zone 1 fields must have a map object box. In other zones an empty group is
            // allowed, but any rows found must still resolve.
            Need(objs.Count > 0 || f._zone != 1, "object box " + f._map_object_box_ID);
            objs.ForEach(m => Need(a.map_Object.FindID(m._map_object_ID) != null, "object " + m._map_object_ID));
            Reward(f._sc_reward_type_1, f._sc_reward_strID_1);
            Reward(f._sc_reward_type_2, f._sc_reward_strID_2);
            Reward(f._sc_reward_type_3, f._sc_reward_strID_3);
        }
        foreach (T_Story_Field_Info f in a.story_field_info.GetList())
        {
            Monsters(f._monster_box_ID);
            // A story field names one stage box row, matched on _str_ID.
            Need(a.stage_Box.Find(m => m._str_ID == f._stage_box_ID) != null, "stage box " + f._stage_box_ID);
            Reward(f._sc_reward_type_1, f._sc_reward_strID_1);
        }
        a.dungeon_Wave.GetList().ForEach(w => Monsters(w._monster_box_ID));
        // Each zone's cube type must name a cube_reward row.
        a.zoneInfo.GetList().ForEach(z => Need(a.cube_reward.Find(m => m._str_ID == z._cube_type) != null, "cube " + z._cube_type));
        // Mart Chochiri rewards are checked as equip boxes, with the type fixed here.
        a.mart_Chochiri.GetList().ForEach(m => Reward("EQUIP_BOX", m._reward_str_ID));

        // the skills of every unit, job, monster and piece of equipment
        foreach (T_Character_Info c in a.character_Info.GetList())
            foreach (int id in new[] { c._skill_ID_1, c._skill_ID_2, c._skill_ID_3 }.Where(id => id != 0))
                Skill(id);
        // Unit and monster slots skip 0 as empty, but a job's skill is always looked up, so a 0
        // there counts as missing. Each of the job's four gear type ids must name an
        // item_Equip_Type row.
        foreach (T_Character_Job_Info j in a.character_Job.GetList())
        {
            Skill(j._job_skill_ID);
            foreach (string type in new[] { j._weapon_type_strID, j._helmet_type_strID, j._armor_type_strID, j._boots_type_strID })
                Need(a.item_Equip_Type.Find(m => m._equip_type == type) != null, "equip type " + type);
        }
        foreach (T_Field_Monster m in a.monster_Info.GetList())
        {
            foreach (int id in new[] { m._skill1_ID, m._skill2_ID, m._skill3_ID }.Where(id => id != 0))
                Skill(id);
            Reward(m._reward1_type, m._reward1_strID);
            Reward(m._reward2_type, m._reward2_strID);
            Reward(m._reward3_type, m._reward3_strID);
        }
        // Skill box rows with skill 0 are skipped.
        a.item_Equip_SkillBox.GetList().ForEach(m => { if (m._skill_ID != 0) Skill(m._skill_ID); });
        foreach (T_Item_Equip_Info e in a.item_Equip_Info.GetList())
        {
            Need(a.item_Equip_Type.Find(m => m._equip_type == e._equip_type_strID) != null, "type of " + e._strID);
            // The value "0" marks equipment with no first skill box.
            Need(e._skillbox_strID_1 == "0" || a.item_Equip_SkillBox.Find(m => m._strID == e._skillbox_strID_1) != null, "skill box of " + e._strID);
        }
        a.item_Equip_Box.GetList().ForEach(m => Need(a.item_Equip_Info.FindID(m._equip_ID) != null, "equip " + m._equip_ID));

        // the items and materials the boxes, rewards, costs and shop name
        a.item_Box.GetList().ForEach(m => Need(a.item_Info.FindID(m._item_ID) != null, "item " + m._item_ID));
        a.item_Material_Box.GetList().ForEach(m => Need(a.item_Material_Info.FindID(m._item_ID) != null, "material " + m._item_ID));
        a.character_Element.GetList().ForEach(m => Reward(m._lv_up_cost_type, m._lv_up_cost_strID));
        a.character_Unsealing.GetList().ForEach(m => Reward(m._need_type, m._need_strID));
        a.character_Dismissal.GetList().ForEach(m => Reward(m._reward_type, m._reward_strID));
        a.character_Awakening.GetList().ForEach(m => Reward(m._need_type, m._need_strID));
        a.map_Object.GetList().ForEach(m => Reward(m._reward_type, m._reward_ID));
        a.cube_reward.GetList().ForEach(m => Reward(m._reward_type, m._reward_strID));
        // Coffin and darkness reward ids are checked as materials.
        a.camp_coffin.GetList().ForEach(m => Reward("MATERIAL", m._usable_material_strID));
        a.darknessReward.GetList().ForEach(m => Reward("MATERIAL", m._reward_strID));
        foreach (T_Camp_Craft_Item c in a.item_Craft.GetList())
        {
            // A craft row's own id must be either an item or a material; its result is checked as
            // a typed reward.
            Need(a.item_Info.Find(m => m._str_ID == c._strID) != null || a.item_Material_Info.Find(m => m._str_ID == c._strID) != null, "craft " + c._strID);
            Reward(c._result_type, c._result_strID);
        }
        foreach (T_Shop_Goods g in a.shop_Goods.GetList())
        {
            Reward(g._cost_type, g._cost_strID);
            Reward(g._reward_type, g._reward_strID);
        }
        foreach (T_Shop_Billing b in a.shop_Billing.GetList())
        {
            Reward(b._reward_type, b._reward_strID);
            // Only PACKAGE products must point at a shop_Package row.
            Need(b._product_type != "PACKAGE" || a.shop_Package.FindID(b._packageID) != null, "package of " + b._strID);
        }
        foreach (T_Shop_Package p in a.shop_Package.GetList())
        {
            Reward(p._reward_type_1, p._reward_strID_1);
            Reward(p._reward_type_2, p._reward_strID_2);
            Reward(p._reward_type_3, p._reward_strID_3);
        }
        // These rows come from a newly built helper, not from the loaded files, so they are the
        // rows the helper holds when constructed.
        new T_PVP_Coin_Shop_Helper().GetList().ForEach(m => Reward(m._market_reward_type, m._market_reward_strID));

        // the ids the code itself names: the tutorial's flower and musket, the character tickets
        Need(a.map_Object.FindID(403286) != null && a.map_Object.FindID(403287) != null, "tutorial objects");
        // Fixed ids go through Reward so they use the same lookup as references taken from the
        // data.
        Reward("MATERIAL", "FLOWER_OF_PARADAISE");
        Reward("EQUIP", "MUSKET_1_1");
        Need(a.item_Ticket_Info.Find(m => m._strID == "CHARACTER_COMMON") != null, "CHARACTER_COMMON ticket");
        Need(a.item_Ticket_Info.Find(m => m._strID == "CHARACTER_PREMIUM") != null, "CHARACTER_PREMIUM ticket");

        // Asserting once at the end shows every missing name in a single failure message.
        Assert.Empty(missing);
    }
}
