namespace Game.Logic
{
    /// <summary>
    /// A bean with this interface is initialised by BeanFactory once it is built.
    /// </summary>
    public interface IInitialize
    {
        void Initialize();
    }
}
