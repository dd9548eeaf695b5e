// Stand-in for MegaFiers' MegaModifier: the gizmo and on/off settings of a mesh modifier; no mesh is deformed.
using UnityEngine;

public class MegaModifier : MonoBehaviour
{
    public bool ModEnabled = true;
    public Vector3 gizmoPos;
    public Vector3 gizmoRot;
}
