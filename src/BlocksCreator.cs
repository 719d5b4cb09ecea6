/*
 * Builds the active level block's playing field over several frames: Create resets a shared depth
 * counter and starts a coroutine that shows the HUD, enables the block, spawns clusters and then
 * rockets, shows the block and finally tells GameLogic the level begins. Clusters and rockets are
 * fetched from ResourcePool by prefab name, parented to the block, booted and stored in
 * GameLogic's clusterList and rocketList. Every booted object takes the next depthCounter value,
 * so each gets a distinct depth in spawn order. Both spawners yield once per spawn point,
 * spreading the work across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlocksCreator : MonoBehaviour {

    private GameLogic logic;
    /// <summary>
    /// Reset to 5 on each Create and incremented after every Boot, clusters first, then rockets.
    /// </summary>
    private int depthCounter;



    /**
     * Initialize
     */
	void Start () {
        // Assigned only here, so Create must not run before Start.
        logic = ( GameLogic ) FindObjectOfType ( typeof ( GameLogic ) );
	}


    /**
     * Create level, clusters and rockets.
     */
    public void Create () {
        depthCounter = 5;
        StartCoroutine ( CreateContent() );
    }


    /**
     * Create content: init rocket count and create clusters.
     */
    private IEnumerator CreateContent () {
        logic.ShowHUD();

        // enable active block
        logic.blockActive.Enable();
        
        // create all the clusters
        yield return StartCoroutine ( SpawnClusters ( logic.blockActive ) );

        // spawn rockets
        yield return StartCoroutine ( SpawnRockets ( logic.blockActive ) );

        // show playing field
        logic.blockActive.Show();

        // Runs only after both spawn coroutines have finished and the block is shown.
        logic.PushGameLevelBegin();
    }


    /**
     * Create rockets
     */ 
    public IEnumerator SpawnRockets ( LevelBlock pBlock ) {
        // Replaces the previous list; rockets are made for every spawn point in the block, not
        // only those kept for clusters.
        logic.rocketList = new List<IRocket>();

        // All rockets start at the first path point, lifted 2 units along the block's up axis.
        Vector3 spawnPosition = pBlock.path[0] + pBlock.transform.up * 2f;
        // Speed scales with the block's Distance; e.g. Distance 10, default 0.1 and offset 1.5
        // give 1.5.
        float rocketSpeed     = pBlock.Distance * logic.rocketMoveSpeedDefault * pBlock.speedOffset;
        float rocketSize      = 1f;

        // get spawn points
        List<ClusterSpawnPoint> spawnPoints = new List<ClusterSpawnPoint> ( pBlock.GetComponentsInChildren<ClusterSpawnPoint>() );

        // create rockets and setup path offset
        for ( int i = 0; i < spawnPoints.Count; i++ ) {
            // Launches are staggered by spawn order: with rocketDelay 0.5 the third point (i = 2)
            // waits 1.0.
            float     delay = i * logic.rocketDelay;
            ClusterSpawnPoint.ClusterType cType = spawnPoints[i].type;
            GameObject instantiatedItem;
            IRocket rocket;

            // check fo multi-rockets
            if ( spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleNormal || spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleRotate || spawnPoints[i].type == ClusterSpawnPoint.ClusterType.TrippleNormal || spawnPoints[i].type == ClusterSpawnPoint.ClusterType.TrippleRotate ) {
                // create multi-rocket base
                string   cName = ( spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleNormal || spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleRotate ) ? "Rocket Double" : "Rocket Tripple";
                // A double or triple point fetches a RocketMultiple base and then 2 or 3 plain
                // Rocket children, which share the point's delay and are booted with the last flag
                // true; the base is booted afterwards with false.
                int       cNum = ( spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleNormal || spawnPoints[i].type == ClusterSpawnPoint.ClusterType.DoubleRotate ) ? 2 : 3;
                instantiatedItem = ResourcePool.Fetch ( cName, spawnPosition, Quaternion.identity, pBlock.transform );
                rocket   = instantiatedItem.GetComponent<RocketMultiple>();


                // create children
                for ( int ii = 0; ii < cNum; ii++ ) {
                    // create child rocket
                    GameObject childItem = ResourcePool.Fetch ( "Rocket", spawnPosition, Quaternion.identity, pBlock.transform );
                    IRocket rocketC  = childItem.GetComponent<Rocket>();

                    // boot child
                    rocketC.Boot ( pBlock.path, cType, delay, rocketSpeed, logic.rocketReleaseSpeedRelease, pBlock.rotationSpeed, logic.rocketReleaseSpeedMultiplier, rocketSize, depthCounter++, true );

                    // add to list
                    logic.rocketList.Add ( rocketC );
                } // end for
            }
            // normal rocket
            else {
                // create rocket
                instantiatedItem = ResourcePool.Fetch ( "Rocket", spawnPosition, Quaternion.identity, pBlock.transform );
                rocket   = instantiatedItem.GetComponent<Rocket>();

            }

            // boot rocket = single or parent
            rocket.Boot ( pBlock.path, cType, delay, rocketSpeed, logic.rocketReleaseSpeedRelease, pBlock.rotationSpeed, logic.rocketReleaseSpeedMultiplier, rocketSize, depthCounter++, false );
            // Children are added before their base, so the list holds each group's children
            // followed by the base.
            logic.rocketList.Add ( rocket );


            // release per frame
            yield return null;
        } // end for

        // disable collider on all rockets
        for ( int i = 0; i < logic.rocketList.Count; i++ ) {
            // Every pair of distinct rockets ignores collisions between their BoxCollider2Ds; each
            // pair is visited twice, so the cost grows with the square of the count.
            IRocket rb = logic.rocketList[i];
            for ( int ii = 0; ii < logic.rocketList.Count; ii++ ) {
                IRocket rs = logic.rocketList[ii];
                if ( rb != rs ) {
                    Physics2D.IgnoreCollision ( rb.gameObject.GetComponent<BoxCollider2D>(), rs.gameObject.GetComponent<BoxCollider2D>() );
                }
            } // end for
        } // end for

        // release one frame
        yield return null;
    }

    /**
     * Create the clusters
     */
    public IEnumerator SpawnClusters ( LevelBlock pBlock ) {
        // setup cluster list
        logic.clusterList = new List<Cluster>();

        // create cluster items
        List<ClusterSpawnPoint> spawnPoints = new List<ClusterSpawnPoint> ( pBlock.GetComponentsInChildren<ClusterSpawnPoint>() );

        // randomise them, so which ones survive the trim varies
        for ( int i = spawnPoints.Count - 1; i > 0; i-- ) {
            // Fisher–Yates shuffle: each position swaps with a random index at or below it, so
            // every ordering is equally likely.
            int j = Random.Range ( 0, i + 1 );
            ClusterSpawnPoint swap = spawnPoints[i];
            spawnPoints[i] = spawnPoints[j];
            spawnPoints[j] = swap;
        }

        // remove clusters if > clusters available
        int clusterAvailable = logic.rocketLimit - logic.rocketHits;
        float clusterDelay = 0f;
        spawnPoints = spawnPoints.GetRange ( 0, ( clusterAvailable < spawnPoints.Count ) ? clusterAvailable : spawnPoints.Count );

        // order by progress
        spawnPoints.Sort ( CompareProgress );

        // The kept points are now in ascending progressFrom order, so cluster delays rise along
        // that order.
        for ( int i = 0; i < spawnPoints.Count; i++ ) {
            spawnPoints[i].Refresh ( false );
            // The delay accumulates over every cluster created: with clusterDelay 0.2, a double
            // point first gets 0.2 and 0.4, and the next point starts at 0.6.
            clusterDelay += logic.clusterDelay;
            int clusterSize = spawnPoints[i].clusterSize;
            ClusterSpawnPoint.ClusterType clusterType = spawnPoints[i].type;
            Vector3 clusterPosition = spawnPoints[i].clusterPosition;

            // The prefab is chosen by size, e.g. size 3 fetches "Cluster 3".
            GameObject go = ResourcePool.Fetch ( "Cluster " + clusterSize, clusterPosition, Quaternion.identity, pBlock.transform );
            Vector3 sclp = go.transform.localPosition;
            // Snaps the first cluster of each point to whole local units and sets z to 0; extra
            // clusters of double or triple points keep their fetched position and rotation.
            sclp.x = Mathf.Round ( sclp.x );
            sclp.y = Mathf.Round ( sclp.y );
            sclp.z = 0;
            go.transform.localPosition = sclp;

            // The integer overload excludes 359, so the rotation is 0 to 358 degrees.
            int rot = Random.Range ( 0, 359 );
            go.transform.Rotate ( Vector3.forward, rot );

            Cluster cluster = go.GetComponent<Cluster>();
            cluster.Boot ( clusterDelay, clusterType, clusterSize, depthCounter++ );
            logic.clusterList.Add ( cluster );

            // add double item
            if ( clusterType == ClusterSpawnPoint.ClusterType.DoubleNormal || clusterType == ClusterSpawnPoint.ClusterType.DoubleRotate || clusterType == ClusterSpawnPoint.ClusterType.TrippleNormal || clusterType == ClusterSpawnPoint.ClusterType.TrippleRotate ) {
                // update next cluster offset 
                clusterDelay += logic.clusterDelay;

                // get position from item
                clusterPosition = spawnPoints[i].clusterPosition1;

                // setup
                go = ResourcePool.Fetch ( "Cluster " + clusterSize, clusterPosition, Quaternion.identity, pBlock.transform );
                cluster   = go.GetComponent<Cluster>();
                cluster.Boot ( clusterDelay, clusterType, clusterSize, depthCounter++ );
                logic.clusterList.Add ( cluster );
            } // end if

            // add tipple item
            if ( clusterType == ClusterSpawnPoint.ClusterType.TrippleNormal || clusterType == ClusterSpawnPoint.ClusterType.TrippleRotate ) {
                // update next cluster offset 
                clusterDelay += logic.clusterDelay;

                // get position from item
                clusterPosition = spawnPoints[i].clusterPosition2;

                // setup
                go = ResourcePool.Fetch ( "Cluster " + clusterSize, clusterPosition, Quaternion.identity, pBlock.transform );
                cluster   = go.GetComponent<Cluster>();
                cluster.Boot ( clusterDelay, clusterType, clusterSize, depthCounter++ );
                logic.clusterList.Add ( cluster );
            } // end if

            // One frame per spawn point, including its extra clusters.
            yield return null;
        } // end for

        // release one frame
        yield return null;
    }

    /**
     * Compare spawn points by progress
     */
    private int CompareProgress ( ClusterSpawnPoint pItem1, ClusterSpawnPoint pItem2 ) {
        return pItem1.progressFrom.CompareTo ( pItem2.progressFrom );
    }
}
