/*
 * Spawns up to coinToGenerate copies of the coin template, one every generateEach seconds, each a
 * child of this object placed within radiusGeneration of it with a random rotation.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinGenerator : MonoBehaviour
{
    [SerializeField] private float radiusGeneration = 0.5f;
    [SerializeField] private int coinToGenerate      = 100;
    [SerializeField] private float generateEach      = 0.1f;
    [SerializeField] private GameObject coin;
    private int coinGenerated;
    private float nextGenerate;


    private void Update()
    {
        // nextGenerate starts at zero, so the first coin appears on the first frame; with the
        // defaults, 100 coins take about ten seconds.
        nextGenerate -= Time.deltaTime;
        if( nextGenerate <= 0 && coinGenerated < coinToGenerate )
        {
            nextGenerate = generateEach;
            coinGenerated++;

            GameObject newCoin = Instantiate( coin );
            newCoin.SetActive( true );
            newCoin.transform.SetParent( transform );
            newCoin.transform.position = transform.position + Random.insideUnitSphere * radiusGeneration;
            newCoin.transform.rotation = Random.rotation;
        } 
        
    }
}
