namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Значение фильтра по полю
    /// </summary>
    public class SearchItem
    {
        public string Value { get; set; }
    }
}
