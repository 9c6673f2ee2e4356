// The tests' arrangement of a user's past, not the game's server: what a player reaches by playing elsewhere (the
// chapters after the tutorial, a unit's level, gold, items, keys, cleared zones, a fallen unit, PvP's point ...), set on
// the last user made before the game starts again on its device and loads it. No action reaches these (internal,
// visible to the tests alone).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        User LastUser() => members.Values.Where(a => a.User != null).OrderBy(a => a.MemberId).Last().User;

        /// <summary>A gain (defRewardType, the asset's string ID, the count; a negative count a cost) given as the game's
        /// rewards give it; its unique ID (a unit's, an item's ...).</summary>
        internal long Give(int rewardType, string assetId, int value = 1)
        {
            lock (stateLock)
            {
                Reward e = new Reward { rewardType = rewardType, assetID = assetId, value = value };
                Apply(LastUser(), e, new RewardPacket());
                return e.itemId;
            }
        }

        /// <summary>The story at the chapters after the tutorial's, as UI_Create's skip leaves it (the user's ScenarioID 3).</summary>
        internal void PastTheTutorial() => Set("Info", "ScenarioID", 3);

        /// <summary>Columns (name, value, ...) of the user's "Info", its main unit ("Main"), its PvP state ("Pvp"), the unit or
        /// item of that serial (a long); or its saved keys ("Save": key, value, ...), or the config the game receives at its
        /// next login ("Config").</summary>
        internal void Set(object part, params object[] columns)
        {
            lock (stateLock)
            {
                User u = LastUser();
                for (int i = 0; i + 1 < columns.Length; i += 2)
                {
                    string name = (string)columns[i];
                    switch (part)
                    {
                        case "Save": SetSave(u, name, columns[i + 1].ToString(), SaveServer); break;
                        case "Config": config[name] = columns[i + 1].ToString(); break;
                        case "Info": u.Info[name] = columns[i + 1]; break;
                        case "Main": MainUnit(u)[name] = columns[i + 1]; break;
                        case "Pvp": PvpOf(u)[name] = columns[i + 1]; break;
                        default:
                            long serial = (long)part;
                            Row row = u.Find(u.Units, "UnitSerial", serial) ?? new[] { u.Equips, u.Items, u.Materials }
                                .Select(rows => u.Find(rows, "ItemSerial", serial)).First(r => r != null);
                            row[name] = columns[i + 1];
                            break;
                    }
                }
            }
        }

        /// <summary>The unit of that serial in the party: in that slot of each deck (0 the first, the main's), as the character
        /// list's join puts it in; the slots before it as they are (an empty one: a unit taken out).</summary>
        internal void InTheParty(long unit, int slot)
        {
            lock (stateLock)
                foreach (Row deck in LastUser().Decks)
                {
                    List<long> ids = JsonSerializer.Deserialize<List<long>>(deck.Str("IDList"));
                    ids[slot] = unit;
                    deck["IDList"] = "[" + string.Join(",", ids) + "]";
                }
        }

        /// <summary>The first zones of the adventure (T_Field_Zone_Info's ids from 490001) cleared once, those not yet with the
        /// cubes found in each.</summary>
        internal void ClearZones(int zones, int cubes)
        {
            lock (stateLock)
            {
                User u = LastUser();
                for (int i = 1; i <= zones; i++)
                    if (ZoneRecord(u, 490000 + i) == null)
                        u.Zones.Add(new Row(ZoneColumns, "uID", u.NewId(KindZone), "AssetID", 490000 + i, "CubeCount", cubes, "CubeReward", "[]", "ClearCnt", 1));
            }
        }

        /// <summary>A field of the zone in progress, its first floor with its map objects drawn (or those given: T_Field_Map_Object
        /// IDs), left through the portal (StateType 1: a return feather used in it).</summary>
        internal void LeaveFieldByThePortal(int zone, params int[] objects)
        {
            lock (stateLock)
            {
                JsonElement field = TableRows("T_Field_Info", "_zone", zone).OrderBy(f => ColInt(f, "_stage_number")).First();
                LastUser().Field = new Row(FieldColumns, "ZoneIdx", zone, "FieldIdx", 1, "FieldList", Json(new[] { ColInt(field, "ID") }),
                    "StageList", Json(new[] { DrawStage(field).stage }), "BossList", "[0]", "TombCount", ColInt(field, "_tomb_count"), "StateType", 1);
                LastUser().Field["ObjectInfo"] = MapObjects(LastUser(), objects.Length > 0 ? objects : DrawMapObjects(field));
            }
        }

        /// <summary>A field of the zone in progress whose second floor is the mart given (T_Field_Mart_Info), every good of its
        /// level on show, with the slots given (T_Field_Mart_slot1/2 IDs, 0 none); the party on the mart's floor, left by the
        /// portal (as LeaveFieldByThePortal).</summary>
        internal void MarketByThePortal(int zone, int martId, int slot1Id = 0, int slot2Id = 0)
        {
            lock (stateLock)
            {
                User u = LastUser();
                List<JsonElement> fields = TableRows("T_Field_Info", "_zone", zone).OrderBy(f => ColInt(f, "_stage_number")).ToList();
                List<int> ids = fields.Select(f => ColInt(f, "ID")).ToList(), stages = fields.Select(f => DrawStage(f).stage).ToList(), bosses = fields.Select(f => 0).ToList();
                PutMarket(u, TableRow("T_Field_Mart_Info", martId).Value, 1, ids, stages, bosses, g => true,
                    slot1Id == 0 ? null : TableRow("T_Field_Mart_slot1", slot1Id), slot2Id == 0 ? null : TableRow("T_Field_Mart_slot2", slot2Id));
                u.Field = new Row(FieldColumns, "ZoneIdx", zone, "FieldIdx", 2, "FieldList", Json(ids), "StageList", Json(stages), "BossList", Json(bosses),
                    "TombCount", ColInt(fields[0], "_tomb_count"), "TorchLight", TorchMax, "StateType", 1);
            }
        }
    }
}
