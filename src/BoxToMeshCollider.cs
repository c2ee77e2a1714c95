/*
 * Two seconds after Start, adds or reuses a convex MeshCollider built from the object's mesh. From
 * then on, each Update forces any BoxCollider into a trigger, so only the mesh collider blocks
 * physically.
 */
using UnityEngine;

public class BoxToMeshCollider : MonoBehaviour
{

    MeshFilter meshFilter;
    BoxCollider boxCollider;
    MeshCollider meshCollider;
    bool Switched;

    // Use this for initialization
    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        if (GetComponent<BoxCollider>())
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        Switched = false;
        // Invoke looks up the method by its string name, so renaming SwitchCollider stops this
        // call without a compile error.
        Invoke("SwitchCollider", 2f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Switched && boxCollider != null)
        {
            if (!boxCollider.isTrigger)
                boxCollider.isTrigger = true;
        }
    }

    public void SwitchCollider()
    {
        if (!GetComponent<MeshCollider>())
        {
            gameObject.AddComponent<MeshCollider>();
            meshCollider = GetComponent<MeshCollider>();
        }
        else
        {
            meshCollider = GetComponent<MeshCollider>();
        }
        meshCollider.sharedMesh = meshFilter.mesh;
        // Convex is required for a MeshCollider to collide with other mesh colliders and with
        // non-kinematic rigidbodies.
        meshCollider.convex = true;
        Switched = true;
    }
}
