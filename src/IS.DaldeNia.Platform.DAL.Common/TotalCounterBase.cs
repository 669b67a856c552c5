namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Итоги списка
    /// </summary>
    public abstract class TotalCounterBase
    {
    }
}
