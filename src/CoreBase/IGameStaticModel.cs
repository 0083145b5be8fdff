namespace zaltanix.corebase
{
    /// <summary>
    /// Static data of a game, handed to views through Zenject.
    /// </summary>
    public interface IGameStaticModel
    {
        object GetConfiguration();
    }
}
