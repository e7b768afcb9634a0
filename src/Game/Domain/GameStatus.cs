namespace Game.Domain
{
    /// <summary>
    /// READY is a level loaded but not yet started; INTRO is the menu's mock level.
    /// </summary>
    public enum GameStatus
    {
        INTRO,
        READY,
        RUNNING,
        WIN,
        LOSE
    }
}
