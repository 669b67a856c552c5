namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Текущий сеанс: задается приложением
    /// </summary>
    public static class Current
    {
        /// <summary>
        /// Инспекция вошедшего пользователя
        /// </summary>
        public static long? Inspectorate_Id { get; set; }

        /// <summary>
        /// Код региона установки
        /// </summary>
        public static byte RegionCode { get; set; }

        /// <summary>
        /// Работа через онлайн-клиент
        /// </summary>
        public static bool IsOnlineClient { get; set; }

        /// <summary>
        /// Субъект, выбранный в форме данных субъекта
        /// </summary>
        public static SelectedPerson SelectedPersonInPersonDataForm { get; set; }
    }

    public class SelectedPerson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public long? Number { get; set; }
    }
}
