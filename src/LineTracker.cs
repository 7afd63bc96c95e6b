/*
 * Each frame moves the two ends of a LineRenderer to the world positions of the start and end
 * objects, raised to a height of at least 1. A missing or inactive object leaves its end where it
 * was.
 */
using UnityEngine;

public class LineTracker : MonoBehaviour
{
    public GameObject startObject;
    public GameObject endObject;

    private LineRenderer _lr;

    // Use this for initialization
    void Start()
    {
        // Needs a LineRenderer on the same object.
        _lr = GetComponent<LineRenderer>();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (startObject != null && startObject.activeInHierarchy) {
            Vector3 pos = startObject.transform.position;
            if (pos.y < 1) {
                pos.y = 1;
            }
            _lr.SetPosition(0, pos);
        }
        if (endObject != null && endObject.activeInHierarchy) {
            Vector3 pos = endObject.transform.position;
            if (pos.y < 1) {
                pos.y = 1;
            }
            _lr.SetPosition(1, pos);
        }
    }
}
