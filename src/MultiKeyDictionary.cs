/*
 * Two-level dictionary mapping an outer key to an inner dictionary; the indexer creates the inner
 * one on first read, so md[a][b] = c works directly.
 */
using System.Collections.Generic;
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[ T1 key ]
    {
        get
        {
            if ( !ContainsKey( key ) )
            {
                Add( key, new Dictionary<T2, T3>() );
            }

            TryGetValue( key, out Dictionary<T2, T3> dic );

            return dic;
        }
    }

    /// <summary>
    /// Unlike the indexer, this check never adds an inner dictionary for a missing outer key.
    /// </summary>
    public bool ContainsKey( T1 key1, T2 key2 )
    {
        TryGetValue( key1, out Dictionary<T2, T3> dic );

        if ( dic == null )
        {
            return false;
        }

        return dic.ContainsKey( key2 );
    }
}
