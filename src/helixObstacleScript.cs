/*
 * Sets up one ring each time it is enabled. It reactivates every segment and opens a gap of one,
 * two or three segment groups. It may then turn on hazard chunks, but only among the solid
 * segments. Gap choice and hazard rolls use Random.value, and hazard odds rise with the game
 * manager's score once the ring has been enabled more than twice. Each index pattern at position j
 * in intList has its complement at j+3 (assuming twelve segments), so hazards never land in open
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class helixObstacleScript : MonoBehaviour
{
	private SIREN_playerControls_V1 playerScript;
    public GameObject[] children;
    private int maxDeathChunks = 2;
    private int gapCount;
    public GameObject deathChunkPrefab;
    public GameObject[] childDeathChunks;
    public Transform[] _children;
    private float chanceOfDeathChunk = 0.125f;
    private int deathChunkCount;

    private int[] _single = new int[] { 0, 1, 2 };
    private int[] _double = new int[] { 4, 5, 10, 11 };
    private int[] _triple = new int[] { 0, 1, 4, 5, 8, 9 };
    private int[] _invSingle = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11 };
    private int[] _invDouble = new int[] { 0, 1, 2, 3, 6, 7, 8, 9 };
    private int[] _invTriple = new int[] { 2, 3, 6, 7, 10, 11 };

    private List<int[]> intList = new List<int[]>();

    private int timesEnabled;
    private SIREN_gameManager_V1 gameManager;

    private void Awake()
    {
        intList.Add(_single);
        intList.Add(_double);
        intList.Add(_triple);
        intList.Add(_invSingle);
        intList.Add(_invDouble);
        intList.Add(_invTriple);

        playerScript = GameObject.Find("SIREN_player").GetComponent<SIREN_playerControls_V1>();        
    }
    private void OnEnable() 
    {
        deathChunkCount = 0;
        timesEnabled +=1;
        // gameManager is first looked up on the second enable, so the score is only read from the
        // third enable on.
        if (timesEnabled == 2)
        {
            gameManager = GameObject.FindWithTag("GameManager").GetComponent<SIREN_gameManager_V1>();
        }
        else if (timesEnabled >2)
        {
            // The thresholds are checked from high to low, and the changed values persist between
            // enables. For example, a score of 120 sets the chance to 0.1875, and a cap of 3 set
            // earlier is never lowered again.
            if (gameManager.score > 149F)
            {
                chanceOfDeathChunk = 0.25F;
            }
            else if (gameManager.score > 99F)
            {
                chanceOfDeathChunk = 0.1875F;
            }
            else if (gameManager.score > 49F)
            {
                maxDeathChunks = 3;
            }
        }
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetActive(true);
            childDeathChunks[i].SetActive(false);
        }
        int j=0;
        float random = Random.value;
        // The gap size odds are 60% single, 30% double and 10% triple.
        if (random < 0.6F)
        {
            j = 0;
        }
        else if (random < 0.9F)
        {
            j = 1;
        }
        else 
        {
            j = 2;
        }
        for (int i = 0; i < intList[j].Length; i++)
        {
            children[intList[j][i]].SetActive(false);
        }
        
        if (playerScript.loadDeathChunks == true)
        {
            for (int k = 0; k < intList[(j+3)].Length; k++)
            {
                // Each solid slot rolls on its own, and once maxDeathChunks are active, all later
                // slots are skipped.
                if (Random.value < chanceOfDeathChunk && deathChunkCount < maxDeathChunks)
                {
                    deathChunkCount += 1;
                    childDeathChunks[intList[j+3][k]].SetActive(true);
                }
            }
        }
    }
}
