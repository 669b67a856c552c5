namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Имена реестров для журнала
    /// </summary>
    public static class LogReportConsts
    {
        /// <summary>
        /// Квитанции проверки требований
        /// </summary>
        public const string KV = "KV";
    }
}
