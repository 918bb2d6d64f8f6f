/*
 * Copies any non-generic IList into a new List<object> in the same order, as the data source for
 * SimpleVList.
 */
using System.Collections;
using System.Collections.Generic;

public class DataProviderUtil
{
    public DataProviderUtil()
    {
    }

    public static List<object> getDataProvier(IList source)
    {
        // A null source gives null, not an empty list.
        if (source == null) return null;
        List<object> result = new List<object>();

        var len = source.Count;
        for (int i = 0; i < len; i++)
        {
            result.Add(source[i]);
        }
        return result;
    }
}
