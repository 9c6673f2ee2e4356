using System.Collections.Generic;

namespace VGameData
{
    // A packet of the server's data: its columns, read and written by column name.
    public abstract class VIPacket
    {
        public abstract List<string> GetColumnList();

        public abstract object this[string index] { get; set; }
    }

    // A unit's data (a player unit or a monster).
    public interface IUnitData
    {
    }
}
