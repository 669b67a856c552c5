/*
 * Filters and sorts an in-memory sequence by property names given as strings, reading values by
 * reflection. WhereDynamic chains one Where per non-empty filter, so filters combine as AND and
 * rows are tested only when the result is enumerated. OrderDynamic applies a single key, ascending
 * or descending. Names must match public properties of T exactly, since GetProperty is
 * case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Фильтрация и сортировка списка по именам свойств
    /// </summary>
    public static class DynamicQueryExtensions
    {
        /// <summary>
        /// Отбор по каждому полю: текст - вхождение без учета регистра, иначе - равенство значению, приведенному к типу из searchByType
        /// </summary>
        public static IEnumerable<T> WhereDynamic<T>(this IEnumerable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            // A null dictionary means no filtering.
            foreach (var search in searchBy ?? new Dictionary<string, SearchItem>())
            {
                // An entry with a null item or empty text is skipped rather than matching nothing.
                if (search.Value == null || string.IsNullOrEmpty(search.Value.Value))
                    continue;

                var property = typeof(T).GetProperty(search.Key);
                string typeName;
                // The type name is looked up ignoring case, first as given and then with "System."
                // in front, so "int64" finds System.Int64; a key absent from searchByType, or a
                // null map, means text matching.
                var type = searchByType != null && searchByType.TryGetValue(search.Key, out typeName)
                    ? Type.GetType(typeName, false, true) ?? Type.GetType("System." + typeName, false, true)
                    : typeof(string);

                if (type == typeof(string))
                {
                    var text = search.Value.Value;
                    // A null property value makes ?. yield null, and null >= 0 is false, so such
                    // rows drop out; text "ab" matches a value "CAB".
                    source = source.Where(x => Convert.ToString(property.GetValue(x), CultureInfo.InvariantCulture)?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                }
                else
                {
                    // Parsed once per filter with the invariant culture, so decimals need a dot;
                    // text that does not parse throws FormatException here, before any row is
                    // read.
                    var value = Convert.ChangeType(search.Value.Value, type, CultureInfo.InvariantCulture);
                    // Equals compares boxed values, so the types must agree exactly: an Int32
                    // property never equals a value converted to Int64, while a long? property
                    // does.
                    source = source.Where(x => Equals(property.GetValue(x), value));
                }
            }
            return source;
        }

        /// <summary>
        /// Сортировка по "Поле" или "Поле desc"; при пустом sortBy - по defaultSortBy
        /// </summary>
        public static IEnumerable<T> OrderDynamic<T>(this IEnumerable<T> source, string sortBy, string defaultSortBy)
        {
            // A blank sortBy falls back to defaultSortBy; if that is blank too, the source comes
            // back unsorted.
            var sort = string.IsNullOrWhiteSpace(sortBy) ? defaultSortBy : sortBy;
            if (string.IsNullOrWhiteSpace(sort))
                return source;

            // "Name  desc" splits into "Name" and "desc"; any other second word sorts ascending,
            // and words after the second are ignored.
            var parts = sort.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var property = typeof(T).GetProperty(parts[0]);
            Func<T, object> key = x => property.GetValue(x);
            return parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase)
                ? source.OrderByDescending(key)
                : source.OrderBy(key);
        }
    }
}
