/*
 * A component whose only content is a GameObject reference in MyObject.
 */
using UnityEngine;

public class StatsExtractor : MonoBehaviour {

    public GameObject MyObject;

    public StatsExtractor()
    {

    }
}
