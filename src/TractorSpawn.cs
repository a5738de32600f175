using UnityEngine;

/// <summary>
/// Spawns at most one tractor, found by its default clone name, whenever the flag is raised.
/// </summary>
public class TractorSpawn : MonoBehaviour
{
    public bool isTractorActivate;
    public GameObject tractor;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The lookup relies on the name Unity gives instantiated copies; renaming the prefab
        // breaks the single-tractor check.
        if(isTractorActivate && GameObject.Find("Tractor(Clone)") == null)
        {
            Instantiate(tractor, transform.position, transform.rotation);
            isTractorActivate = false;
        }
        else if(GameObject.Find("Tractor(Clone)") != null)
        {
            // A request made while a tractor exists is dropped, not queued.
            isTractorActivate = false;
        }
    }
}
