/*
 * Turns an object graph into JSON-ready values. Null, strings, ints, floats and bools pass through
 * unchanged. IJsonCoding objects become type-tagged Hashtables, dictionaries become Hashtables,
 * and lists become ArrayLists, with every entry encoded recursively. Any other type throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Json
{

    public static object Encode(object obj)
    {
        if (obj == null)
            return null;
        else if (obj is String)
            return obj;
        else if (obj is int)
            return obj;
        else if (obj is float)
            return obj;
        else if (obj is bool)
            return obj;
        else if (obj is IJsonCoding)
        {
            var hash = new Hashtable();
            hash.Add("@type", obj.GetType().FullName);
            (obj as IJsonCoding).Encode(hash);

            // The keys are copied first because assigning hash[key] while enumerating hash.Keys
            // would invalidate the enumerator.
            foreach (var key in new ArrayList(hash.Keys))
                hash[key] = Encode(hash[key]);

            return hash;
        }
        else if (obj is IDictionary)
        {
            var dic = (IDictionary)obj;

            var hash = new Hashtable();
            // Keys are encoded too, so an int key stays an int instead of becoming a string.
            foreach (var key in dic.Keys)
                hash.Add(Encode(key), Encode(dic[key]));

            return hash;
        }
        else if (obj is IList)
        {
            IList list = (IList)obj;
            ArrayList array = new ArrayList();
            foreach (var val in list)
                array.Add(Encode(val));

            return array;
        }

        // Types not listed above, such as double, long or an enum, end up here.
        throw new Exception("!!!");
    }

    /// <summary>
    /// Each element is cast directly, so a mismatch throws InvalidCastException; unboxing needs the
    /// exact type, so a boxed long cannot become an int.
    /// </summary>
    public static IList<T> AsList<T>(IList list)
    {
        List<T> dst = new List<T>();
        foreach (var val in list)
            dst.Add((T)val);

        return dst;
    }
}
