/*
 * Serves one filtered race leaderboard and fetches it from cloud storage only when the cached copy
 * no longer matches the request. Fetch either answers from Data through CacheHit, or records the
 * race and personal best as the cache key, keeps the callback as the single pending request and
 * subscribes DataFetched to the request. DataFetched stores the reply, merges the local player's
 * personal best into TheRest in time order, then fires and clears the pending callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BestRaceTimesCache
{
    public BestRaceTimesCache( uint filter )
    {
        Filter = filter;
        m_cacheRaceId = "cacheEmpty";
        m_cacheTimeStamp = 0;
    }

    public void Fetch( string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback )
    {
        // Only one request runs at a time; a Fetch made meanwhile is dropped and its callback is
        // never called, even when it asks for another race.
        if ( m_pendingRequest != null )
        {
            Debug.Log( "Ignore fetch request, already fetching" );
            return;
        }

        if ( CacheHit( raceId, personalBest ) )
        {
            callback( Data );
            return;
        }

        // The key is written before the reply arrives, so DataFetched merges this personal best
        // and CacheHit later compares against these values.
        m_cacheRaceId = raceId;
        m_cachePersonalBest = personalBest;
        m_pendingRequest = callback;

        CloudStorage.RequestHandle<BestRaceTimes> requestHandle;
        // The friends filters send the friends' id list instead of the personal best.
        if ( Filter == VMessage.FILTER_FRIENDS_ALLTIME || Filter == VMessage.FILTER_FRIENDS_DAILY )
        {
            requestHandle = CloudStorage.LoadFriendsBestRaceTimes( raceId, Filter, GameController.Friends.GetIds() );
        }
        else
        {
            requestHandle = CloudStorage.LoadBestRaceTimes( raceId, personalBest, Filter );
        }

        requestHandle.OnRequestComplete += DataFetched;
    }

    private bool CacheHit( string raceId, float personalBest )
    {
        if ( raceId != m_cacheRaceId )
        {
            return false;
        }

        if ( !Mathf.Approximately( personalBest, m_cachePersonalBest ) )
        {
            return false;
        }

        // Data starts out null, so the first Fetch always misses whatever race id it asks for.
        if ( Data == null )
        {
            return false;
        }

        // Ages use real time since startup, so a reply stored at 100 s is served until 160 s.
        if ( Time.realtimeSinceStartup - m_cacheTimeStamp > 60.0f )
        {
            // Older than 1 minute
            return false;
        }
        return true;
    }

    private void DataFetched( BestRaceTimes data )
    {
        // Data and the time stamp are replaced even by a null reply, and the null Data makes every
        // following CacheHit miss.
        Data = data;
        m_cacheTimeStamp = Time.realtimeSinceStartup;

        if ( m_pendingRequest != null )
        {
            if ( data != null )
            {
                Append( GameController.RaceController.Career.PlayerId, m_cachePersonalBest );
            }
            m_pendingRequest( data );
            m_pendingRequest = null;
        }
    }

    /// <summary>
    /// Adds the player when absent, or moves them when the personal best beats the listed time; an
    /// equal or lower listed time is kept as it is.
    /// </summary>
    private void Append( string playerId, float personalBest )
    {
        BestRaceTimesItem playerItem = FindPlayer(playerId);

        if ( playerItem == null )
        {
            InsertPlayer( CreatePlayerItem( personalBest ) );
        }
        else if ( playerItem.Time > personalBest )
        {
            RemovePlayer( playerItem );

            playerItem.Time = personalBest;
            InsertPlayer( playerItem);
        }
    }

    private BestRaceTimesItem FindPlayer( string playerId )
    {
        // Takes the first entry with a matching id; Data is non-null here because Append only runs
        // after a non-null reply.
        return Data.TheRest.Find( x => x.PlayerId == playerId );
    }

    private BestRaceTimesItem CreatePlayerItem( float personalBest )
    {
        var item = new BestRaceTimesItem();
        Career career = GameController.RaceController.Career;
        item.PlayerId = career.PlayerId;
        item.Flag = career.Flag;
        item.PlayerName = career.PlayerName;
        item.Time = personalBest;
        return item;
    }

    private void InsertPlayer( BestRaceTimesItem item )
    {
        int index = FindInsertIndex( Data.TheRest, item.Time );
        Data.TheRest.Insert( index, item );
    }

    /// <summary>
    /// Returns the index of the first entry slower than time, so equal times go after existing
    /// ones: with times 50, 60, 70 a time of 65 gives index 2.
    /// </summary>
    private int FindInsertIndex( List<BestRaceTimesItem> list, float time )
    {
        // A negative time goes to the end of the list without comparing.
        if ( time < 0.0f )
        {
            return list.Count;
        }

        for ( int i = 0; i < list.Count; ++i )
        {
            if ( list[ i ].Time > time )
            {
                return i;
            }
        }
        return list.Count;
    }

    private void RemovePlayer( BestRaceTimesItem item )
    {
        if ( Data.TheRest.Contains( item ) )
        {
            Data.TheRest.Remove( item );
        }
    }

    private float m_cachePersonalBest;
    private float m_cacheTimeStamp;
    private string m_cacheRaceId;
    public uint Filter;
    public BestRaceTimes Data;
    private CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> m_pendingRequest;
}
