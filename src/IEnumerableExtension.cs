/*
 * Copies any sequence into a new List in enumeration order; a null collection throws when
 * enumerated.
 */
using System.Collections.Generic;

public static class IEnumerableExtension
{
    public static List<T> ToList<T>(this IEnumerable<T> collection) {
        List<T> listOfT = new List<T>();
        foreach (T item in collection) {
            listOfT.Add(item);
        }
        return listOfT;
    }
}
