// The panels that fade on their own slot (GameManager.PanelFadeIn/PanelFadeOut's index): a fade started in a slot
// stops the one before in it. The other screens name their slots by number (1 to 4).
public static class UIPanelManager
{
    public enum PanelIndex
    {
        /// <summary>
        /// 5 sits past the numbered slots 1 to 4, so a PVP fade never stops theirs.
        /// </summary>
        PVP = 5,
    }
}
