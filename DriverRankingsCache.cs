/// <summary>
/// Caches one set of driver rankings for a single filter and hands it to a caller's callback,
/// either straight from memory or after a cloud load. Fetch records the requested points and
/// callback, starts a load whose completion runs DataFetched, and turns away further fetches until
/// that completion clears the pending callback. DataFetched stores the result with a timestamp,
/// puts the local player's own entry into TheRest in descending point order, then notifies the
/// caller. A later Fetch reuses Data when the points match and the load is at most 60 seconds old.
/// </summary>
public class DriverRankingsCache
{
    /// <summary>
    /// Points from the last Fetch that missed the cache; a later call must match them for a hit,
    /// and they become the score of the player's own entry.
    /// </summary>
    private float m_cacheDriverPoints;
    /// <summary>
    /// Realtime seconds when the last load completed; it stays zero until then, but Data is also
    /// null until then, so no hit can come from it.
    /// </summary>
    private float m_cacheTimeStamp;

    public uint Filter;
    public DriverRankings Data;
    /// <summary>
    /// Callback of the load in flight; while it is non-null every new Fetch is refused.
    /// </summary>
    private CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> m_pendingRequest;

    public DriverRankingsCache( uint filter )
    {
        Filter = filter;

        //Time of fetching the cache content
        m_cacheTimeStamp = 0;
    }

    public void Fetch( float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback )
    {
        // Fetching in progress, ignore second call
        if( m_pendingRequest != null )
        {
            // The refused callback is dropped and never called.
            UnityEngine.Debug.Log( "Ignore fetch request, already fetching" );
            return;
        }

        // Use cache?
        if( CacheHit( driverPoints ) )
        {
            UnityEngine.Debug.Log( "Cache hit" );
            // A hit returns the same Data object, which already holds the player's entry added by
            // the earlier load.
            callback( Data );
            return;
        }

        // Store results
        m_cacheDriverPoints = driverPoints;
        // Set before the load starts so DataFetched finds both the callback to notify and the
        // points to give the player's entry.
        m_pendingRequest = callback;

        // Fetch the cache content
        CloudStorage.RequestHandle<DriverRankings> h;
        // The friends filters load rankings for friend ids and not for the player's points.
        if(Filter == VMessage.FILTER_FRIENDS_ALLTIME || Filter == VMessage.FILTER_FRIENDS_DAILY)
        {
            // The cache key is still only the points, so a friends fetch with unchanged points
            // reuses the stored friends data for up to 60 seconds.
            h = CloudStorage.LoadFriendsDriverRankings( Filter, GameController.Friends.GetIds() );
        }
        else
        {
            h = CloudStorage.LoadDriverRankings( driverPoints, Filter );
        }
        h.OnRequestComplete += DataFetched;
    }

    /// <summary>
    /// All three checks must pass: points equal within Mathf.Approximately tolerance, non-null
    /// Data, and an age of at most 60 seconds, so a load finished at 100 s still serves hits at 160
    /// s.
    /// </summary>
    private bool CacheHit( float driverPoints )
    {
        // No cache value?
        if( !UnityEngine.Mathf.Approximately(driverPoints, m_cacheDriverPoints) )
            return false;

        // No cache content?
        if( Data == null )
            return false;

        // No match on timestamp, full refresh after 60s
        if( UnityEngine.Time.realtimeSinceStartup - m_cacheTimeStamp > 60 )
            return false;

        return true;
    }

    private void DataFetched( DriverRankings data )
    {
        // Store new content
        Data = data;
        // Stamped even when data is null, but CacheHit still misses while Data is null.
        m_cacheTimeStamp = UnityEngine.Time.realtimeSinceStartup;

        // Notify the original calling party
        if( m_pendingRequest != null )
        {
            // Add our own entry
            if( data != null )
            {
                Append( GameController.RaceController.Career.PlayerId, m_cacheDriverPoints );
            }

            // Notify
            m_pendingRequest( data );
            // Cleared only after the callback returns, so a Fetch made from inside the callback is
            // ignored.
            m_pendingRequest = null;
        }
    }

    /// <summary>
    /// Keeps TheRest in descending point order: a missing player is inserted at their sorted place,
    /// a player whose points changed is removed and reinserted, and equal points leave the list
    /// untouched.
    /// </summary>
    private void Append(string playerId, float driverPoints)
    {
        DriverRankingsItem item = FindPlayer( playerId );
        if( item == null )
        {
            InsertPlayer( CreatePlayerItem( driverPoints ) );
            return;
        }

        if( item.DriverPoints != driverPoints )
        {
            RemovePlayer( item );
            item.DriverPoints = driverPoints;
            InsertPlayer( item );
        }
    }

    private DriverRankingsItem FindPlayer ( string playerId )
    {
        // List.Find returns the first match, or null when the player is absent.
        return Data.TheRest.Find( ( x => x.PlayerId == playerId ) );
    }

    private DriverRankingsItem CreatePlayerItem ( float driverPoints )
    {
        DriverRankingsItem item = new DriverRankingsItem();
        Career c = GameController.RaceController.Career;
        
        item.PlayerId = c.PlayerId;
        item.Flag = c.Flag;
        item.PlayerName = c.PlayerName;
        item.DriverPoints = driverPoints;

        return item;
    }

    private void InsertPlayer ( DriverRankingsItem item )
    {
        int index = FindInsertIndex( Data.TheRest, item.DriverPoints );
        Data.TheRest.Insert( index, item );
    }

    /// <summary>
    /// Returns the first index whose points are strictly lower, so it assumes a descending list and
    /// places ties after existing equal scores; with 500, 300, 300, 100, inserting 300 gives 3, 600
    /// gives 0 and 50 gives 4, while an empty list gives 0.
    /// </summary>
    private int FindInsertIndex ( System.Collections.Generic.List<DriverRankingsItem> list, float driverPoints )
    {
        for( int i=0 ; i<list.Count ; ++i )
        {
            if( list[i].DriverPoints < driverPoints )
                return i;
        }

        return list.Count;
    }

    private void RemovePlayer ( DriverRankingsItem item )
    {
        if( Data.TheRest.Contains( item ) )
        {
            Data.TheRest.Remove( item );
        }
    }
}
