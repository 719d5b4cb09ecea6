using UnityEngine;

public class ClusterGizmo : MonoBehaviour {

#if UNITY_EDITOR
    void OnDrawGizmos () {
        iOSCluster ios = GetComponent<iOSCluster>();
        int distance = ( ios ) ? ios.gizmoDistance : 180;
        Gizmos.DrawRay ( transform.position, ( Quaternion.AngleAxis ( ( float ) distance, transform.forward ) * -transform.right ) * 2 );
    }
#endif

}
