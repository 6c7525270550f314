/*
 * Every ten seconds moves a randomly picked pre-placed asset to this generator's position; the
 * spawn flag keeps only one timer running.
 */
using System.Collections;
using UnityEngine;

public class AssetGenerator : MonoBehaviour {
    [SerializeField]
    private GameObject[] assets;

    private int random;
    private int lastNumber;
    private bool spawn = true;

    private void LateUpdate() {
        if (spawn) {
            StartCoroutine(GenerateAsset());
        }
    }

    private IEnumerator GenerateAsset() {
        spawn = false;
        yield return new WaitForSeconds(10f);
        
        // The index is rerolled until it differs from the last one, so this loop needs at least
        // two assets to finish.
        do {
            lastNumber = random;
            random = Random.Range(0, assets.Length);
        } while (random == lastNumber);
            
        assets[random].transform.position = transform.position;
        spawn = true;
    }
}
