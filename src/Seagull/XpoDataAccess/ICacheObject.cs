namespace Seagull.XpoDataAccess
{
    /// <summary>A persistent object kept in a lookup cache under its key.</summary>
    public interface ICacheObject<TKey>
    {
        TKey Key { get; }
        string Description { get; }
    }
}
