/*
 * List and array extension helpers built on UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace Branovia.PotatoBaron.Library.Collections
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Takes elements from List from the end. 
        /// </summary>
        public static List<T> TakeLast<T>(this List<T> list, int count)
        {
            List<T> result = new List<T>();
            // Walks back from the end and inserts at the front, keeping order; a count above
            // list.Count returns every element, and 0 or less returns an empty list.
            for (int i = list.Count - 1, k = count; i >= 0 && k > 0; i--, k--)
            {
                result.Insert(0, list[i]);
            }
            return result;
        }
        
        public static T RandomItem<T>(this T[] items)
        {
            // The integer upper bound is exclusive, so every index can be picked; an empty array
            // throws.
            return items[Random.Range(0, items.Length)];
        }
    }
}
