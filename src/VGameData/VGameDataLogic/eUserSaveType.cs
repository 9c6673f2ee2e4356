namespace VGameEnum
{
    // Where a saved user value lives (VGSaveData): the client only, or also the server.
    public enum eUserSaveType
    {
        Client = 0,
        Server = 1,
    }
}
