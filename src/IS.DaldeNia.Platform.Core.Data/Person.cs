/*
 * Payer and reference entities. PhysicalPerson and JuridicalPerson derive from Person, adding name
 * parts or an organisation name beside the shared Fullname and FullAddress. Region, Inspector, BIC
 * and RegionOption are plain lookup records with an Id and text fields.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Субъект (плательщик)
    /// </summary>
    public class Person
    {
        public long Id { get; set; }
        public long? Number { get; set; }
        /// <summary>
        /// Kept on the base type, so every kind of person can be listed and searched by it without
        /// knowing its subclass.
        /// </summary>
        public string Fullname { get; set; }
        public string FullAddress { get; set; }
        /// <summary>
        /// Virtual, so Entity Framework can load the region lazily through a proxy.
        /// </summary>
        public virtual Region Region { get; set; }
    }

    /// <summary>
    /// Физическое лицо
    /// </summary>
    public class PhysicalPerson : Person
    {
        public string Surname { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }
    }

    /// <summary>
    /// Юридическое лицо
    /// </summary>
    public class JuridicalPerson : Person
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Регион
    /// </summary>
    public class Region
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Инспектор
    /// </summary>
    public class Inspector
    {
        public long Id { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// Банковский идентификационный код
    /// </summary>
    public class BIC
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Настройка региона
    /// </summary>
    public class RegionOption
    {
        public long Id { get; set; }
        public string ValueData { get; set; }
    }
}
