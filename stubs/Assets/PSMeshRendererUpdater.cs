// Stand-in for the mesh effect pack's PSMeshRendererUpdater: UpdateMeshEffect records the mesh object the effect follows.
using UnityEngine;

public class PSMeshRendererUpdater : MonoBehaviour
{
    public GameObject MeshObject;

    public void UpdateMeshEffect(GameObject go) { MeshObject = go; }
}
