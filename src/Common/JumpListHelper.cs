using System;
using System.Collections.Generic;
using System.Linq;

namespace Seven.Common
{
    public static class JumpListHelper
    {
        /// <summary>
        /// Groups in the order their keys are first seen; each group's Key is its key.
        /// </summary>
        public static List<JumpListGroup<T>> ToGroups<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var groups = new List<JumpListGroup<T>>();
            foreach (var items in source.GroupBy(keySelector))
            {
                var group = new JumpListGroup<T> { Key = items.Key };
                group.AddRange(items.Cast<object>());
                groups.Add(group);
            }
            return groups;
        }
    }
}
