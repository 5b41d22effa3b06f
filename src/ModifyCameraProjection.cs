/*
 * Each frame, in edit mode too, writes vertOblique into the main camera's projection matrix to
 * skew it vertically.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ModifyCameraProjection : MonoBehaviour {
 public float vertOblique;

 void LateUpdate() {
 Matrix4x4 m = Camera.main.projectionMatrix;
 m[1,2] = vertOblique;
 Camera.main.projectionMatrix = m;
 }
}
