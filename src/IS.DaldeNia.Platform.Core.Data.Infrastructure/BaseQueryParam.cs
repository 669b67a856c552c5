namespace IS.DaldeNia.Platform.Core.Data.Infrastructure
{
    /// <summary>
    /// Параметры запроса представления
    /// </summary>
    public abstract class BaseQueryParam
    {
    }
}
