/*
 * Loads a level block matching the rockets value: it keeps GameLogic's blocks whose levelMin to
 * levelMax range includes it, picks one at random, stores its levelMin and the index, then clears
 * the resource pool and reloads scene 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugController : MonoBehaviour {

    public int rockets;

    public void SetRockets () {
        Debug.Log ( "search from : " + rockets );
        GameLogic logic          = ( GameLogic ) FindObjectOfType ( typeof ( GameLogic ) );
        List<LevelBlock> targets = new List<LevelBlock>();

        // add valid block to list
        foreach ( LevelBlock item in logic.blockList ) {
            if ( rockets >= item.levelMin && rockets <= item.levelMax ) {
                targets.Add ( item );
            }
        } // end foreach

        // select block
        int     pick = Random.Range ( 0, targets.Count );
        // At least one block must match, otherwise indexing the empty list throws.
        LevelBlock block = targets[pick];

        // log
        Debug.Log ( "Select Block:  valids: " + targets.Count + " . total: " + logic.blockList.Length + ", min: " + block.levelMin );

        // write to storage
        if ( GameSettings.IAPDebugModeMaster || PlayerPrefs.GetInt ( "MASTERMODE" ) == 0 ) PlayerPrefs.SetInt ( "SCORE_CURRENT", block.levelMin );

        MasterIndexUtil.SetIndex ( rockets );

        ResourcePool.Destroy();
        Application.LoadLevel ( 0 );
    }

}
